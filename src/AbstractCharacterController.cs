using UnityEngine;

/**
 * AbstractCharacterController is an abstract class that
 * implements the features
 */
public abstract class AbstractCharacterController : MonoBehaviour {
    // Attributes
    // ------------------------------------------------------------
    [SerializeField] protected CharacterSkin _skin;
}
