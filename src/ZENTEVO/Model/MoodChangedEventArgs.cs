using System;

namespace ZENTEVO.Model
{
    public class MoodChangedEventArgs : EventArgs
    {
        /// <summary>
        /// The new mood to show.
        /// </summary>
        public Patient.Mood Mood { get; }

        public MoodChangedEventArgs(Patient.Mood mood)
        {
            Mood = mood;
        }
    }
}
