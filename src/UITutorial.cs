/*
 * Drives the tutorial overlay; it destroys itself when the model isn't a tutorial. Otherwise it
 * pauses time behind a start popup, then moves through the UITutorialStep objects, one step per
 * completed exercise. The objective banner slides between a visible and a hidden Y each frame, and
 * it is hidden while an exercise view is open or a step is changing. After a score, the end popup
 * appears after a delay if the last step is current, and End forces the game to end.
 */
using MoreMountains.Feedbacks;
using UnityEngine;
using Model = ZENTEVO.Model;

public class UITutorial : UIModelSubscriber
{
    private const float ObjYVisible = -15;
    private const float ObjYHidden = 200;

    [SerializeField] private GameObject _popupStart;
    [SerializeField] private GameObject _popupEnd;
    [SerializeField] private float _popupEndDelay;
    [SerializeField] private RectTransform _objective;
    [SerializeField] private UITutorialStep[] _steps;

    private float _objTargetY;
    private int _stepIndex;
    private bool _inTransition;

    protected override void Awake()
    {
        base.Awake();

        // Starts the banner fully hidden so that it slides in rather than jumping.
        Vector2 pos = _objective.anchoredPosition;
        pos.y = ObjYHidden;
        _objective.anchoredPosition = pos;
        _objTargetY = ObjYHidden;

        // Every step starts out showing its target object rather than its source.
        ShowObjectiveTarget();
    }

    public void Update()
    {
        Vector2 pos = _objective.anchoredPosition;
        // At a rate of 6 per second and 60 fps, each frame covers about a tenth of the remaining
        // distance.
        pos.y = Mathf.Lerp(pos.y, _objTargetY, Time.deltaTime * 6);
        _objective.anchoredPosition = pos;
    }

    protected override void Subscribe()
    {
        base.Subscribe();

        // Destroy removes only this component, and the subscriptions below are never made.
        if (!_model.IsTutorial)
        {
            Destroy(this);
            return;
        }

        _model.Started += OnGameStartedHandler;
        _model.Scored += OnScoredHandler;
        _model.ExerciseCompleted += OnExerciseCompletedHandler;

        UIAbstractExerciseView.VisibilityChanged += OnExerciseViewVisibilityChanged;
    }

    protected override void Unsubscribe()
    {
        base.Unsubscribe();

        if (_model != null)
        {
            _model.Started -= OnGameStartedHandler;
            _model.Scored -= OnScoredHandler;
            _model.ExerciseCompleted -= OnExerciseCompletedHandler;
        }

        UIAbstractExerciseView.VisibilityChanged -= OnExerciseViewVisibilityChanged;
    }

    public void StartTutorial()
    {
        _popupStart.SetActive(false);

        // Sets the time scale back to 1, undoing the 0 set in OnGameStartedHandler.
        MMTimeScaleEvent.Trigger(MMTimeScaleMethods.For, 1f, 0f, false, 0f, true);
    
        // The banner appears only once the first step's activation delay has run.
        _steps[0].Enable(ShowObjective);
    }

    public void End()
    {
        _model.ForceEnd();
        _popupEnd.SetActive(false);
    }

    public void ShowObjective()
    {
        _objTargetY = ObjYVisible;
    }

    public void HideObjective()
    {
        _objTargetY = ObjYHidden;
    }

    public void ShowObjectiveTarget()
    {
        foreach(var step in _steps) step.ShowTarget();
    }

    public void ShowObjectiveSrc()
    {
        foreach(var step in _steps) step.ShowSrc();
    }

    private void NextStep()
    {
        _steps[_stepIndex].Disable();
        // _inTransition stops a closing exercise view from showing the banner before the next step
        // is live.
        _inTransition = true;
        HideObjective();

        _stepIndex++;
        _steps[_stepIndex].Enable(() =>
        {
            _inTransition = false;
            ShowObjective();
        });
    }

    private void OnExerciseViewVisibilityChanged(object sender, bool isVisible)
    {
        // Opening an exercise view always hides the banner; closing one shows it unless a step
        // change is pending.
        if (isVisible)
        {
            HideObjective();
        }
        else
        {
            if (!_inTransition)
            {
                ShowObjective();
            }
        }
    }

    private void OnGameStartedHandler(object sender, System.EventArgs e)
    {
        _popupStart.SetActive(_model.IsTutorial);

        if (_model.IsTutorial)
        {
            // The pause goes through a zero-second delay instead of happening directly inside this
            // handler.
            TimerUtil.CreateDelay(0f, () => MMTimeScaleEvent.Trigger(MMTimeScaleMethods.For, 0f, 0f, false, 0f, true));
        }
    }

    private void OnExerciseCompletedHandler(object sender, Model.ExerciseEventArgs e)
    {
        NextStep();
    }

    private void OnScoredHandler(object sender, System.EventArgs e)
    {
        HideObjective();

        TimerUtil.CreateDelay(_popupEndDelay, () =>
        {
            // Checked when the delay ends, so the popup needs the final step to be current at that
            // moment.
            if (_stepIndex == _steps.Length - 1)
            {
                _popupEnd.SetActive(true);
            }
        });
    }
}
