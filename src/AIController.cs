using Pathfinding;
using System;
using UnityEngine;

/**
 * AIController drives a character along a path
 * and notifies when its target has been reached
 */
public class AIController : AbstractCharacterController {
    // Attributes
    // -------------------------------------------------------------------------
    [SerializeField] AICharacterPath _aiPath;

    public event EventHandler TargetHasBeenReached;

    // State
    // ---------------------------------------------------------------------
    private bool _isOnPause;

    // Target coordinates
    // ---------------------------------------------------------------------
    private Vector2 _target;

    // Delayed callback
    private DelayedCb _targetReachedCallback;

    public bool IsOnPause {
        get {
            return _isOnPause;
        }
    }

    // Initializer method (event subscriptions)
    // ---------------------------------------------------------------------
    void OnEnable() {
        _aiPath.TargetHasBeenReached += OnTargetReachedHandler;
    }

    // Finalizer method (event unsubscriptions)
    // ---------------------------------------------------------------------
    void OnDisable() {
        _aiPath.TargetHasBeenReached -= OnTargetReachedHandler;
    }

    /// <summary>
    /// Each call replaces the pending callback, so a Then registered on an earlier GoTo is never
    /// invoked once a new target is set.
    /// </summary>
    public DelayedCb GoTo(Vector2 position) {
        _targetReachedCallback = new DelayedCb();

        _target = position;

        _aiPath.destination = _target;
        _aiPath.SearchPath();

        // A paused controller has its path disabled, so a new target would otherwise be stored but
        // never followed.
        if (_isOnPause) {
            Resume();
        }

        return _targetReachedCallback;
    }

    public void Pause() {
        _aiPath.enabled = false;
        _isOnPause = true;
    }

    public void Resume() {
        _aiPath.enabled = true;
        _aiPath.destination = _target;
        _isOnPause = false;
        // The destination is reassigned before searching because GoTo may have changed the target
        // while paused.
        _aiPath.SearchPath();
    }

    /// <summary>
    /// Pauses first so the path follower cannot move the transform back; the position is written in
    /// LateUpdate and only then is the callback invoked.
    /// </summary>
    public DelayedCb Teleport(Vector3 position) {
        Pause();

        DelayedCb callback = new DelayedCb();
        TimerUtil.InLateUpdate(() => {
            transform.position = position;
            callback.Invoke();
        });
        return callback;
    }

    // Event handlers
    // ---------------------------------------------------------------------
    private void OnTargetReachedHandler(object sender, EventArgs e) {
        // While paused the one-shot callback is kept for the next arrival, but the public event is
        // still raised below.
        if (!_isOnPause) {
            // Cleared before the call so a later arrival at the same target does not run the
            // callback twice, while a GoTo made inside the callback keeps its own.
            DelayedCb callback = _targetReachedCallback;
            _targetReachedCallback = null;
            callback?.Invoke();
        }
        TargetHasBeenReached?.Invoke(this, EventArgs.Empty);
    }

    // Public nested class
    public class DelayedCb {
        private Action _action;

        public void Then(Action action) {
            _action = action;
        }

        public void Invoke() {
            _action?.Invoke();
        }
    }
}
