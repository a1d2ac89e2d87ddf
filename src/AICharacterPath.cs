using Pathfinding;
using System;
using UnityEngine;

/**
 * AICharacterPath is a AIPath with a custom OnTargetReached event that will called...
 * OnTargetReached
 */
public class AICharacterPath : AIPath {
    public event EventHandler TargetHasBeenReached;

    public override void OnTargetReached() {
        base.OnTargetReached();
        // Raised after the base handler runs, so listeners see the path already in its reached
        // state.
        TargetHasBeenReached?.Invoke(this, EventArgs.Empty);
    }
}
