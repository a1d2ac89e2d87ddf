/*
 * Read-only contract for exercise metadata, plus a difficulty scale numbered from one to three.
 */
namespace ZENTEVO.Meta
{
    public interface IMetaExercise
    {
        string Id { get; }
        bool IsEnabled { get; }
        bool Tutorial { get; }
    }
}

public enum MetaDifficulty
{
    Easy = 1,
    Medium = 2,
    Hard = 3
}
