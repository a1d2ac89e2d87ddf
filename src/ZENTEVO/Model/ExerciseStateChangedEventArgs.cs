/*
 * Event arguments carrying the state an exercise has just switched to.
 */
using System;

namespace ZENTEVO.Model
{
    public class ExerciseStateChangedEventArgs : EventArgs
    {
        public ExerciseState State { get; }

        public ExerciseStateChangedEventArgs(ExerciseState state)
        {
            State = state;
        }
    }
}
