/*
 * Carries the index, into the current question's options, of the player's pick.
 */
namespace ZENTEVO.Model
{
    public class EmergenciesExerciseInput : ExerciseInput
    {
        public int OptionIndex { get; }

        public EmergenciesExerciseInput(int optionIndex)
        {
            OptionIndex = optionIndex;
        }
    }
}
