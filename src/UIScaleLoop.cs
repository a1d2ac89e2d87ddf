/*
 * Scales linearly between _a and _b and back every 2/_frequency seconds of unscaled time, so the
 * loop keeps running while timeScale is zero.
 */
using UnityEngine;

public class UIScaleLoop : MonoBehaviour
{
    [SerializeField] private Vector3 _a = Vector3.one;
    [SerializeField] private Vector3 _b = Vector3.one;
    [SerializeField] private float _frequency = 1.0f;

    private void LateUpdate()
    {
        transform.localScale = _a + (_b - _a) * Mathf.PingPong(Time.unscaledTime * _frequency, 1.0f);
    }
}
