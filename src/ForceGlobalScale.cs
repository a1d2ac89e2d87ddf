using UnityEngine;

/// <summary>
/// Flips the sign of a local axis whenever the world scale differs from _scale on that axis.
/// </summary>
public class ForceGlobalScale : MonoBehaviour
{
    [SerializeField] private Vector3 _scale = Vector3.one;
    
    private void LateUpdate()
    {
        // Each flip is stored back in initialScale, so when several axes differ every flip is kept.
        Vector3 initialScale = transform.localScale;
        if (transform.lossyScale.x != _scale.x)
        {
            transform.localScale = initialScale = new Vector3(initialScale.x * -1, initialScale.y, initialScale.z);
        }

        if (transform.lossyScale.y != _scale.y)
        {
            transform.localScale = initialScale = new Vector3(initialScale.x, initialScale.y * -1, initialScale.z);
        }

        if (transform.lossyScale.z != _scale.z)
        {
            transform.localScale = new Vector3(initialScale.x, initialScale.y, initialScale.z * -1);
        }
    }
}
