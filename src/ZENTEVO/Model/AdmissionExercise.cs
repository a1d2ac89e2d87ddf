/*
 * Admission exercise in which the player guesses the patient's type. Each attempt is counted and a
 * wrong guess angers the patient; completing moves the patient on one step, and failing marks the
 * failure and sends the patient away.
 */
using System;

namespace ZENTEVO.Model
{
    public class AdmissionExercise : Exercise<AdmissionExerciseInput, AdmissionExerciseResult>
    {
        public string Text { get; }

        public AdmissionExercise(string id, Patient patient, string text, Word word) : base(id, word, patient)
        {
            _patient = patient;
            Text = text;
        }

        public override AdmissionExerciseResult Solve(AdmissionExerciseInput input)
        {
            // Every attempt is counted, right or wrong, so the result's Tentatives drives both the
            // score and the commands' try limit.
            _tentatives++;
            var result = new AdmissionExerciseResult(
                _tentatives,
                Patient.Type == input.Choice
            );
            _result = result;
            if (!result.IsCorrect)
            {
                _patient.TriggerAngriness();
            }
            return result;
        }

        public override void Complete()
        {
            base.Complete();
            _patient.NextStep();
        }

        public override void Fail()
        {
            base.Fail();

            _patient.TriggerFailure();
            _patient.Leave();
        }
    }
}
