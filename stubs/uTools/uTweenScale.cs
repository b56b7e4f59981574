// Stand-in for the uTools tween library's uTools.uTweenScale (library not available here): tweens localScale (see
// uTweener.cs for timing).
using UnityEngine;

namespace uTools
{
    public class uTweenScale : uTweener
    {
        public Vector3 from = Vector3.one;
        public Vector3 to = Vector3.one;

        public Vector3 value
        {
            get { return transform.localScale; }
            set { transform.localScale = value; }
        }

        protected override void OnUpdate(float factor)
        {
            value = Vector3.Lerp(from, to, factor);
        }
    }
}
