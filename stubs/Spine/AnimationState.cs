// Stand-in for the Spine runtime (namespace Spine): animation state and track entries. Nothing is
// posed; the state keeps each track's time as its owner advances it, raises Complete when a track's
// animation has run its duration (each loop for a looping track) and End when the entry is replaced or
// cleared, and starts queued entries when their delay is reached. Mixing is not computed.
using System;
using System.Collections.Generic;

namespace Spine
{
    /// <summary>
    /// Unlike Spine's AnimationStateData, this one keeps no mix times (no DefaultMix or SetMix), so
    /// nothing here supplies a mix between two animations.
    /// </summary>
    public class AnimationStateData
    {
        public SkeletonData skeletonData;

        public AnimationStateData(SkeletonData skeletonData)
        {
            this.skeletonData = skeletonData;
        }
    }

    public class TrackEntry
    {
        internal readonly Animation animation;
        internal readonly bool loop;
        internal float trackTime;
        internal float delay;
        internal float trackEnd = float.MaxValue;
        internal bool completed;
        internal TrackEntry next;

        public float timeScale = 1;
        public float mixDuration;

        public event AnimationState.TrackEntryDelegate Complete;
        public event AnimationState.TrackEntryDelegate End;

        internal TrackEntry(Animation animation, bool loop)
        {
            this.animation = animation;
            this.loop = loop;
        }

        public Animation Animation
        {
            get { return animation; }
        }

        public float Alpha { get; set; } = 1;

        public float MixDuration
        {
            get { return mixDuration; }
            set { mixDuration = value; }
        }

        internal void OnComplete()
        {
            if (Complete != null)
            {
                Complete(this);
            }
        }

        internal void OnEnd()
        {
            if (End != null)
            {
                End(this);
            }
        }
    }

    public class AnimationState
    {
        public delegate void TrackEntryDelegate(TrackEntry trackEntry);

        static readonly Animation EmptyAnimation = new Animation("<empty>", 0);

        readonly AnimationStateData data;
        readonly List<TrackEntry> tracks = new List<TrackEntry>();

        public AnimationState(AnimationStateData data)
        {
            this.data = data;
        }

        public void Update(float delta)
        {
            for (int i = 0; i < tracks.Count; i++)
            {
                TrackEntry current = tracks[i];
                if (current == null)
                {
                    continue;
                }
                float currentDelta = delta * current.timeScale;
                if (current.delay > 0)
                {
                    current.delay -= currentDelta;
                    if (current.delay > 0)
                    {
                        continue;
                    }
                    currentDelta = -current.delay;
                    current.delay = 0;
                }
                float last = current.trackTime;
                current.trackTime += currentDelta;
                float duration = current.animation.duration;
                bool complete = current.loop
                    ? duration <= 0 || (int)(current.trackTime / duration) > (int)(last / duration)
                    : !current.completed && current.trackTime >= duration;
                // Complete is raised right here, inside Update; Spine raises it while applying the
                // state to a skeleton, which this stub never does. So handlers run before the
                // later tracks have been advanced.
                if (complete)
                {
                    current.completed = true;
                    current.OnComplete();
                    if (tracks[i] != current)
                    {
                        continue;
                    }
                }
                TrackEntry next = current.next;
                if (next != null)
                {
                    if (current.trackTime >= next.delay)
                    {
                        float nextTime = current.trackTime - next.delay;
                        next.trackTime = current.timeScale == 0 ? 0 : nextTime / current.timeScale * next.timeScale;
                        next.delay = 0;
                        current.next = null;
                        SetCurrent(i, next);
                    }
                }
                else if (current.trackTime >= current.trackEnd)
                {
                    tracks[i] = null;
                    current.OnEnd();
                }
            }
        }

        public TrackEntry GetCurrent(int trackIndex)
        {
            return trackIndex < tracks.Count ? tracks[trackIndex] : null;
        }

        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            return SetAnimation(trackIndex, Find(animationName), loop);
        }

        public TrackEntry SetAnimation(int trackIndex, Animation animation, bool loop)
        {
            if (animation == null)
            {
                throw new ArgumentNullException("animation");
            }
            TrackEntry entry = new TrackEntry(animation, loop);
            SetCurrent(trackIndex, entry);
            return entry;
        }

        public TrackEntry AddAnimation(int trackIndex, string animationName, bool loop, float delay)
        {
            // Named animations are queued with a mix of 0, where Spine subtracts the mix set in
            // AnimationStateData. A delay of 0 therefore starts the entry exactly when the last
            // one's animation ends.
            return AddAnimation(trackIndex, Find(animationName), loop, delay, 0);
        }

        public TrackEntry SetEmptyAnimation(int trackIndex, float mixDuration)
        {
            TrackEntry entry = SetAnimation(trackIndex, EmptyAnimation, false);
            entry.mixDuration = mixDuration;
            entry.trackEnd = mixDuration;
            return entry;
        }

        public TrackEntry AddEmptyAnimation(int trackIndex, float mixDuration, float delay)
        {
            TrackEntry entry = AddAnimation(trackIndex, EmptyAnimation, false, delay, mixDuration);
            entry.mixDuration = mixDuration;
            entry.trackEnd = mixDuration;
            return entry;
        }

        public void ClearTrack(int trackIndex)
        {
            TrackEntry current = GetCurrent(trackIndex);
            if (current != null)
            {
                tracks[trackIndex] = null;
                current.next = null;
                current.OnEnd();
            }
        }

        public void ClearTracks()
        {
            for (int i = 0; i < tracks.Count; i++)
            {
                ClearTrack(i);
            }
        }

        // Queues the entry after the track's last one. A delay of 0 or less counts from the end of the
        // last entry's animation (the end of its current loop when it loops), less the mix duration.
        TrackEntry AddAnimation(int trackIndex, Animation animation, bool loop, float delay, float mix)
        {
            TrackEntry entry = new TrackEntry(animation, loop);
            TrackEntry last = GetCurrent(trackIndex);
            if (last == null)
            {
                SetCurrent(trackIndex, entry);
            }
            else
            {
                while (last.next != null)
                {
                    last = last.next;
                }
                last.next = entry;
                if (delay <= 0)
                {
                    float duration = last.animation.duration;
                    if (duration != 0)
                    {
                        delay += last.loop ? duration * (1 + (int)(last.trackTime / duration)) : Math.Max(duration, last.trackTime);
                        delay -= mix;
                    }
                    else
                    {
                        delay = last.trackTime;
                    }
                }
            }
            entry.delay = delay;
            return entry;
        }

        void SetCurrent(int trackIndex, TrackEntry entry)
        {
            while (tracks.Count <= trackIndex)
            {
                tracks.Add(null);
            }
            TrackEntry from = tracks[trackIndex];
            tracks[trackIndex] = entry;
            if (from != null)
            {
                from.next = null;
                from.OnEnd();
            }
        }

        Animation Find(string animationName)
        {
            Animation animation = data.skeletonData.FindAnimation(animationName);
            if (animation == null)
            {
                throw new ArgumentException("Animation not found: " + animationName, "animationName");
            }
            return animation;
        }
    }
}
