/*
 * Scores an admission attempt: 30 when correct on the first try, 15 when correct on a later try,
 * and 0 when wrong.
 */
namespace ZENTEVO.Model
{
    public class AdmissionExerciseResult : ExerciseResult
    {
        public const int SCORE_MAX = 30;
        public const int SCORE_MIN = 15;

        public int Tentatives { get; }

        public AdmissionExerciseResult(int tentatives, bool isCorrect)
        {
            Tentatives = tentatives;
            IsCorrect = isCorrect;
            Score = IsCorrect ? (Tentatives > 1 ? SCORE_MIN : SCORE_MAX) : 0;
        }
    }
}
