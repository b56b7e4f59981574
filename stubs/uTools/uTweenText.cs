// Stand-in for the uTools tween library's uTools.uTweenText (library not available here): counts the number shown by
// the object's Text from `from` to `to`; whole numbers when both ends are whole (see uTweener.cs for timing).
using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

namespace uTools
{
    public class uTweenText : uTweener
    {
        public float from;
        public float to;

        [NonSerialized] private float current;

        public float value
        {
            get { return current; }
            set
            {
                current = value;
                var text = GetComponent<Text>();
                if (text == null) return;
                bool whole = from == Mathf.Round(from) && to == Mathf.Round(to);
                text.text = whole ? Mathf.RoundToInt(value).ToString(CultureInfo.InvariantCulture) : value.ToString("0.##", CultureInfo.InvariantCulture);
            }
        }

        protected override void OnUpdate(float factor)
        {
            value = Mathf.Lerp(from, to, factor);
        }
    }
}
