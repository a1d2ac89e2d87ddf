/*
 * Runs each command against the shared Game.Model, then raises CommandExecuted carrying that
 * command.
 */
using System;
using UnityEngine;
using ZENTEVO.Model;
public class CommandHandler : MonoBehaviour
{
    public event EventHandler<CommandExecutedEventArgs> CommandExecuted;
    
    public void Execute(IGameCommand command)
    {
        command.Execute(Game.Model);
        // Raised only after the command returns, so an exception from it means no event fires.
        OnCommandExecuted(new CommandExecutedEventArgs(command));
    }
    
    private void OnCommandExecuted(CommandExecutedEventArgs args)
    {
        CommandExecuted?.Invoke(this, args);
    }
}
