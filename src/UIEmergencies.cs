/*
 * Runs the emergencies exercise as a dialogue. Each option is an array whose first entry is the
 * button label and whose second is the reply. The view listens to UIDialogue.OptionClicked only
 * while enabled. A click runs an EmergenciesCommand. When the exercise is done, the reply is shown
 * with no options and the score is flushed after 0.5 s. A right answer that does not finish it
 * shows the reply with the next options. A wrong answer that does not finish it changes nothing on
 * screen.
 */
using ZENTEVO.Model;
using MoreMountains.Feedbacks;
using System;
using System.Linq;
using UnityEngine;

public class UIEmergencies : UIAbstractExerciseView
{

    [SerializeField] private MMFeedbacks _correctFeedbacks;
    [SerializeField] private MMFeedbacks _wrongFeedbacks;

    [SerializeField] private UIPlayerCamera _playerCamera;

    private EmergenciesExercise _exercise;

    public override void Enable()
    {
        base.Enable();
        _exercise = _model.GetExerciseAs<EmergenciesExercise>();
        _playerCamera.Offset();
        UIDialogue.Show(_exercise.Patient, _exercise.Text, true, _exercise.CurrentQuestion.AllOptions.Select(o => o[0]).ToArray());

        // Subscribing after Show means the view listens only while it is enabled, and Disable
        // removes the handler again.
        UIDialogue.OptionClicked += OnUIDialogueOptionClickedHandler;
    }

    public override void Disable()
    {
        base.Disable();
        ClearValidationDelay();
        _playerCamera.NoOffset();
        UIDialogue.Hide();

        UIDialogue.OptionClicked -= OnUIDialogueOptionClickedHandler;
    }

    public override void Cancel()
    {
        ExecuteCommand(new ExitExerciseCommand());
    }

    public override void OnDestroy()
    {
        base.OnDestroy();
        // Unsubscribing here as well means the static event never keeps a handler pointing at a
        // destroyed view.
        UIDialogue.OptionClicked -= OnUIDialogueOptionClickedHandler;
    }

    private void Validate(int index)
    {
        var question = _exercise.CurrentQuestion;
        var cmd = new EmergenciesCommand(index);
        ExecuteCommand(cmd);
        if (_exercise.IsDone)
        {
            UIDialogue.Show(_exercise.Patient, question.AllOptions[index][1], true, null);
            TimerUtil.CreateDelay(0.5f, () => ExecuteCommand(new FlushScoreCommand(_exercise)));
        }
        else if (cmd.Result.IsCorrect)
        {
            UIDialogue.Show(_exercise.Patient, question.AllOptions[index][1], true, _exercise.CurrentQuestion.AllOptions.Select(o => o[0]).ToArray());
        }
    }

    private void OnUIDialogueOptionClickedHandler(object sender, UIDialogueOptionClickedEventArgs e)
    {
        Validate(e.Index);
    }
}
