// Stand-in for the uTools tween library's uTools.uTweenSizeDelta (library not available here): tweens a RectTransform's
// sizeDelta (see uTweener.cs for timing).
using UnityEngine;

namespace uTools
{
    public class uTweenSizeDelta : uTweener
    {
        public Vector2 from;
        public Vector2 to;

        public Vector2 value
        {
            get
            {
                var rect = transform as RectTransform;
                return rect != null ? rect.sizeDelta : Vector2.zero;
            }
            set
            {
                var rect = transform as RectTransform;
                if (rect != null) rect.sizeDelta = value;
            }
        }

        protected override void OnUpdate(float factor)
        {
            value = Vector2.Lerp(from, to, factor);
        }
    }
}
