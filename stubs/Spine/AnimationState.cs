// Stand-in for the Spine runtime (spine-csharp, namespace Spine): AnimationState with the old (2.x)
// delegate forms. Update advances each track, raises the Event keys the time passes (again on each
// loop), Complete at each loop end or at the end of a non-looping animation, and End when an
// animation finishes, is replaced or is cleared. Handlers may set or clear animations meanwhile.
using System;
using System.Collections.Generic;

namespace Spine
{
    public class AnimationState
    {
        public delegate void StartEndDelegate(AnimationState state, int trackIndex);
        public delegate void EventDelegate(AnimationState state, int trackIndex, Spine.Event e);
        public delegate void CompleteDelegate(AnimationState state, int trackIndex, int loopCount);

        /// <summary>
        /// There is no Start event here, unlike Spine, whose state also raises Start when an entry
        /// begins.
        /// </summary>
        public event EventDelegate Event;
        public event CompleteDelegate Complete;
        public event StartEndDelegate End;

        private readonly SkeletonData m_data;
        private readonly List<TrackEntry> m_tracks = new List<TrackEntry>();

        /// <summary>
        /// Spine's AnimationState takes an AnimationStateData that also holds mix durations; this
        /// stub takes the SkeletonData and never mixes between animations.
        /// </summary>
        public AnimationState(SkeletonData data)
        {
            m_data = data;
        }

        public TrackEntry GetCurrent(int trackIndex)
        {
            return trackIndex < m_tracks.Count ? m_tracks[trackIndex] : null;
        }

        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            TrackEntry entry = new TrackEntry(FindAnimation(animationName), loop);
            SetCurrent(trackIndex, entry);
            return entry;
        }

        public void ClearTrack(int trackIndex)
        {
            TrackEntry current = GetCurrent(trackIndex);
            if (current != null)
            {
                m_tracks[trackIndex] = null;
                End?.Invoke(this, trackIndex);
            }
        }

        /// <summary>
        /// Spine raises Event from Apply(skeleton), when the timelines are applied; this stub has
        /// no Apply and raises events and Completes here in Update.
        /// </summary>
        public void Update(float delta)
        {
            for (int i = 0; i < m_tracks.Count; i++)
            {
                TrackEntry entry = m_tracks[i];
                if (entry == null)
                {
                    continue;
                }
                float last = entry.m_lastTime;
                float time = entry.Time + delta * entry.TimeScale;
                entry.Time = time;
                entry.m_lastTime = time;
                if (!Advance(i, entry, last, time))
                {
                    continue;
                }
                if (!entry.Loop && time >= entry.Animation.Duration)
                {
                    ClearTrack(i);
                }
            }
        }

        private Animation FindAnimation(string animationName)
        {
            return m_data.FindAnimation(animationName) ?? throw new ArgumentException("Animation not found: " + animationName, nameof(animationName));
        }

        private void SetCurrent(int index, TrackEntry entry)
        {
            while (m_tracks.Count <= index)
            {
                m_tracks.Add(null);
            }
            TrackEntry current = m_tracks[index];
            m_tracks[index] = entry;
            if (current != null)
            {
                End?.Invoke(this, index);
            }
        }

        private bool IsCurrent(int index, TrackEntry entry)
        {
            return index < m_tracks.Count && m_tracks[index] == entry;
        }

        // Raises the events and Completes between last (-1 before the first update) and time; false
        // when a handler replaced or cleared the entry.
        private bool Advance(int index, TrackEntry entry, float last, float time)
        {
            float duration = entry.Animation.Duration;
            if (!entry.Loop || duration <= 0f)
            {
                if (!RaiseEvents(index, entry, last, Math.Min(time, duration)))
                {
                    return false;
                }
                if (!entry.Loop && last < duration && time >= duration)
                {
                    Complete?.Invoke(this, index, 1);
                    return IsCurrent(index, entry);
                }
                return true;
            }
            int pass = last < 0f ? 0 : (int)(last / duration);
            int endPass = (int)(time / duration);
            float from = last < 0f ? -1f : last - pass * duration;
            for (; pass < endPass; pass++)
            {
                if (!RaiseEvents(index, entry, from, duration))
                {
                    return false;
                }
                Complete?.Invoke(this, index, pass + 1);
                if (!IsCurrent(index, entry))
                {
                    return false;
                }
                from = -1f;
            }
            return RaiseEvents(index, entry, from, time - endPass * duration);
        }

        // Raises the keys in (from, to] of one pass.
        private bool RaiseEvents(int index, TrackEntry entry, float from, float to)
        {
            foreach (Spine.Event e in entry.Animation.Events)
            {
                if (e.Time > from && e.Time <= to)
                {
                    Event?.Invoke(this, index, e);
                    if (!IsCurrent(index, entry))
                    {
                        return false;
                    }
                }
            }
            return true;
        }
    }

    public class TrackEntry
    {
        internal float m_lastTime = -1f;

        public TrackEntry(Animation animation, bool loop)
        {
            Animation = animation;
            Loop = loop;
        }

        public Animation Animation { get; }
        public float Time { get; set; }
        public bool Loop { get; set; }
        public float TimeScale { get; set; } = 1f;

        public override string ToString()
        {
            return Animation.Name;
        }
    }
}
