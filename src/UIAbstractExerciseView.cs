/*
 * Serves as the base for exercise screens. It raises a static VisibilityChanged event when enabled
 * or disabled and handles a delay after each answer. IsValidating stays true while that delay is
 * pending. Disable cancels the delay before reporting that the screen is hidden.
 */
using ZENTEVO.Model;
using System;
using UnityEngine;

public class UIAbstractExerciseView : UIView
{
    [SerializeField] protected float _validationDelay = 2.0f;

    protected Delay _answerDelay;
    public bool IsValidating { get => _answerDelay != null; }
    public static event EventHandler<bool> VisibilityChanged;

    public override void Enable()
    {
        base.Enable();
        OnVisibilityChanged(true);
    }

    public override void Disable()
    {
        base.Disable();
        ClearValidationDelay();
        OnVisibilityChanged(false);
    }

    protected void StartValidationDelay(System.Action Callback, System.Action DoAnyways = null)
    {
        // The field is cleared before the callback runs, so the callback can start a new delay
        // without it being overwritten afterwards.
        _answerDelay = TimerUtil.CreateDelay(_validationDelay, () => { _answerDelay = null; Callback?.Invoke(); });
        // This second delay is not kept in a field, so ClearValidationDelay does not cancel
        // DoAnyways.
        TimerUtil.CreateDelay(_validationDelay, () => DoAnyways?.Invoke());
    }

    protected void ClearValidationDelay()
    {
        TimerUtil.RemoveDelay(_answerDelay, false);
        _answerDelay = null;
    }

    private void OnVisibilityChanged(bool isVisible)
    {
        VisibilityChanged?.Invoke(this, isVisible);
    }
}
