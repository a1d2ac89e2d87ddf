/*
 * Coordinates the game's UI views. On Awake it collects every UIView below it and hands each one
 * the scene's CommandHandler. Once subscribed to the model, it opens the exercise view that
 * matches each started exercise and closes the open one when an exercise stops. When the game ends
 * it shows the end screen with a jingle, and a cancel input is broadcast to every view.
 */
using System.Linq;
using ZENTEVO;
using ZENTEVO.Model;
using UnityEngine;
using UnityEngine.InputSystem;

public class UIMain : UIModelSubscriber
{
    [SerializeField] private UIEnd _end;
    [SerializeField] private UIAdmission _admission;
    [SerializeField] private UISurgery _surgery;
    [SerializeField] private UIRecovery _recovery;
    [SerializeField] private UIEmergencies _emergencies;
    [SerializeField] private UITutorial _tutorial;

    private UIView[] _views;
    private UIAbstractExerciseView[] _exerciseViews;

    public UIAdmission UIAdmission => _admission;
    public UISurgery UISurgery => _surgery;
    public UIRecovery UIRecovery => _recovery;
    public UIEmergencies UIEmergencies => _emergencies;

    protected override void Awake()
    {
        base.Awake();

        // The true argument includes inactive children, so views whose objects are inactive are
        // initialized too.
        _views = GetComponentsInChildren<UIView>(true);
        // HideEnabledExerciseView looks only at these four, so the end screen is never closed by
        // it.
        _exerciseViews = new UIAbstractExerciseView[] { _admission, _surgery, _recovery, _emergencies };

        var commandHandler = GameObject.FindObjectOfType<CommandHandler>();
        foreach (var view in _views)
        {
            view.Initialize(commandHandler);
        }
    }

    public void HandleCancel(InputAction.CallbackContext context)
    {
        // Acts only when the button reads as pressed, so a release callback does nothing.
        if (context.ReadValueAsButton())
        {
            foreach (var view in _views)
            {
                // Every view receives Cancel, enabled or not; views that don't override it ignore
                // it.
                view.Cancel();
            }
        }
    }

    protected override void Subscribe()
    {
        base.Subscribe();

        _model.Ended += OnGameEndedHandler;
        _model.ExerciseStarted += OnExerciseStartedHandler;
        _model.ExerciseStopped += OnExerciseStoppedHandler;
    }

    protected override void Unsubscribe()
    {
        base.Unsubscribe();

        // Unsubscribe may run before any model is set, hence the null check.
        if (_model != null)
        {
            _model.Ended -= OnGameEndedHandler;
            _model.ExerciseStarted -= OnExerciseStartedHandler;
            _model.ExerciseStopped -= OnExerciseStoppedHandler;
        }
    }

    private void HideEnabledExerciseView()
    {
        // Only the first enabled view found is disabled.
        var enabledView = _exerciseViews.FirstOrDefault(v => v.IsEnabled);
        if (enabledView != null)
        {
            enabledView.Disable();
        }
    }

    private void EnableExerciseView(IExercise exercise)
    {
        // Closing first keeps two exercise views from being open at once when a new exercise
        // starts without a stop.
        HideEnabledExerciseView();

        // An exercise of any other type leaves no exercise view open.
        if (exercise is AdmissionExercise)
        {
            _admission.Enable();
        }
        else if (exercise is SurgeryExercise)
        {
            _surgery.Enable();
        }
        else if (exercise is RecoveryExercise)
        {
            _recovery.Enable();
        }
        else if (exercise is EmergenciesExercise)
        {
            _emergencies.Enable();
        }
    }

    private void OnGameEndedHandler(object sender, System.EventArgs e)
    {
        _end.Enable();

        // Audio :
        Audio.PlayEndJingle();
    }

    private void OnExerciseStartedHandler(object sender, ExerciseEventArgs e)
    {
        EnableExerciseView(e.Exercise);
    }

     private void OnExerciseStoppedHandler(object sender, ExerciseEventArgs e)
    {
        HideEnabledExerciseView();
    }
}
