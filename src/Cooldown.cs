/*
 * Callback signatures for cycle events: performed, state changed, and ticked.
 */
using UnityEngine;


public delegate void CyclePerformedCallback(int cycleNumber);
public delegate void CycleStateChangedCallback();
public delegate void CycleTickedCallback(float time, float frequency);
