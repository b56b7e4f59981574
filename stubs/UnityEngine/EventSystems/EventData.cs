// Stand-in for Unity's UnityEngine.EventSystems.BaseEventData / PointerEventData (engine not available here): plain data.
namespace UnityEngine.EventSystems
{
    /// <summary>
    /// Lacks the used flag and Use() of Unity's class.
    /// </summary>
    public class BaseEventData
    {
        protected readonly EventSystem m_EventSystem;

        public BaseEventData(EventSystem eventSystem) { m_EventSystem = eventSystem; }
    }

    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }

        public Vector2 position { get; set; }
        public Vector2 delta { get; set; }
        public Vector2 pressPosition { get; set; }
    }
}
