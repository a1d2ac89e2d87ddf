using System;
using ZENTEVO.Model;
using UnityEngine;

/// <summary>
/// Forwards events of type T popped from the game model to the handler.
/// </summary>
public class HookEvent<T> where T: IEvent
{
    private MonoBehaviour _owner;
    private Action<T> _handler;

    public HookEvent(MonoBehaviour owner, Action<T> Handler)
    {
        _owner = owner;
        Game.Model.EventPopped += OnEventPoppedHandler;
        _handler = Handler;
    }

    ~HookEvent()
    {
        // The event keeps the hook alive while subscribed, so the subscription is released by the
        // first event after the owner is destroyed.
        Game.Model.EventPopped -= OnEventPoppedHandler;
    }

    private void OnEventPoppedHandler(object sender, EventEventArgs e)
    {
        if (_owner == null)
        {
            Game.Model.EventPopped -= OnEventPoppedHandler;
            return;
        }
        if (e.Evt is T evt)
        {
            _handler?.Invoke(evt);
        }
    }
}
