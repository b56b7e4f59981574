// Stand-in for Unity's UnityEngine.EventSystems.UIBehaviour (engine not available here): base of the UI components.
namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
        // Player-loop hooks that UI components and the game's subclasses override; the base has nothing to do.
        protected virtual void OnEnable() { }
        protected virtual void Start() { }

        public virtual bool IsActive() { return isActiveAndEnabled; }
    }
}
