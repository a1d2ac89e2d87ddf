/*
 * Patient character that moves through care steps and has at most one current exercise at a time.
 * It records every exercise it was given, advances its step when an exercise is completed, and
 * jumps to the leave step when sent away. It reports both step and mood changes through events for
 * listeners.
 */
using System;
using System.Collections.Generic;

namespace ZENTEVO.Model
{
    public class Patient : Character
    {
        public enum Mood
        {
            Happy,
            Angry,
            Failed
        }

        public event EventHandler<MoodChangedEventArgs> MoodChanged;
        public event EventHandler<StepChangedEventArgs> StepChanged;

        /// <summary>
        /// Step set by Leave, outside the 1 to 5 range that GetInitialStep returns.
        /// </summary>
        public const int LeaveStep = -1;

        private PatientType _type;
        private PatientState _state;
        private IExercise _exercise;
        private IList<IExercise> _exercises;
        private int _step;

        public PatientState State => _state;
        public PatientType Type => _type;
        public IExercise Exercise => _exercise;
        public IList<IExercise> Exercises => _exercises;
        public int Step => _step;

        /// <summary>
        /// The starting step follows the state; for example, Recovery starts at 3.
        /// </summary>
        public Patient(PatientType defaultType, PatientState state = PatientState.Transition) : base()
        {
            _type = defaultType;
            _state = state;
            _step = GetInitialStep(state);
            _exercises = new List<IExercise>();
        }

        public void SetType(PatientType type)
        {
            _type = type;
        }

        public void SetState(PatientState state)
        {
            _state = state;
        }

        /// <summary>
        /// Replaces the current exercise and appends it to the history, so assigning the same one
        /// again adds a duplicate entry.
        /// </summary>
        public void SetExercise(IExercise exercise)
        {
            _exercise = exercise;
            _exercises.Add(exercise);
        }

        /// <summary>
        /// Clears the current exercise so that the next StartExercise builds a fresh one for the
        /// patient's state; State itself is not changed here.
        /// </summary>
        public void NextStep()
        {
            _step++;
            _exercise = null;
            OnStepChanged(new StepChangedEventArgs(_step));
        }

        /// <summary>
        /// Sets the step to -1 but keeps the current exercise and the state.
        /// </summary>
        public void Leave()
        {
            _step = LeaveStep;
            OnStepChanged(new StepChangedEventArgs(_step));
        }

        public void TriggerHappiness()
        {
            OnMoodChange(new MoodChangedEventArgs(Mood.Happy));
        }

        public void TriggerAngriness()
        {
            OnMoodChange(new MoodChangedEventArgs(Mood.Angry));
        }

        public void TriggerFailure()
        {
            OnMoodChange(new MoodChangedEventArgs(Mood.Failed));
        }

        /// <summary>
        /// Transition and Admission share step 1, and any other state falls back to 1.
        /// </summary>
        private int GetInitialStep(PatientState state)
        {
            switch (state)
            {
                case PatientState.Transition:
                case PatientState.Admission:
                    return 1;
                case PatientState.Surgery:
                    return 2;
                case PatientState.Recovery:
                    return 3;
                case PatientState.Cured:
                    return 4;
                case PatientState.Emergencies:
                    return 5;
                default:
                    return 1;
            }
        }

        private void OnStepChanged(StepChangedEventArgs args)
        {
            StepChanged?.Invoke(this, args);
        }

        private void OnMoodChange(MoodChangedEventArgs args)
        {
            MoodChanged?.Invoke(this, args);
        }
    }
}
