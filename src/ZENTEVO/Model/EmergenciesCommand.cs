/*
 * Submits the chosen option index for the current emergencies question; a wrong answer fails the
 * whole exercise, while a right one completes it only once no questions remain.
 */
namespace ZENTEVO.Model
{
    public class EmergenciesCommand : IGameCommand
    {
        public EmergenciesExerciseResult Result { get; private set; }
        public int OptionIndex { get; }

        public EmergenciesCommand(int optionIndex)
        {
            OptionIndex = optionIndex;
        }

        public void Execute(Game game)
        {
            var exercise = game.GetExerciseAs<EmergenciesExercise>();
            Result = exercise.Solve(new EmergenciesExerciseInput(OptionIndex));
            if (Result.IsCorrect)
            {
                // Solve removes the answered question, so a count of 0 means this was the last
                // one.
                if (exercise.Queue.Count == 0)
                    game.CompleteExercise();
            }
            else
            {
                game.FailExercise();
            }
        }
    }
}
