/*
 * Submits the chosen food items to the current recovery exercise; a correct result completes it,
 * and a wrong one fails it only after more than AllowedTries attempts.
 */
namespace ZENTEVO.Model
{
    public class RecoveryCommand : IExerciseCommand
    {
        public RecoveryExerciseResult Result { get; private set; }
        public RecoveryFoodItem[] Items { get; }
        public IExercise Exercise { get; private set; }
        public int AllowedTries { get; }

        public RecoveryCommand(RecoveryFoodItem[] items, int allowedTries = 1)
        {
            Items = items;
            AllowedTries = allowedTries;
        }

        public void Execute(Game game)
        {
            var exercise = game.GetExerciseAs<RecoveryExercise>();
            Exercise = exercise;
            Result = exercise.Solve(new RecoveryExerciseInput(Items));
            // With AllowedTries 2, wrong answers at Tentatives 1 and 2 keep the exercise open, and
            // the third fails it.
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
