/*
 * Event arguments carrying the game event that just popped.
 */
using System;
namespace ZENTEVO.Model
{
    public class EventEventArgs : EventArgs
    {
        public IEvent Evt { get; }

        public EventEventArgs(IEvent evt)
        {
            Evt = evt;
        }
    }
}
