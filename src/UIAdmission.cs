/*
 * Runs the admission exercise. The patient and their text are shown, and the player stamps
 * patient, visitor or impostor. Each choice runs an AdmissionCommand, then effects follow in
 * stages: the stomp at once, the decision sprite and right or wrong feedback after 0.135 s, and
 * the score flush after 0.25 s if the answer was right. After the validation delay, the screen
 * closes if the answer was right or the exercise failed.
 */
using ZENTEVO.Model;
using MoreMountains.Feedbacks;
using UnityEngine;
using UnityEngine.UI;

public class UIAdmission : UIAbstractExerciseView
{
    [SerializeField] private UICharacter _character;
    [SerializeField] private MMFeedbacks _stompFeedbacks;
    [SerializeField] private MMFeedbacks _correctFeedbacks;
    [SerializeField] private MMFeedbacks _wrongFeedbacks;
    [SerializeField] private Image _decision;
    [SerializeField] private Sprite _placeholderSprite;
    [SerializeField] private Sprite _patientSprite;
    [SerializeField] private Sprite _visitorSprite;
    [SerializeField] private Sprite _impostorSprite;
    [SerializeField] private UIPlayerCamera _playerCamera;

    private AdmissionExercise _exercise;

    public override void Enable()
    {
        base.Enable();
        // base.Enable must come first, because it raises the visibility event, and the exercise is
        // read from the model afterwards.
        _exercise = _model.GetExerciseAs<AdmissionExercise>();
        _character.SetCharacter(_exercise.Patient);
        _playerCamera.Offset();
        _decision.sprite = _placeholderSprite;
        UIDialogue.Show(_exercise.Patient, _exercise.Text, false, null);
    }

    public override void Disable()
    {
        base.Disable();
        ClearValidationDelay();
        _playerCamera.NoOffset();
        UIDialogue.Hide();
    }

    public void AcceptPatient()
    {
        HandleResult(PatientType.Patient);
    }
    
    public void AcceptVisitor()
    {
        HandleResult(PatientType.Visitor);
    }
    
    public void Reject()
    {
        HandleResult(PatientType.Impostor);
    }

    public override void Cancel()
    {
        ExecuteCommand(new ExitExerciseCommand());
    }

    private void HandleResult(PatientType type)
    {
        // Clicks during the validation delay are ignored, so one answer cannot run several
        // commands.
        if (IsValidating)
            return;

        var cmd = new AdmissionCommand(type, _model.IsTutorial ? int.MaxValue : 1);
        ExecuteCommand(cmd);

        // The previous stamp is hidden while the stomp plays, and the new sprite appears only in
        // the delayed step.
        _decision.sprite = _placeholderSprite;
        _stompFeedbacks.PlayFeedbacks();
        TimerUtil.CreateDelay(0.135f, () =>
        {
            switch (type)
            {
                case PatientType.Patient:
                    _decision.sprite = _patientSprite;
                    break;
                case PatientType.Visitor:
                    _decision.sprite = _visitorSprite;
                    break;
                case PatientType.Impostor:
                    _decision.sprite = _impostorSprite;
                    break;
            }
            // The delayed steps read cmd.Result, which ExecuteCommand has already filled in.
            if (cmd.Result.IsCorrect)
            {
                _correctFeedbacks.PlayFeedbacks();
            }
            else
            {
                _wrongFeedbacks.PlayFeedbacks();
            }
        });

        // End of exercise effects
        TimerUtil.CreateDelay(0.25f, () =>
        {
            if (cmd.Result.IsCorrect)
            {
                ExecuteCommand(new FlushScoreCommand(_exercise));
            }
        });

        StartValidationDelay(() =>
        {
            // A wrong answer on an exercise that has not failed keeps the screen open for another
            // try.
            if (cmd.Result.IsCorrect || _exercise.State == ExerciseState.Failed)
            {
                ExecuteCommand(new ExitExerciseCommand());
                // Disable also cancels the validation delay, resets the camera offset and hides
                // the dialogue.
                Disable();
            }
        });
    }
}
