// Stand-in for Spine runtime's Spine.AnimationState (library not available here): tracks of named animations advanced by time; raises End and Event.
// Timing: SkeletonAnimation advances the state each frame by the engine's Time.deltaTime * timeScale. An animation's length
// is the last keyframe time in its skeleton JSON; an animation the data lacks has length 0. A non-looping entry ends (End is
// raised and the track cleared) once its time reaches its length, so one of unknown length ends on the next frame. A looping
// entry never ends by itself. Replacing or clearing a track raises End for the entry it held, as Spine 2.x does.
using System;
using System.Collections.Generic;

namespace Spine
{
    public delegate void StartEndDelegate(AnimationState state, int trackIndex);
    public delegate void EventDelegate(AnimationState state, int trackIndex, Event e);

    public class AnimationState
    {
        private readonly AnimationStateData data;
        private readonly List<TrackEntry> tracks = new List<TrackEntry>();

        public event StartEndDelegate End;
        public event EventDelegate Event;

        public AnimationState(AnimationStateData data)
        {
            if (data == null) throw new ArgumentNullException("data");
            this.data = data;
        }

        public AnimationStateData Data { get { return data; } }

        public TrackEntry GetCurrent(int trackIndex)
        {
            return trackIndex < tracks.Count ? tracks[trackIndex] : null;
        }

        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            // Spine throws ArgumentException for a name the skeleton data lacks; this stub instead
            // plays an empty animation of length 0, which, unless looping, ends on the next
            // Update.
            Animation animation = data.SkeletonData.FindAnimation(animationName) ?? new Animation(animationName, 0f, new List<TimedEvent>());
            return SetAnimation(trackIndex, animation, loop);
        }

        public TrackEntry SetAnimation(int trackIndex, Animation animation, bool loop)
        {
            if (animation == null) throw new ArgumentNullException("animation");
            TrackEntry previous = GetCurrent(trackIndex);
            var entry = new TrackEntry(animation, loop);
            // The mix duration is only stored; this stub never blends the previous animation into
            // the new one as Spine does.
            if (previous != null) entry.MixDuration = data.GetMix(previous.Animation, animation);
            while (tracks.Count <= trackIndex) tracks.Add(null);
            tracks[trackIndex] = entry;
            if (previous != null && End != null) End(this, trackIndex);
            return entry;
        }

        public void ClearTrack(int trackIndex)
        {
            TrackEntry current = GetCurrent(trackIndex);
            if (current == null) return;
            tracks[trackIndex] = null;
            if (End != null) End(this, trackIndex);
        }

        public void Update(float delta)
        {
            for (int i = 0; i < tracks.Count; i++)
            {
                TrackEntry entry = tracks[i];
                if (entry == null) continue;
                float last = entry.Time;
                float now = last + delta * entry.TimeScale;
                entry.Time = now;
                float duration = entry.Animation.Duration;

                if (entry.Loop)
                {
                    if (duration <= 0f) continue;
                    if (Math.Floor(now / duration) > Math.Floor(last / duration))
                    {
                        if (!FireEvents(i, entry, duration)) continue;
                        entry.EventCursor = -1f;
                    }
                    FireEvents(i, entry, now % duration);
                }
                else
                {
                    if (!FireEvents(i, entry, Math.Min(now, duration))) continue;
                    // Spine leaves a finished non-looping entry on its track, raising Complete,
                    // until it is replaced or cleared; this stub clears it here and raises End.
                    if (now >= duration) ClearTrack(i);
                }
            }
        }

        // Raises the entry's keyed events with time after its cursor and up to 'to'; stops if a handler replaced the entry.
        private bool FireEvents(int trackIndex, TrackEntry entry, float to)
        {
            float from = entry.EventCursor;
            entry.EventCursor = to;
            foreach (TimedEvent timed in entry.Animation.Events)
            {
                if (timed.Time <= from || timed.Time > to) continue;
                if (Event != null) Event(this, trackIndex, timed.Event);
                if (GetCurrent(trackIndex) != entry) return false;
            }
            return true;
        }
    }

    public class AnimationStateData
    {
        private readonly SkeletonData skeletonData;
        private readonly Dictionary<KeyValuePair<string, string>, float> mixes = new Dictionary<KeyValuePair<string, string>, float>();

        public AnimationStateData(SkeletonData skeletonData)
        {
            if (skeletonData == null) throw new ArgumentNullException("skeletonData");
            this.skeletonData = skeletonData;
        }

        public SkeletonData SkeletonData { get { return skeletonData; } }
        public float DefaultMix { get; set; }

        public void SetMix(string fromName, string toName, float duration)
        {
            // Spine looks both names up and throws ArgumentException if either animation is
            // missing; this stub stores the pair unchecked.
            mixes[new KeyValuePair<string, string>(fromName, toName)] = duration;
        }

        public float GetMix(Animation from, Animation to)
        {
            float duration;
            return mixes.TryGetValue(new KeyValuePair<string, string>(from.Name, to.Name), out duration) ? duration : DefaultMix;
        }
    }

    public class TrackEntry
    {
        public TrackEntry(Animation animation, bool loop)
        {
            Animation = animation;
            Loop = loop;
            TimeScale = 1f;
            EventCursor = -1f;
        }

        public Animation Animation { get; private set; }
        public bool Loop { get; set; }
        public float Time { get; set; }
        public float TimeScale { get; set; }
        public float MixDuration { get; set; }
        internal float EventCursor { get; set; }

        public override string ToString() { return Animation.Name; }
    }

    public class Animation
    {
        public Animation(string name, float duration, List<TimedEvent> events)
        {
            Name = name;
            Duration = duration;
            Events = events;
        }

        public string Name { get; private set; }
        public float Duration { get; set; }
        public List<TimedEvent> Events { get; private set; }
    }

    public class TimedEvent
    {
        public TimedEvent(float time, Event e) { Time = time; Event = e; }
        public float Time { get; private set; }
        public Event Event { get; private set; }
    }

    public class EventData
    {
        public EventData(string name) { Name = name; }
        public string Name { get; private set; }
        public int Int { get; set; }
        public string String { get; set; }
    }

    public class Event
    {
        public Event(EventData data)
        {
            Data = data;
            Int = data.Int;
            String = data.String;
        }

        public EventData Data { get; private set; }
        public int Int { get; set; }
        public string String { get; set; }

        public override string ToString() { return Data.Name; }
    }
}
