/*
 * Exposes a scene's skin color array through a static accessor; Colors throws until Awake has set
 * the instance.
 */
using UnityEngine;

public class SkinColors : MonoBehaviour
{
    [SerializeField]
    private SkinColor[] _colors;
    private static SkinColors _instance;
    public static SkinColor[] Colors => _instance._colors;
    public void Awake()
    {
        _instance = this;
    }
}
