/*
 * Defines the exercise states Open, Completed and Failed and a result contract of score and
 * correctness. An exercise contract ties an id, patient, word and attempt count to Complete, Fail
 * and Stop, and a command type carries one exercise.
 */
namespace ZENTEVO.Model
{
    public enum ExerciseState
    {
        Open,
        Completed,
        Failed
    }

    public interface IExerciseResult
    {
        int Score { get; }
        bool IsCorrect { get; }
    }

    public interface IExercise
    {
        string Id { get; }
        Patient Patient { get; }
        ExerciseState State { get; }
        bool IsDone { get; }
        bool IsCompleted { get; }
        bool IsFailed { get; }
        IExerciseResult Result { get; }
        Word Word { get; }
        int Tentatives { get; }
        void Complete();
        void Fail();
        void Stop();
    }

    public interface IExerciseCommand : IGameCommand
    {
        IExercise Exercise { get; }
    }
}
