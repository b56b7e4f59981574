// Stand-in for the uTools tween library's uTools.uTweener (library not available here): a linear tween between `from`
// and `to`. Timing: while enabled, each Update moves the tween's factor by Time.deltaTime / duration toward its end
// (after `delay` seconds from its start); on reaching the end it sets the end value, disables itself and raises
// onFinished. As in uTools, enabling a tween continues from where it stands; Replay starts it again from its start.
using System;
using UnityEngine;
using UnityEngine.Events;

namespace uTools
{
    public enum PlayDirection
    {
        Reverse = -1,
        Forward = 1,
    }

    public abstract class uTweener : MonoBehaviour
    {
        public float delay;
        public float duration = 1f;
        public UnityEvent onFinished = new UnityEvent();

        [NonSerialized] private float factor;
        [NonSerialized] private bool forward = true;
        [NonSerialized] private bool started;
        [NonSerialized] private float waited;

        // Applies the value at this point (0 = from, 1 = to) to the target.
        protected abstract void OnUpdate(float factor);

        protected virtual void Update()
        {
            if (!started)
            {
                started = true;
                waited = 0f;
            }
            if (waited < delay)
            {
                waited += Time.deltaTime;
                if (waited < delay) return;
            }
            if (duration <= 0f) factor = forward ? 1f : 0f;
            else factor += (forward ? 1f : -1f) * Time.deltaTime / duration;
            if (forward ? factor >= 1f : factor <= 0f)
            {
                factor = forward ? 1f : 0f;
                OnUpdate(factor);
                enabled = false;
                onFinished.Invoke();
                return;
            }
            OnUpdate(factor);
        }

        public void Play(PlayDirection direction)
        {
            forward = direction == PlayDirection.Forward;
            enabled = true;
        }

        public void Replay(PlayDirection direction)
        {
            forward = direction == PlayDirection.Forward;
            ResetToBeginning();
            enabled = true;
        }

        private void ResetToBeginning()
        {
            started = false;
            factor = forward ? 0f : 1f;
            OnUpdate(factor);
        }

        // Sets the start value of the current direction.
        public void ResetValue()
        {
            factor = forward ? 0f : 1f;
            OnUpdate(factor);
        }

        // Sets the end value of the current direction.
        public void SetCurrentValueToEnd()
        {
            factor = forward ? 1f : 0f;
            OnUpdate(factor);
        }

        // Runs the callback once, the next time the tween finishes.
        protected void AddOneShot(Action callback)
        {
            if (callback == null) return;
            UnityAction once = null;
            once = () =>
            {
                onFinished.RemoveListener(once);
                callback();
            };
            onFinished.AddListener(once);
        }
    }
}
