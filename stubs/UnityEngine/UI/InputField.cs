// Stand-in for Unity's UnityEngine.UI.InputField (engine not available here): the typed text with its limit and
// events; leaving the field ends the edit.
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class InputField : Selectable
    {
        public enum LineType { SingleLine, MultiLineSubmit, MultiLineNewline }
        public class SubmitEvent : UnityEvent<string> { }
        public class OnChangeEvent : UnityEvent<string> { }

        private string m_Text = "";
        private int m_CharacterLimit;

        public Text textComponent { get; set; }
        public LineType lineType { get; set; }
        public SubmitEvent onEndEdit { get; set; } = new SubmitEvent();
        public OnChangeEvent onValueChanged { get; set; } = new OnChangeEvent();

        // The engine's older name of onValueChanged.
        public OnChangeEvent onValueChange
        {
            get { return onValueChanged; }
            set { onValueChanged = value; }
        }

        public int characterLimit
        {
            get { return m_CharacterLimit; }
            set { m_CharacterLimit = Mathf.Max(0, value); UpdateLabel(); }
        }

        public string text
        {
            get { return m_Text; }
            set
            {
                var v = value ?? "";
                if (lineType == LineType.SingleLine) v = v.Replace("\n", "").Replace("\r", "");
                if (m_CharacterLimit > 0 && v.Length > m_CharacterLimit) v = v.Substring(0, m_CharacterLimit);
                if (m_Text == v) return;
                m_Text = v;
                onValueChanged.Invoke(m_Text);
                UpdateLabel();
            }
        }

        protected void UpdateLabel()
        {
            if (textComponent != null) textComponent.text = m_Text;
        }

        public override void OnDeselect(BaseEventData eventData)
        {
            // This fires on every deselect; Unity sends onEndEdit only when the field was actually
            // being edited.
            onEndEdit.Invoke(m_Text);
            base.OnDeselect(eventData);
        }
    }
}
