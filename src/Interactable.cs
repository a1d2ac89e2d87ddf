/*
 * Marks an object the player can interact with. It registers with InteractionSystem while enabled
 * and counts how many interactors focus on it. Interaction is allowed only while every added
 * constraint holds. It raises events on first focus and when an interaction is gained or lost, and
 * plays its MMFeedbacks when an interaction starts.
 */
using System;
using System.Linq;
using MoreMountains.Feedbacks;
using System.Collections.Generic;
using UnityEngine;

public class Interactable : MonoBehaviour
{
    [SerializeField] private Vector2 _centerOffset;
    [SerializeField] private GameObject _indicator;
    public event EventHandler InteractionGained;
    public event EventHandler InteractionLost;
    public event EventHandler Focused;
    
    /// <summary>
    /// Number of interactors currently focusing this object; Focused fires only on the 0→1 step.
    /// </summary>
    private int _handles;
    private MMFeedbacks _feedbacks;
    private bool _isInteracting;
    private IList<Func<bool>> _constraints;

    /// <summary>
    /// World position plus the serialized offset; InteractionSystem and Interactor use it for every
    /// distance check.
    /// </summary>
    public Vector2 Center => (Vector2) transform.position + _centerOffset;
    public bool IsInteracting => _isInteracting;
    
    private void Awake()
    {
        _feedbacks = GetComponent<MMFeedbacks>();
        _constraints = new List<Func<bool>>();
    }

    private void OnEnable()
    {
        InteractionSystem.Register(this);
    }

    private void OnDisable()
    {
        InteractionSystem.Remove(this);
    }

    private void Update()
    {
        bool canInteract = CanInteract();

        if (_indicator != null)
        {
            // The indicator shows only while the constraints pass and at least one interactor is
            // focusing.
            _indicator.SetActive(canInteract && _handles > 0);
        }
    }

    public void AddConstraint(Func<bool> constraint)
    {
        _constraints.Add(constraint);
    }

    public void ClearConstraints()
    {
        _constraints.Clear();
    }

    public void SetFocus()
    {
        _handles++;
        if (_handles == 1)
        {
            OnFocused();
        }
    }

    /// <summary>
    /// Only decrements the count; no event is raised when focus is lost.
    /// </summary>
    public void LoseFocus()
    {
        _handles--;
    }

    /// <summary>
    /// InteractionLost fires only if an interaction was open, so repeated calls are harmless.
    /// </summary>
    public void CloseInteraction()
    {
        if (_isInteracting)
        {
            _isInteracting = false;
            OnInteractionLost();
        }
    }

    /// <summary>
    /// Nothing happens when a constraint fails; if it passes while an interaction is already open,
    /// InteractionGained fires again.
    /// </summary>
    public void HandleInteraction(GameObject caller)
    {
        if (CanInteract())
        {
            _isInteracting = true;
            OnInteractionGained();
            if (_feedbacks != null)
            {
                _feedbacks.PlayFeedbacks();
            }
        }
    }

    /// <summary>
    /// True when there are no constraints; otherwise every constraint is invoked on each call and
    /// all of them must return true.
    /// </summary>
    public bool CanInteract()
    {
        if (_constraints.Count == 0)
        {
            return true;
        }
        else
        {
            return _constraints.Where(f => !f.Invoke()).Count() == 0;
        }
    }

    private void OnDrawGizmos()
    {
        Gizmos.color = Color.green;
        Gizmos.DrawSphere(Center, .1f);
    }

    private void OnFocused()
    {
        Focused?.Invoke(this, EventArgs.Empty);
    }

    private void OnInteractionGained()
    {
        InteractionGained?.Invoke(this, EventArgs.Empty);
    }

    private void OnInteractionLost()
    {
        InteractionLost?.Invoke(this, EventArgs.Empty);
    }
}
