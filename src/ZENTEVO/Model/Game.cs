/*
 * Core game state: a countdown timer, the score, characters, exercises and timed events, driven by
 * Update and by commands. While the game is in progress, each Update runs the timer down, ending
 * the game at zero, and pops a due event when no exercise or event is active. Exercises are built
 * per patient from Meta when started or held. Completing one puts it in a score buffer, and its
 * points are added only when FlushScore is called. Every change is announced through the events so
 * the view can follow.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace ZENTEVO.Model
{
    public class Game
    {
        public event EventHandler Started;
        public event EventHandler Ended;
        public event EventHandler Scored;
        public event EventHandler<ExerciseEventArgs> ExerciseStarted;
        public event EventHandler<ExerciseEventArgs> ExerciseCompleted;
        public event EventHandler<ExerciseEventArgs> ExerciseFailed;
        public event EventHandler<ExerciseEventArgs> ExerciseStopped;
        public event EventHandler<EventEventArgs> EventPopped;

        /// <summary>
        /// Update advances the timer and events only while this is Progress; ForceEnd and the timer
        /// running out set it to Ended.
        /// </summary>
        protected GameState _state;
        protected int _score;
        protected int _highscore;
        /// <summary>
        /// Remaining time, counting down from _duration to 0; elapsed time is _duration minus this.
        /// </summary>
        protected float _timer;
        /// <summary>
        /// Elapsed time at the last StopExercise; events wait until more than 2 seconds after it.
        /// </summary>
        protected float _eventTimer;
        protected float _duration;
        protected IList<Character> _characters;
        protected IExercise _exercise;
        /// <summary>
        /// Exercise prepared by HoldExercise; cleared when it is stopped after being done.
        /// </summary>
        protected IExercise _exerciseOnHold;
        protected IList<IExercise> _exercises;
        /// <summary>
        /// Completed exercises whose score has not been added yet; FlushScore adds it and removes
        /// them.
        /// </summary>
        protected IList<IExercise> _scoreBuffer;
        /// <summary>
        /// Popped event not yet consumed; while it is set, no other event pops.
        /// </summary>
        protected IEvent _eventOnHold;
        protected IList<IEvent> _eventsBuffer;
        /// <summary>
        /// Static, so every Game instance shares it, and each new Game clears it.
        /// </summary>
        protected static IList<Word> _newWords = new List<Word>();
        protected Meta _meta;

        public GameState State => _state;
        public int Score => _score;
        public int Highscore => _highscore;
        public float Duration => _duration;
        public float Timer => _timer;
        /// <summary>
        /// Builds a new list on each access by filtering the characters down to patients.
        /// </summary>
        public IList<Patient> Patients => _characters.Where(c => c is Patient).Select(c => c as Patient).ToList();
        public IExercise Exercise => _exercise;
        public IExercise ExerciseOnHold => _exerciseOnHold;
        public IList<IExercise> Exercises => _exercises;
        public IEvent EventOnHold => _eventOnHold;
        public static IList<Word> NewWords => _newWords;
        public bool IsTutorial => _meta.IsTutorial;

        /// <summary>
        /// The timer starts full at the duration, and the tutorial flag comes from meta.
        /// </summary>
        public Game(float duration, int highscore, Meta meta)
        {
            _duration = duration;
            _timer = duration;
            _highscore = highscore;
            _characters = new List<Character>();
            _meta = meta;
            _eventsBuffer = new List<IEvent>();
            _exercises = new List<IExercise>();
            _scoreBuffer = new List<IExercise>();
            _newWords.Clear();
        }

        /// <summary>
        /// Only raises Started; it does not change the state.
        /// </summary>
        public void Start()
        {
            OnStarted();
        }

        /// <summary>
        /// Does nothing in a tutorial. Events are checked against elapsed time, so with a duration
        /// of 120 and 90 left on the timer, the time passed is 30.
        /// </summary>
        public void Update(float dt)
        {
            if (_meta.IsTutorial) return;
            if (_state == GameState.Progress)
            {
                UpdateProgress(dt);
                UpdateEvents(_duration - _timer, dt);
            }
        }

        /// <summary>
        /// Adds a buffered exercise's score and cheers its patient; an exercise that is not
        /// buffered, or was already flushed, is ignored, so repeated calls add nothing.
        /// </summary>
        public void FlushScore(IExercise exercise)
        {
            if (_scoreBuffer.Contains(exercise))
            {
                ChangeScoreBy(exercise.Result.Score);
                exercise.Patient.TriggerHappiness();
                _scoreBuffer.Remove(exercise);
            }
        }

        /// <summary>
        /// Delta can be negative; Scored is raised after each change.
        /// </summary>
        public void ChangeScoreBy(int delta)
        {
            _score += delta;
            OnScored();
        }

        public void AddCharacter(Character character)
        {
            _characters.Add(character);
        }

        /// <summary>
        /// Clearing the held event lets UpdateEvents pop the next one.
        /// </summary>
        public void ConsumeEvent()
        {
            _eventOnHold = null;
        }

        /// <summary>
        /// Expects a current exercise. An already completed one returns early, so its score is
        /// buffered only once; otherwise it is buffered before Complete runs, and ExerciseCompleted
        /// is raised afterwards.
        /// </summary>
        public void CompleteExercise()
        {
            if (_exercise.IsCompleted) return;
            AddExerciseToScoreBuffer(_exercise);
            _exercise.Complete();
            ExerciseCompleted?.Invoke(this, new ExerciseEventArgs(_exercise));
        }

        /// <summary>
        /// Returns early only for a completed exercise; otherwise Fail runs and ExerciseFailed is
        /// raised.
        /// </summary>
        public void FailExercise()
        {
            if (_exercise.IsCompleted) return;
            _exercise.Fail();
            ExerciseFailed?.Invoke(this, new ExerciseEventArgs(_exercise));
        }

        /// <summary>
        /// The commands rely on the current exercise being of the type they ask for; an exercise of
        /// another type makes the cast throw.
        /// </summary>
        public T GetExerciseAs<T>() where T : IExercise
        {
            return (T)_exercise;
        }

        /// <summary>
        /// Reuses or builds the patient's exercise and keeps it aside without making it current.
        /// </summary>
        public void HoldExercise(Patient patient)
        {
            _exerciseOnHold = SetExerciseTo(patient);
        }

        public void StartExercise(Patient patient)
        {
            var exercise = SetExerciseTo(patient);
            // A patient's completed exercise is not reopened, and a patient without one gets none.
            if (exercise != null && !exercise.IsCompleted)
            {
                StartExercise(exercise);
            }
        }

        /// <summary>
        /// Makes it the current exercise; while it is set, no event can pop.
        /// </summary>
        public void StartExercise(IExercise exercise)
        {
            if (exercise != null)
            {
                _exercise = exercise;
                ExerciseStarted?.Invoke(this, new ExerciseEventArgs(exercise));
            }
        }

        public void StopExercise()
        {
            // The current exercise is cleared before Stop runs, then the exercise is told to
            // react.
            var ongoing = _exercise;
            _exercise = null;
            _eventTimer = _duration - _timer; // delays next event for 2 seconds
            if (ongoing != null) ongoing.Stop(); // notify the exercise that it has been stopped (not necessarily because it was completed)
            // The held exercise is released only when it is the one being stopped and it is done;
            // an unfinished one stays on hold.
            if (ongoing != null && ongoing.IsDone && ongoing == _exerciseOnHold) _exerciseOnHold = null;
            // Raised even with no current exercise, in which case the exercise in the arguments is
            // null.
            ExerciseStopped?.Invoke(this, new ExerciseEventArgs(ongoing));
        }

        /// <summary>
        /// Adds to the static list shared by all games; duplicates are kept.
        /// </summary>
        public void AddNewWord(Word word)
        {
            _newWords.Add(word);
        }

        /// <summary>
        /// Buffered events pop in UpdateEvents once they are due.
        /// </summary>
        public void AddEventToBuffer(IEvent evt)
        {
            _eventsBuffer.Add(evt);
        }

        /// <summary>
        /// Ends at once without touching the timer and raises Ended.
        /// </summary>
        public void ForceEnd()
        {
            _state = GameState.Ended;
            OnEnded();
        }

        private void AddExerciseToScoreBuffer(IExercise exercise)
        {
            _scoreBuffer.Add(exercise);
        }

        /// <summary>
        /// Clamps at zero when the timer crosses it: with 0.5 left and dt 0.8 it becomes 0, and
        /// Ended is raised once, because Update stops calling this after the state changes.
        /// </summary>
        private void UpdateProgress(float dt)
        {
            _timer -= dt;
            if (_timer <= 0)
            {
                _timer = 0;
                _state = GameState.Ended;
                OnEnded();
            }
        }

        /// <summary>
        /// Scans from the end so that removing an item keeps the remaining indices valid. An event
        /// pops only when it is due, no event is held, no exercise is open and more than 2 seconds
        /// have passed since the last stop; once one pops, the held event blocks the rest, so at
        /// most one pops per update. Example: after a stop at elapsed 40, an event planned at 35
        /// pops only once the elapsed time exceeds 42.
        /// </summary>
        private void UpdateEvents(float time, float dt)
        {
            for (int i = _eventsBuffer.Count - 1; i >= 0; i--)
            {
                var evt = _eventsBuffer[i];
                if (evt.PlannedAt <= time && _eventOnHold == null && _exercise == null && (time - _eventTimer) > 2f)
                {
                    _eventOnHold = evt;
                    _eventsBuffer.Remove(evt);
                    EventPopped?.Invoke(this, new EventEventArgs(evt));
                }
            }
        }

        /// <summary>
        /// Returns the patient's existing exercise, or builds one for its state, records it in the
        /// game's list and assigns it to the patient; when none can be built, null is assigned and
        /// returned.
        /// </summary>
        private IExercise SetExerciseTo(Patient patient)
        {
            var exercise = patient.Exercise;
            if (exercise == null)
            {
                exercise = GetExercise(patient);
                if (exercise != null) _exercises.Add(exercise);
                patient.SetExercise(exercise);
            }
            return exercise;
        }


        /// <summary>
        /// Picks the meta exercise for the patient's state, passing every exercise of this game so
        /// that Meta can weight its choice. Surgery is built only for PatientType.Patient, and any
        /// other state, such as Transition or Cured, yields null.
        /// </summary>
        private IExercise GetExercise(Patient patient)
        {
            IExercise exercise = null;

            switch (patient.State)
            {
                case PatientState.Admission:
                    var meta_admission = _meta.GetExercise<ZENTEVO.Meta.MetaAdmission>(_exercises);
                    exercise = new AdmissionExercise(
                        meta_admission.Id,
                        patient,
                        meta_admission.Text,
                        meta_admission.Word.GetModel()
                    );
                    // The type comes from the picked data, and AdmissionExercise.Solve later
                    // compares it with the player's choice.
                    patient.SetType(meta_admission.PatientType);
                    break;

                case PatientState.Surgery:
                    if (patient.Type == PatientType.Patient)
                    {
                        var meta_surgery = _meta.GetExercise<ZENTEVO.Meta.MetaSurgery>(_exercises);
                        exercise = new SurgeryExercise(
                            meta_surgery.Id,
                            patient,
                            meta_surgery.Text,
                            meta_surgery.AnswerId,
                            meta_surgery.Word.GetModel());
                    }
                    break;

                case PatientState.Recovery:
                    var meta_recovery = _meta.GetExercise<ZENTEVO.Meta.MetaRecovery>(_exercises);
                    exercise = new RecoveryExercise(
                        meta_recovery.Id,
                        patient,
                        meta_recovery.Text,
                        meta_recovery.GetRequiredItems(),
                        meta_recovery.GetForbiddenItems(),
                        meta_recovery.CanFillWithAny(),
                        _meta.FoodItems,
                        meta_recovery.Word.GetModel());
                    break;

                case PatientState.Emergencies:
                    var meta_emergencies = _meta.GetExercise<ZENTEVO.Meta.MetaEmergencies>(_exercises);
                    exercise = new EmergenciesExercise(
                        meta_emergencies.Id,
                        patient,
                        meta_emergencies.Text,
                        meta_emergencies.GetQuestionsAsText(),
                        meta_emergencies.Word.GetModel());
                    break;
            }
            return exercise;
        }

        private void OnStarted()
        {
            Started?.Invoke(this, EventArgs.Empty);
        }

        private void OnEnded()
        {
            Ended?.Invoke(this, EventArgs.Empty);
        }

        private void OnScored()
        {
            Scored?.Invoke(this, EventArgs.Empty);
        }
    }
}
