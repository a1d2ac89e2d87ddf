/*
 * Contract for an event that exposes the float time it is planned at.
 */
namespace ZENTEVO.Model
{
    public interface IEvent
    {
        float PlannedAt { get; }
    }
}
