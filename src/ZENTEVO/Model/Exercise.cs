/*
 * Generic base for exercises, typed by its input and result, that keeps the id, word, patient,
 * attempt count, last result and state. Subclasses implement Solve and may extend Complete, Fail
 * and Stop. Complete and Fail switch the state and raise StateChanged so that listeners can react.
 */
using System;

namespace ZENTEVO.Model
{
    public abstract class Exercise<T, X> : IExercise where T : ExerciseInput where X : IExerciseResult
    {
        public event EventHandler<ExerciseStateChangedEventArgs> StateChanged;

        public string Id { get; }
        public Word Word { get; }
        public ExerciseState State => _state;
        public IExerciseResult Result => _result;
        public int Tentatives => _tentatives;
        public Patient Patient => _patient;
        /// <summary>
        /// Done means completed or failed; any other state counts as still running.
        /// </summary>
        public bool IsDone => IsCompleted || IsFailed;
        public bool IsCompleted => _state == ExerciseState.Completed;
        public bool IsFailed => _state == ExerciseState.Failed;
        protected ExerciseState _state;
        protected IExerciseResult _result;
        protected int _tentatives;
        protected Patient _patient;

        public abstract X Solve(T input);

        /// <summary>
        /// Leaves Id, Word and the patient unset.
        /// </summary>
        public Exercise() { }

        public Exercise(string id, Word word, Patient patient)
        {
            Id = id;
            Word = word;
            _patient = patient;
        }

        public virtual void Complete()
        {
            SetState(ExerciseState.Completed);
        }

        public virtual void Fail()
        {
            SetState(ExerciseState.Failed);
        }

        /// <summary>
        /// Does nothing here; subclasses decide what stopping means.
        /// </summary>
        public virtual void Stop()
        {
        }

        private void SetState(ExerciseState state)
        {
            _state = state;
            OnStateChanged(new ExerciseStateChangedEventArgs(_state));
        }

        private void OnStateChanged(ExerciseStateChangedEventArgs args)
        {
            StateChanged?.Invoke(this, args);
        }
    }
}
