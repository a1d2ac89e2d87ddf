using Pathfinding;
using System;
using UnityEngine;

/**
 * AICharacterPath is an AIPath that raises a TargetHasBeenReached event
 * from OnTargetReached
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
