/*
 * Emergencies exercise built from a queue of multiple-choice questions that are answered in order.
 * Each Solve checks the front question and removes it; completing moves the patient on a step,
 * failing sends the patient away and marks the failure, and stopping while still open counts as a
 * failure.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace ZENTEVO.Model
{
    public class EmergenciesExercise : Exercise<EmergenciesExerciseInput, EmergenciesExerciseResult>
    {
        Queue<EmergenciesQuestion> _queue;

        public string Text { get; }

        public EmergenciesQuestion CurrentQuestion => _queue.FirstOrDefault();

        public Queue<EmergenciesQuestion> Queue => _queue;

        public EmergenciesExercise(string id, Patient patient, string text, EmergenciesQuestion[] questions, Word word) : base(id, word, patient)
        {
            Text = text;
            _queue = new Queue<EmergenciesQuestion>(questions);
        }

        public override EmergenciesExerciseResult Solve(EmergenciesExerciseInput input)
        {
            bool result = false;
            // With no question left, the result is simply wrong instead of throwing.
            if (CurrentQuestion != null)
            {
                result = CurrentQuestion.Solve(input.OptionIndex);
                _queue.Dequeue();
            }
            var newResult = new EmergenciesExerciseResult(result);
            _result = newResult;
            return newResult;
        }

        public override void Complete()
        {
            base.Complete();
            _patient.NextStep();
        }

        public override void Fail()
        {
            base.Fail();

            _patient.Leave();
            _patient.TriggerFailure();
        }

        public override void Stop()
        {
            base.Stop();
            // Stopping while the state is still Open fails the exercise, so leaving partway
            // through the queue costs the patient.
            if (_state == ExerciseState.Open) Fail();
        }
    }
}
