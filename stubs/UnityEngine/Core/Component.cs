// Stand-in for Unity's UnityEngine.Component, Behaviour and MonoBehaviour (engine not available here): components
// attached to a GameObject; MonoBehaviour lifecycle methods are found by name and run by EnginePlayer.
using System.Collections;

namespace UnityEngine
{
    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform => gameObject.transform;

        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T[] GetComponents<T>() => gameObject.GetComponents<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => gameObject.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => gameObject.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => gameObject.GetComponentInParent<T>();
    }

    public class Behaviour : Component
    {
        internal bool isEnabled = true;

        public bool enabled
        {
            get { return isEnabled; }
            set
            {
                if (isEnabled == value) return;
                isEnabled = value;
                if (this is MonoBehaviour mb && gameObject.IsLiveActive)
                {
                    if (value) EnginePlayer.Enable(mb); else EnginePlayer.Disable(mb);
                }
            }
        }

        public bool isActiveAndEnabled => isEnabled && gameObject != null && gameObject.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, onEnableCalled, started;

        // Runs the routine now up to its first yield; refused on an object that is not active, as in Unity.
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null)
            {
                Debug.LogError("StartCoroutine: routine is null");
                return null;
            }
            if (destroyed || !gameObject.IsLiveActive)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            return EnginePlayer.StartCoroutine(this, routine);
        }

        public void StopCoroutine(IEnumerator routine) => EnginePlayer.StopCoroutines(this, co => co.routine == routine);

        public void StopCoroutine(Coroutine routine) => EnginePlayer.StopCoroutines(this, co => co == routine);

        public void StopAllCoroutines() => EnginePlayer.StopCoroutines(this, co => true);
    }
}
