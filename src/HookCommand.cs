using System;
using ZENTEVO.Model;
using UnityEngine;

/// <summary>
/// Listens for executed commands of type T on the scene's CommandHandler and forwards them to the
/// handler.
/// </summary>
public class HookCommand<T> where T: IGameCommand
{
    private CommandHandler _commandHandler;
    private MonoBehaviour _owner;
    private Action<T> _handler;

    public HookCommand(MonoBehaviour owner, Action<T> Handler)
    {
        _owner = owner;
        // Needs a CommandHandler in the scene when constructed; without one this throws.
        _commandHandler = GameObject.FindObjectOfType<CommandHandler>();
        _commandHandler.CommandExecuted += OnCommandExecutedHandler;
        _handler = Handler;
    }

    /// <summary>
    /// The event keeps the hook alive while subscribed, so the subscription is released by the
    /// first command after the owner is destroyed.
    /// </summary>
    ~HookCommand()
    {
        _commandHandler.CommandExecuted -= OnCommandExecutedHandler;
    }

    private void OnCommandExecutedHandler(object sender, CommandExecutedEventArgs e)
    {
        if (_owner == null)
        {
            _commandHandler.CommandExecuted -= OnCommandExecutedHandler;
            return;
        }
        if (e.Command is T)
        {
            _handler((T)e.Command);
        }
    }
}
