/*
 * Base for game events, storing the elapsed game time at which each one may pop.
 */
namespace ZENTEVO.Model
{
    public abstract class AbstractEvent : IEvent
    {
        public float PlannedAt { get; }

        public AbstractEvent(float plannedAt)
        {
            PlannedAt = plannedAt;
        }
    }
}
