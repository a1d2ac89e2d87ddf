/*
 * Enumerations for a patient's current step, such as admission or recovery, and for its kind.
 */
namespace ZENTEVO.Model
{
    public enum PatientState
    {
        Transition,
        Admission,
        Surgery,
        Recovery,
        Cured,
        Poussiere,
        Emergencies
    }

    public enum PatientType
    {
        Unknown,
        Patient,
        Visitor,
        Impostor,
        Static
    }
}
