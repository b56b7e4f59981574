// Stand-in for Unity's legacy UnityEngine.Animation, AnimationState and AnimationClip (engine not available here):
// clips have no curves; a playing state runs on Time.time at its speed and stops (rewound to 0, as WrapMode.Once)
// when it passes its clip's end, or at once for a clip of length 0.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class AnimationClip : Object
    {
        // Seconds. The stand-in has no curves, so whoever makes the clip gives its length.
        public float length { get; set; }
    }

    public class AnimationState
    {
        float position;
        float startedAt;
        bool playing;
        float speedValue = 1f;

        internal AnimationState(AnimationClip clip, string name) { this.clip = clip; this.name = name; }

        public AnimationClip clip { get; }
        public string name { get; set; }
        public float length => clip != null ? clip.length : 0f;

        public float speed
        {
            get => speedValue;
            set { position = time; startedAt = Time.time; speedValue = value; }
        }

        public float time
        {
            get { Advance(); return playing ? position + (Time.time - startedAt) * speedValue : position; }
            set { position = value; startedAt = Time.time; }
        }

        // time as a fraction of the clip's length.
        public float normalizedTime
        {
            get => length > 0f ? time / length : 0f;
            set => time = value * length;
        }

        public bool enabled
        {
            get { Advance(); return playing; }
            set { position = time; startedAt = Time.time; playing = value; }
        }

        // Stops the state once time has run past an end of [0, length] (at once for a clip of length 0).
        void Advance()
        {
            if (!playing) return;
            float elapsed = Time.time - startedAt;
            float t = position + elapsed * speedValue;
            bool ended = length <= 0f || elapsed > 0f && (speedValue > 0f && t >= length || speedValue < 0f && t <= 0f);
            if (ended)
            {
                playing = false;
                position = 0f;
            }
        }
    }

    public class Animation : Behaviour, IEnumerable
    {
        readonly List<AnimationState> states = new List<AnimationState>();
        AnimationClip defaultClip;

        // The clips the component holds, as the engine serializes them: each is a state of its own name.
        [SerializeField] AnimationClip[] m_Animations = new AnimationClip[0];

        List<AnimationState> all
        {
            get
            {
                foreach (var c in m_Animations) if (c != null && !states.Any(s => s.clip == c)) states.Add(new AnimationState(c, c.name));
                return states;
            }
        }

        // The default clip; setting it adds a state for it if there is none.
        public AnimationClip clip
        {
            get => defaultClip;
            set { defaultClip = value; if (value != null && this[value.name] == null) states.Add(new AnimationState(value, value.name)); }
        }

        public AnimationState this[string name] => all.FirstOrDefault(s => s.name == name);

        public void AddClip(AnimationClip clip, string newName)
        {
            states.RemoveAll(s => s.name == newName);
            states.Add(new AnimationState(clip, newName));
            if (defaultClip == null) defaultClip = clip;
        }

        public bool isPlaying => all.Any(s => s.enabled);

        // Plays the default clip's state; false when there is no default clip.
        public bool Play()
        {
            AnimationState state = defaultClip == null ? null : all.FirstOrDefault(s => s.clip == defaultClip);
            return state != null && Play(state.name);
        }

        // Plays the named state from its current time and stops the others; false when there is no such state.
        public bool Play(string animation)
        {
            AnimationState target = this[animation];
            if (target == null)
            {
                Debug.LogWarning("The animation state " + animation + " could not be played because it couldn't be found!");
                return false;
            }
            foreach (var s in all) if (s != target && s.enabled) { s.enabled = false; s.time = 0f; }
            target.enabled = true;
            return true;
        }

        // Stops every state and rewinds it.
        public void Stop()
        {
            foreach (var s in all) { s.enabled = false; s.time = 0f; }
        }

        public IEnumerator GetEnumerator() => all.ToList().GetEnumerator();
    }
}
