using System;
using ZENTEVO.Model;
using UnityEngine;

/// <summary>
/// Forwards events of type T popped from the game model to the handler.
/// </summary>
public class HookEvent<T> where T: IEvent
{
    private Action<T> _Handler;

    public HookEvent(Action<T> Handler)
    {
        Game.Model.EventPopped += OnEventPoppedHandler;
        _Handler = Handler;
    }

    ~HookEvent()
    {
        // Unsubscribes only when the finalizer runs.
        Game.Model.EventPopped -= OnEventPoppedHandler;
    }

    private void OnEventPoppedHandler(object sender, EventEventArgs e)
    {
        if (e.Evt is T evt)
        {
            _Handler?.Invoke(evt);
        }
    }
}
