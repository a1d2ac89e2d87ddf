/*
 * Player command that submits a patient-type choice to the game's current admission exercise and,
 * from the result, completes the exercise or fails it once the allowed tries are used up.
 */
namespace ZENTEVO.Model
{
    public class AdmissionCommand : IExerciseCommand
    {
        public PatientType Type { get; }
        public int AllowedTries { get; }
        public AdmissionExerciseResult Result { get; private set; }
        public IExercise Exercise { get; private set; }

        public AdmissionCommand(PatientType type, int allowedTries = 1)
        {
            Type = type;
            AllowedTries = allowedTries;
        }

        public void Execute(Game game)
        {
            var exercise = game.GetExerciseAs<AdmissionExercise>();
            Exercise = exercise;
            Result = exercise.Solve(new AdmissionExerciseInput(Type));

            // With the default AllowedTries of 1, a first wrong choice (Tentatives 1) leaves the
            // exercise open, and a second (Tentatives 2) fails it.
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
