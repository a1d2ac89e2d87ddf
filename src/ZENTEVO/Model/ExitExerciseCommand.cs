/*
 * Command that leaves the current exercise by stopping it in the game.
 */
namespace ZENTEVO.Model
{
    public class ExitExerciseCommand : IGameCommand
    {
        public void Execute(Game game)
        {
            game.StopExercise();
        }
    }
}
