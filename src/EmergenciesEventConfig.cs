/*
 * Serializable entry in Config's emergenciesEvents array, holding one plannedAt value.
 */
using System;

[Serializable]
public class EmergenciesEventConfig 
{
    public float plannedAt;
}
