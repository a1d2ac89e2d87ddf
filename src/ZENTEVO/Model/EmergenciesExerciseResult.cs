/*
 * Result of one emergencies answer, worth 250 points when correct and 0 otherwise.
 */
namespace ZENTEVO.Model
{
    public class EmergenciesExerciseResult : ExerciseResult
    {
        public const int SCORE = 250;

        public EmergenciesExerciseResult(bool isCorrect)
        {
            IsCorrect = isCorrect;
            Score = isCorrect ? SCORE : 0;
        }
    }
}
