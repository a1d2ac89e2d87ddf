// Stand-in for the Feel plug-in's screen fader: nothing to draw headless.
using UnityEngine;

namespace MoreMountains.Tools
{
    public class MMFader : MonoBehaviour { }
}
