/*
 * Timed event that may pop once the given elapsed game time is reached.
 */
namespace ZENTEVO.Model
{
    public class EmergenciesEvent : AbstractEvent
    {
        public EmergenciesEvent(float plannedAt) : base(plannedAt)
        {
        }
    }
}
