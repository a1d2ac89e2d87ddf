/*
 * Base for views that fill a RectTransform with spawned children; Clear destroys them.
 */
using UnityEngine;

public class UIContainer : MonoBehaviour
{
    [SerializeField] protected RectTransform _container;

    protected void Clear()
    {
        foreach (Transform child in _container)
        {
            Destroy(child.gameObject);
        }
    }
}
