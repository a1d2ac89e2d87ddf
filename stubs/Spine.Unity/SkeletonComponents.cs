// Stand-in for spine-unity: SkeletonAnimation (world) and SkeletonGraphic (UI) hold a skeleton
// and an animation state that plays on with the frames.
using System;
using UnityEngine;

namespace Spine.Unity
{
    public interface ISkeletonAnimation
    {
        Skeleton Skeleton { get; }
    }

    public abstract class SkeletonComponent : MonoBehaviour, ISkeletonAnimation
    {
        [NonSerialized] private Skeleton _skeleton;
        [NonSerialized] private AnimationState _state;

        public Skeleton Skeleton => _skeleton ??= new Skeleton();
        public AnimationState AnimationState => _state ??= new AnimationState();

        private void Update() => AnimationState.Update(Time.deltaTime);
    }

    public class SkeletonAnimation : SkeletonComponent { }

    public class SkeletonGraphic : SkeletonComponent { }
}
