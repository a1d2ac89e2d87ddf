/*
 * Submits the chosen answer ids to the current surgery exercise, completing it when they are
 * correct or failing it once the wrong attempts exceed AllowedTries.
 */
namespace ZENTEVO.Model
{
    public class SurgeryCommand : IExerciseCommand
    {
        public string[] AnswerIds { get; }
        public SurgeryExerciseResult Result { get; private set; }

        public IExercise Exercise { get; private set; }
        public int AllowedTries { get; }

        public SurgeryCommand(string[] answerIds, int allowedTries = 1)
        {
            AnswerIds = answerIds;
            AllowedTries = allowedTries;
        }

        public void Execute(Game game)
        {
            var exercise = game.GetExerciseAs<SurgeryExercise>();
            Result = exercise.Solve(new SurgeryExerciseInput(AnswerIds));
            // Exercise is recorded only after Solve returns, so it stays unset if Solve throws.
            Exercise = exercise;

            // With the default of 1, the first wrong answer leaves the exercise open and the
            // second fails it.
            if (Result.IsCorrect)
            {
                game.CompleteExercise();
            }
            else if (Result.Tentatives > AllowedTries)
            {
                game.FailExercise();
            }
        }
    }
}
