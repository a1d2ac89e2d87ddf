/*
 * Base behaviour for an action: subclasses implement Handle with an InteractionContext.
 */
using UnityEngine;

public abstract class Interaction : MonoBehaviour
{
    public abstract void Handle(InteractionContext context);
}
