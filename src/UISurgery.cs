/*
 * Runs the surgery exercise view. Enable fetches the exercise, resets the body-part selection,
 * offsets the camera and opens a dialogue with the patient's text, and Disable undoes the camera
 * and the dialogue. Validate sends the selected answer ids and plays feedback. When the validation
 * delay ends, it exits on a correct or failed result, and a score flush is passed as the second
 * delay callback.
 */
using Model = ZENTEVO.Model;
using MoreMountains.Feedbacks;
using UnityEngine;

public class UISurgery : UIAbstractExerciseView
{
	[SerializeField] private MMFeedbacks _correctFeedbacks;
	[SerializeField] private MMFeedbacks _wrongFeedbacks;
	[SerializeField] private UIPlayerCamera _playerCamera;
	[SerializeField] private UIBodyParts _bodyParts;

	private Model.SurgeryExercise _exercise;

	public override void Enable()
	{
		base.Enable();

		_exercise = _model.GetExerciseAs<Model.SurgeryExercise>();

		_bodyParts.ResetSelection();

		_playerCamera.Offset();

		UIDialogue.Show(_exercise.Patient, _exercise.Text, false, null);
	}

	public override void Disable()
	{
		base.Disable();

		_playerCamera.NoOffset();

		UIDialogue.Hide();
	}

	public void Validate()
	{
		// Needs a body-part selection and an open exercise; IsValidating blocks a second
		// validation during the delay.
		if (!IsValidating && _bodyParts.Selection != null && _exercise.State == Model.ExerciseState.Open)
		{
			var cmd = new Model.SurgeryCommand(_bodyParts.Selection.AnswerIds, _model.IsTutorial ? int.MaxValue : 1);
			ExecuteCommand(cmd);

			if (cmd.Result.IsCorrect)
			{
				_correctFeedbacks?.PlayFeedbacks();
			}
			else
			{
				_wrongFeedbacks?.PlayFeedbacks();
			}

			StartValidationDelay(() =>
			{
				if (cmd.Result.IsCorrect || _exercise.IsFailed)
				{
					ExecuteCommand(new Model.ExitExerciseCommand());
					Disable();
				}
			},
			() => 
			{
				ExecuteCommand(new Model.FlushScoreCommand(_exercise));
			});
		}
	}

	public override void Cancel()
	{
		ExecuteCommand(new Model.ExitExerciseCommand());
	}
}
