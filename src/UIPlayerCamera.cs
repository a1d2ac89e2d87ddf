/*
 * Drives a Cinemachine framing transposer and lens size. Offset snaps the framing to a
 * left-shifted screen position with no dead zone and zooms in. NoOffset restores the normal zoom
 * and restarts a two-second blend back to centered framing.
 */
using Cinemachine;
using UnityEngine;

public class UIPlayerCamera : MonoBehaviour
{
    private const float SmoothTime = 2f;

    [SerializeField] private CinemachineVirtualCamera _vcam;
    [SerializeField] private float _zoomedIn;
    [SerializeField] private float _normalZoom;


    private CinemachineFramingTransposer _transposer;
    private float _tx;
    private float _zoom;

    void Awake()
    {
        _transposer = _vcam.GetCinemachineComponent<CinemachineFramingTransposer>();
        _zoom = _normalZoom;
    }

    void Update()
    {
        // _tx counts up to SmoothTime, and Offset sets it to SmoothTime, which freezes the
        // framing. At _tx = 1, ratio 0.5 gives ScreenX 0.425 and dead zones of 0.05.
        if (_tx < SmoothTime)
        {
            _tx  = Mathf.Clamp(_tx + Time.deltaTime, 0f, SmoothTime);

            var ratio = _tx / SmoothTime;
            _transposer.m_ScreenX = 0.35f + (0.5f - 0.35f) * ratio;
            _transposer.m_DeadZoneWidth = 0.1f * ratio;
            _transposer.m_DeadZoneHeight = 0.1f * ratio;
        }
        
        // Zoom eases every frame, whether or not the framing blend is running.
        _vcam.m_Lens.OrthographicSize = Mathf.Lerp(_vcam.m_Lens.OrthographicSize, _zoom, Time.deltaTime * SmoothTime);
    }

    public void Offset()
    {
        _tx = SmoothTime;

        _transposer.m_ScreenX = 0.35f;
        _transposer.m_DeadZoneWidth = 0f;
        _transposer.m_DeadZoneHeight = 0f;

        _zoom = _zoomedIn;
    }

    public void NoOffset()
    {
        _zoom = _normalZoom;
        _tx = 0f;
    }
}
