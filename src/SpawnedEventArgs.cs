/*
 * Carries a new character's model for Spawner's Spawned event, which Game adds to its model.
 */
using System;
using ZENTEVO.Model;

public class SpawnedEventArgs : EventArgs
{
    public Character Character { get; }
    public SpawnedEventArgs(Character character)
    {
        Character = character;
    }
}
