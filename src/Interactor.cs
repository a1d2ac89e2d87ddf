/*
 * On each physics step, asks InteractionSystem for the nearest usable Interactable within a radius
 * of an offset point. It moves focus to that one unless an interaction is open. It closes the
 * interaction and drops focus once the current target is beyond the radius.
 */
using UnityEngine;

public class Interactor : MonoBehaviour
{
    [SerializeField] protected float _radius;
    [SerializeField] protected Vector2 _offset;
    protected Interactable _interactable;
    /// <summary>
    /// Set by Interact and cleared by CloseInteraction; while set, FixedUpdate keeps the current
    /// target.
    /// </summary>
    public bool _isInteracting;

    protected Vector2 Position => (Vector2)transform.position + _offset;
    public bool CanInteract => _interactable != null;

    public Interactable Interactable => _interactable;
    
    public void Interact()
    {
        if (CanInteract)
        {
            _isInteracting = true;
            _interactable.HandleInteraction(gameObject);
        }
    }

    public void CloseInteraction()
    {
        _isInteracting = false;
        _interactable?.CloseInteraction();
    }

    private void FixedUpdate()
    {
        Interactable newInteractable = InteractionSystem.GetClosestOrDefault(Position, _radius);                                        

        // Switches only to a different candidate; the old target loses its focus handle before the
        // new one gains one.
        if (newInteractable != null && newInteractable != _interactable && !_isInteracting)
        {
            if (_interactable != null)
            {
                _interactable.LoseFocus();
            }

            _interactable = newInteractable;
            newInteractable.SetFocus();
        }
        else if (_interactable != null && Vector2.Distance(_interactable.Center, Position) > _radius)
        {
            // Reached when no switch happened and the target is out of range, including when a
            // nearer candidate was skipped because an interaction is open.
            CloseInteraction();
            _interactable.LoseFocus();
            _interactable = null;
        }
    }

    private void OnDrawGizmos()
    {
        Gizmos.color = Color.green;
        Gizmos.DrawWireSphere(Position, _radius);
    }
}
