// Stand-in for Unity's UnityEngine.UI.Slider and Scrollbar (engine not available here): a clamped value with its event.
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Slider : Selectable
    {
        public class SliderEvent : UnityEvent<float> { }

        private float m_Value;

        public float minValue { get; set; } = 0f;
        public float maxValue { get; set; } = 1f;
        public SliderEvent onValueChanged { get; set; } = new SliderEvent();

        public float value
        {
            get { return m_Value; }
            set
            {
                var v = Mathf.Clamp(value, minValue, maxValue);
                if (m_Value == v) return;
                m_Value = v;
                onValueChanged.Invoke(v);
            }
        }
    }

    public class Scrollbar : Selectable
    {
        public class ScrollEvent : UnityEvent<float> { }

        private float m_Value;
        // Serialized, as the engine's is: unwritten content gives it a blank part.
        [SerializeField] private RectTransform m_HandleRect;

        public RectTransform handleRect { get { return m_HandleRect; } set { m_HandleRect = value; } }
        public ScrollEvent onValueChanged { get; set; } = new ScrollEvent();

        public float value
        {
            get { return m_Value; }
            set
            {
                var v = Mathf.Clamp01(value);
                if (m_Value == v) return;
                m_Value = v;
                onValueChanged.Invoke(v);
            }
        }
    }
}
