/*
 * Passes the object's starting world X position to its own material instance, so each copy's wind
 * shader gets a distinct value.
 */
using UnityEngine;

namespace SpriteShadersUltimate
{
    public class WindParallax : MonoBehaviour
    {
        float originalXPosition;

        void Awake()
        {
            originalXPosition = this.transform.position.x;
        }

        void Start()
        {
            GetComponent<Renderer>().material.SetFloat("_WindXPosition", originalXPosition);
        }
    }
}
