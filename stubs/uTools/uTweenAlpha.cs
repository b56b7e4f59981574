// Stand-in for the uTools tween library's uTools.uTweenAlpha (library not available here): tweens the alpha of the
// object's CanvasGroup, else of its Graphics, else of its CanvasRenderer (see uTweener.cs for timing).
using System;
using UnityEngine;
using UnityEngine.UI;

namespace uTools
{
    public class uTweenAlpha : uTweener
    {
        public float from = 1f;
        public float to = 1f;

        [NonSerialized] private float current = 1f;

        public float alpha
        {
            get { return current; }
            set
            {
                current = value;
                var group = GetComponent<CanvasGroup>();
                if (group != null)
                {
                    group.alpha = value;
                    return;
                }
                Graphic[] graphics = GetComponents<Graphic>();
                if (graphics.Length > 0)
                {
                    foreach (Graphic graphic in graphics)
                    {
                        Color color = graphic.color;
                        color.a = value;
                        graphic.color = color;
                    }
                    return;
                }
                var canvasRenderer = GetComponent<CanvasRenderer>();
                if (canvasRenderer != null) canvasRenderer.SetAlpha(value);
            }
        }

        protected override void OnUpdate(float factor)
        {
            alpha = Mathf.Lerp(from, to, factor);
        }

        // Plays toward the higher of from/to; the callback runs once when it gets there.
        public void FadeIn(Action callback = null)
        {
            AddOneShot(callback);
            Play(to >= from ? PlayDirection.Forward : PlayDirection.Reverse);
        }

        // Plays toward the lower of from/to; the callback runs once when it gets there.
        public void FadeOut(Action callback = null)
        {
            AddOneShot(callback);
            Play(to >= from ? PlayDirection.Reverse : PlayDirection.Forward);
        }
    }
}
