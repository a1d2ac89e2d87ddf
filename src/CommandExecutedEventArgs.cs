/*
 * Carries the executed command for CommandHandler's CommandExecuted event, which Game checks for
 * ExitExerciseCommand.
 */
using System;
using ZENTEVO.Model;

public class CommandExecutedEventArgs : EventArgs
{
    public IGameCommand Command { get; }

    public CommandExecutedEventArgs(IGameCommand command)
    {
        Command = command;
    }
}
