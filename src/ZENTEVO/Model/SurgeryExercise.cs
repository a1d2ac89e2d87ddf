/*
 * Models a surgery exercise answered by choosing ids. Solve counts the attempt and records a
 * result that is correct when the chosen ids include AnswerId. A wrong answer also makes the
 * patient angry. Complete moves the patient to its next step, while Fail triggers failure and then
 * makes the patient leave.
 */
using System;
using System.Linq;

namespace ZENTEVO.Model
{
    public class SurgeryExercise : Exercise<SurgeryExerciseInput, SurgeryExerciseResult>
    {
        public string Text { get; }
        public string AnswerId { get; }

        public SurgeryExercise(string id, Patient patient, string text, string answerId, Word word) : base(id, word, patient)
        {
            Text = text;
            AnswerId = answerId;
        }

        public override SurgeryExerciseResult Solve(SurgeryExerciseInput input)
        {
            SurgeryExerciseResult result = (SurgeryExerciseResult)(_result = new SurgeryExerciseResult(++_tentatives, input.AnswerIds.Contains(AnswerId)));
            if (!result.IsCorrect) _patient.TriggerAngriness();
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

    public class SurgeryExerciseResult : ExerciseResult
    {
        public const int SCORE_MAX = 45;
        public const int SCORE_MIN = 30;

        public int Tentatives { get; }

        public SurgeryExerciseResult(int tentatives, bool isCorrect)
        {
            Tentatives = tentatives;
            IsCorrect = isCorrect;
            // Success on the first attempt scores 45, success later scores 30, and failure scores
            // 0; being right on the second try gives 30.
            Score = IsCorrect ? Tentatives > 1 ? SCORE_MIN : SCORE_MAX : 0;
        }
    }

    public class SurgeryExerciseInput : ExerciseInput
    {
        public string[] AnswerIds { get;  }

        public SurgeryExerciseInput(string[] answerIds)
        {
            AnswerIds = answerIds;
        }
    }
}
