/*
 * Base for character brains. Awake builds the model through the subclass's CreateModel and caches
 * the controller and animation. Start rolls a skin for the model's gender and stores the skin's
 * uid string on the model. While enabled, the controller's arrival event goes to an overridable
 * handler. Unity runs Awake before OnEnable, so _controller is already set when the subscription
 * is made.
 */
using System;
using UnityEngine;

/// <summary>
/// These attributes make sure the GetComponent calls in Awake and Start find their components.
/// </summary>
[RequireComponent(typeof(AIController))]
[RequireComponent(typeof(CharacterSkin))]
[RequireComponent(typeof(CharacterAnimation))]
public abstract class AbstractBrain : MonoBehaviour, IBrain {
    // References
    // ---------------------------------------------------------------------
    protected CharacterAnimation _animation;
    protected AIController _controller;

    // State
    // ---------------------------------------------------------------------
    protected ZENTEVO.Model.Character _model;

    #region IBrain implementation

    public ZENTEVO.Model.Character Model {
        get {
            return _model;
        }
    }

    public AIController Controller {
        get {
            return _controller;
        }
    }

    #endregion IBrain implementation

    // Methods
    // ---------------------------------------------------------------------
    protected virtual void Awake() {
        _model = CreateModel();
        _controller = GetComponent<AIController>();
        _animation = GetComponent<CharacterAnimation>();
    }

    protected virtual void Start() {
        var skin = GetComponent<CharacterSkin>();
        skin.GenerateSkin(_model.Gender);
        _model.SetSkin(skin.ToString());
    }

    // Initializer method (event subscriptions)
    // ---------------------------------------------------------------------
    protected virtual void OnEnable() {
        _controller.TargetHasBeenReached += OnTargetHasBeenReachedHandler;
    }

    // Finalizer method (event unsubscriptions)
    // ---------------------------------------------------------------------
    protected virtual void OnDisable() {
        // The controller may already be destroyed when the object is torn down, so the unsubscribe
        // is skipped in that case.
        if (_controller != null) {
            _controller.TargetHasBeenReached -= OnTargetHasBeenReachedHandler;
        }
    }

    // Event handlers
    // ---------------------------------------------------------------------
    protected virtual void OnTargetHasBeenReachedHandler(object sender, EventArgs e) {
    }

    protected abstract ZENTEVO.Model.Character CreateModel();
}
