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
    private Action<T> _Handler;

    public HookCommand(Action<T> Handler)
    {
        // Needs a CommandHandler in the scene when constructed; without one this throws.
        _commandHandler = GameObject.FindObjectOfType<CommandHandler>();
        _commandHandler.CommandExecuted += OnCommandExecutedHandler;
        _Handler = Handler;
    }

    /// <summary>
    /// Unsubscribes only when the finalizer runs, so the handler stays registered until then.
    /// </summary>
    ~HookCommand()
    {
        _commandHandler.CommandExecuted -= OnCommandExecutedHandler;
    }

    private void OnCommandExecutedHandler(object sender, CommandExecutedEventArgs e)
    {
        if (e.Command is T)
        {
            _Handler((T)e.Command);
        }
    }
}
