/*
 * Event arguments carrying the exercise concerned, which can be null when no exercise was running.
 */
using System;

namespace ZENTEVO.Model
{
    public class ExerciseEventArgs : EventArgs
    {
        public IExercise Exercise { get; }

        public ExerciseEventArgs(IExercise exercise)
        {
            Exercise = exercise;
        }
    }
}
