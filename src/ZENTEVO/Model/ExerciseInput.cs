/*
 * Abstract base for the player's answers passed to an exercise's Solve.
 */
namespace ZENTEVO.Model
{
    public abstract class ExerciseInput
    {
        protected ExerciseInput() { }
    }
}
