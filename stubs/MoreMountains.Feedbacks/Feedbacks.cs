// Stand-in for the Feel plug-in's feedbacks: PlayFeedbacks plays each MMFeedback component on its
// object and the actions the scene hooked onto it (the plug-in's event and fade feedbacks), and
// stays playing for Duration seconds; MMTimeScaleEvent sets the time scale.
using System;
using UnityEngine;
using UnityEngine.Events;

namespace MoreMountains.Feedbacks
{
    public class MMFeedbacks : MonoBehaviour
    {
        /// <summary>What the scene hooked on: run in order on each play.</summary>
        public UnityEvent Events = new UnityEvent();
        public float Duration = 1f;
        private float _playedAt = float.NegativeInfinity;

        public bool IsPlaying => Time.time - _playedAt < Duration;

        public void Initialization() { }

        public void PlayFeedbacks()
        {
            _playedAt = Time.time;
            foreach (var feedback in GetComponents<MMFeedback>())
            {
                feedback.Owner = gameObject;
                feedback.Play(transform.position);
            }
            Events.Invoke();
        }
    }

    public abstract class MMFeedback : MonoBehaviour
    {
        public bool Active = true;

        public GameObject Owner { get; internal set; }

        internal void Play(Vector3 position) => CustomPlayFeedback(position);

        protected abstract void CustomPlayFeedback(Vector3 position, float feedbacksIntensity = 1.0f);
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class FeedbackPathAttribute : Attribute
    {
        public FeedbackPathAttribute(string path) { }
    }

    public enum MMTimeScaleMethods
    {
        For
    }

    public struct MMTimeScaleEvent
    {
        public static void Trigger(MMTimeScaleMethods method, float timeScale, float duration, bool lerp, float lerpSpeed, bool infinite)
        {
            Time.timeScale = timeScale;
        }
    }
}
