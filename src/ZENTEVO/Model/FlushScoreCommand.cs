/*
 * Command that moves one exercise's buffered score into the game's score through Game.FlushScore.
 */
namespace ZENTEVO.Model
{
    public class FlushScoreCommand : IGameCommand
    {
        private readonly IExercise _exercise;

        public FlushScoreCommand(IExercise exercise)
        {
            _exercise = exercise;
        }

        public void Execute(Game game)
        {
            game.FlushScore(_exercise);
        }
    }
}
