/*
 * Base result holding an attempt's score and whether it was correct.
 */
namespace ZENTEVO.Model
{
    public abstract class ExerciseResult : IExerciseResult
    {
        public int Score { get; protected set; }
        public bool IsCorrect { get; protected set; }

        protected ExerciseResult() { }
    }
}
