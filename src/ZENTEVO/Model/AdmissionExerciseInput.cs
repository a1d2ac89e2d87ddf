/*
 * Carries the patient type the player chose for an admission exercise.
 */
namespace ZENTEVO.Model
{
    public class AdmissionExerciseInput : ExerciseInput
    {
        public PatientType Choice { get; }

        public AdmissionExerciseInput(PatientType choice)
        {
            Choice = choice;
        }
    }
}
