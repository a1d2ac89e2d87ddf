// Stand-in for the Spine runtime: a skeleton records slot -> attachment; an animation state makes
// the current track entry and raises Complete when a non-looping one has played.
using System.Collections.Generic;

namespace Spine
{
    public class Skeleton
    {
        public Dictionary<string, string> Attachments { get; } = new Dictionary<string, string>();

        public void SetAttachment(string slotName, string attachmentName) => Attachments[slotName] = attachmentName;
    }

    public class Animation
    {
        public Animation(string name) { Name = name; }

        public string Name { get; }
    }

    public class TrackEntry
    {
        public Animation Animation { get; internal set; }
        public bool Loop { get; internal set; }
        internal float _time;
    }

    public class AnimationState
    {
        public delegate void TrackEntryDelegate(TrackEntry trackEntry);

        /// <summary>How long every animation plays.</summary>
        public const float Length = 1f;
        private readonly Dictionary<int, TrackEntry> _tracks = new Dictionary<int, TrackEntry>();

        public event TrackEntryDelegate Complete;

        public TrackEntry GetCurrent(int trackIndex) => _tracks.TryGetValue(trackIndex, out var t) ? t : null;

        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
            => _tracks[trackIndex] = new TrackEntry { Animation = new Animation(animationName), Loop = loop };

        public void Update(float delta)
        {
            foreach (var entry in new List<TrackEntry>(_tracks.Values))
            {
                bool wasPlaying = entry._time < Length;
                entry._time += delta;
                // Complete fires once, for non-looping entries only. Spine also raises it at the
                // end of each loop of a looping animation.
                if (!entry.Loop && wasPlaying && entry._time >= Length) Complete?.Invoke(entry);
            }
        }
    }
}
