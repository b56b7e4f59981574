// Stand-in for the uTools tween library's uTools.uTweenPosition (library not available here): tweens a RectTransform's
// anchoredPosition3D, or another Transform's localPosition (see uTweener.cs for timing).
using UnityEngine;

namespace uTools
{
    public class uTweenPosition : uTweener
    {
        public Vector3 from;
        public Vector3 to;

        public Vector3 value
        {
            get
            {
                var rect = transform as RectTransform;
                return rect != null ? rect.anchoredPosition3D : transform.localPosition;
            }
            set
            {
                var rect = transform as RectTransform;
                if (rect != null) rect.anchoredPosition3D = value;
                else transform.localPosition = value;
            }
        }

        protected override void OnUpdate(float factor)
        {
            value = Vector3.Lerp(from, to, factor);
        }
    }
}
