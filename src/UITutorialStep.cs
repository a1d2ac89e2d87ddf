/*
 * One tutorial step whose GameObject activates after its own delay, running an optional callback
 * just before. It can show either a source or a target object.
 */
using System;
using UnityEngine;

public class UITutorialStep : MonoBehaviour
{
    [SerializeField] private float _timeBeforeActivation;
    [SerializeField] private GameObject _src;
    [SerializeField] private GameObject _target;

    private Delay _delay;

    public void Enable(Action VisibleCallback = null)
    {
        // Cancels any pending activation, so a repeated Enable doesn't also fire the older one.
        ClearDelay();

        _delay = TimerUtil.CreateDelay(_timeBeforeActivation, () =>
        {
            VisibleCallback?.Invoke();
            gameObject.SetActive(true);
        });
    }

    public void Disable()
    {
        // Without clearing, a pending delay could reactivate the step after Disable.
        ClearDelay();

        gameObject.SetActive(false);
    }

    public void ShowSrc()
    {
        _src.SetActive(true);
        _target.SetActive(false);
    }

    public void ShowTarget()
    {
        _src.SetActive(false);
        _target.SetActive(true);
    }

    private void ClearDelay()
    {
        TimerUtil.RemoveDelay(_delay, false);
    }
}
