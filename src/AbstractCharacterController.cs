using UnityEngine;

/**
 * AbstractCharacterController is the abstract base of the
 * character controllers and holds the character's skin
 */
public abstract class AbstractCharacterController : MonoBehaviour {
    // Attributes
    // ------------------------------------------------------------
    [SerializeField] protected CharacterSkin _skin;
}
