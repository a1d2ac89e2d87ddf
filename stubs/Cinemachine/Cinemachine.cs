// Stand-in for Cinemachine: a virtual camera holds its priority and lens; its framing transposer
// (a component beside it) holds the framing that the scripts set.
using UnityEngine;

namespace Cinemachine
{
    public struct LensSettings
    {
        public float OrthographicSize;
    }

    public class CinemachineComponentBase : MonoBehaviour { }

    public class CinemachineFramingTransposer : CinemachineComponentBase
    {
        public float m_ScreenX = 0.5f;
        public float m_DeadZoneWidth;
        public float m_DeadZoneHeight;
    }

    public class CinemachineVirtualCamera : MonoBehaviour
    {
        public int Priority = 10;
        public LensSettings m_Lens;

        public T GetCinemachineComponent<T>() where T : CinemachineComponentBase => GetComponentInChildren<T>(true);
    }
}
