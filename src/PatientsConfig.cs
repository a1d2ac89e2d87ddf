/*
 * One starting group for Spawner.Initialize: spawn amount patients in the given state.
 */
using System;
using ZENTEVO.Model;

[Serializable]
public class PatientsConfig 
{
    public PatientState state;
    public int amount;
}
