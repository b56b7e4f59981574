// Stand-in for Unity's UnityEngine.UI.Dropdown (engine not available here): the option list and the chosen index with
// its event; a tap opens a copy of the template as the list.
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Dropdown : Selectable, IPointerClickHandler
    {
        public class OptionData
        {
            public string text { get; set; }

            public OptionData() { }
            public OptionData(string text) { this.text = text; }
        }

        public class DropdownEvent : UnityEvent<int> { }

        private List<OptionData> m_Options = new List<OptionData>();
        private int m_Value;
        private GameObject m_Dropdown;

        public List<OptionData> options
        {
            get { return m_Options; }
            set { m_Options = value; }
        }

        public RectTransform template { get; set; }
        public DropdownEvent onValueChanged { get; set; } = new DropdownEvent();

        public int value
        {
            get { return m_Value; }
            set
            {
                // Unlike Unity, there is no caption here to refresh: a change only clamps the
                // index and raises the event, and an empty option list ignores every assignment.
                if (value == m_Value || m_Options.Count == 0) return;
                m_Value = Mathf.Clamp(value, 0, m_Options.Count - 1);
                onValueChanged.Invoke(m_Value);
            }
        }

        public void Show()
        {
            if (!IsActive() || !IsInteractable() || m_Dropdown != null || template == null) return;
            // Only a bare copy of the template is made; Unity also fills the list with one item
            // per option and puts a blocker behind it.
            m_Dropdown = CreateDropdownList(template.gameObject);
            m_Dropdown.transform.SetParent(transform, false);
            if (m_Dropdown.GetComponent<Canvas>() == null) m_Dropdown.AddComponent<Canvas>();
            m_Dropdown.SetActive(true);
        }

        public void Hide()
        {
            if (m_Dropdown == null) return;
            // The list goes at once; Unity fades it out and destroys it after a short delay.
            Destroy(m_Dropdown);
            m_Dropdown = null;
        }

        protected virtual GameObject CreateDropdownList(GameObject template)
        {
            return Instantiate(template) as GameObject;
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            Show();
        }
    }
}
