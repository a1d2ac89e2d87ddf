/*
 * Asset holding one game's tuning values; Game loads either this or the tutorial copy.
 */
using ZENTEVO.Meta;
using UnityEngine;

[CreateAssetMenu(fileName = "Config", menuName = "Panik Im Spital/Config", order = 1)]
public class Config : ScriptableObject
{
    /// <summary>
    /// Seconds between timed spawns, not spawns per second; 0 or less turns timed spawning off.
    /// </summary>
    public float spawnRate;
    public float duration;
    public float operationTheatreDuration;
    public float recoveryTime;

    public float introCameraDuration;

    public MetaPickingRules pickingRules;
    public EmergenciesEventConfig[] emergenciesEvents;
    public PatientsConfig[] patientsAtStart;

    public bool tutorial;
}
