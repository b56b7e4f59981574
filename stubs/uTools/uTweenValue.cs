// Stand-in for the uTools tween library's uTools.uTweenValue (library not available here): tweens a plain number that
// callers read from `value` (see uTweener.cs for timing).
using System;
using UnityEngine;

namespace uTools
{
    public class uTweenValue : uTweener
    {
        public float from;
        public float to = 1f;

        [NonSerialized] private float current;

        public float value
        {
            get { return current; }
            set { current = value; }
        }

        protected override void OnUpdate(float factor)
        {
            value = Mathf.Lerp(from, to, factor);
        }

        // Plays from `fromValue` to `toValue` from the start; the callback runs once when it ends.
        public void SetValueAndPlay(float fromValue, float toValue, Action callback)
        {
            from = fromValue;
            to = toValue;
            AddOneShot(callback);
            Replay(PlayDirection.Forward);
        }
    }
}
