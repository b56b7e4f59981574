// Stand-in for Unity's UnityEngine.EventSystems.EventSystem (engine not available here): holds the current event system.
namespace UnityEngine.EventSystems
{
    public class EventSystem : UIBehaviour
    {
        public static EventSystem current { get; set; }

        protected override void OnEnable()
        {
            base.OnEnable();
            current = this;
        }
    }
}
