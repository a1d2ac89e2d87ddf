/*
 * Event arguments carrying a patient's new step, which is -1 when the patient leaves.
 */
using System;

namespace ZENTEVO.Model
{
    public class StepChangedEventArgs : EventArgs
    {
        public int Step { get; }

        public StepChangedEventArgs(int step)
        {
            Step = step;
        }
    }
}
