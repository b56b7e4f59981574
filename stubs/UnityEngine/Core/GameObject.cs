// Stand-in for Unity's UnityEngine.GameObject (engine not available here): a named node holding components, with
// active state that raises Awake/OnEnable/OnDisable on its components and children as the engine does.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool isAsset;      // a prefab held by the stand-in: not in any scene, no callbacks until instantiated
        // Stands for scene or prefab content that is not written: asked for a component or a child that it lacks, it
        // answers with a blank one (EnginePlayer.Blank*), as the unwritten content would have held one.
        internal bool isPlaceholder;
        internal bool isArea;       // a blank area holding placeholders: it stands outside the order of written siblings
        internal int sceneHandle;   // meaningful on roots; children belong to their root's scene
        bool active = true;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name)
        {
            this.name = name;
            // Every object gets a RectTransform: scenes and prefabs are not written and almost all content is UI,
            // so UI code that looks up a RectTransform finds one (a RectTransform is a Transform).
            var t = new RectTransform();
            t.gameObject = this;
            components.Add(t);
            sceneHandle = SceneManagement.SceneManager.GetActiveScene().handle;
            EnginePlayer.Register(this);
        }

        public Transform transform => (Transform)components[0];

        // Unity's GameObject.gameObject: the object itself.
        public GameObject gameObject => this;

        public int layer { get; set; }

        public string tag { get; set; } = "Untagged";

        public bool activeSelf => active;

        public bool activeInHierarchy => active && (transform.parentTransform is null || transform.parent.gameObject.activeInHierarchy);

        // True when callbacks run for this object: alive, in a scene (not a prefab), active in the hierarchy.
        internal bool IsLiveActive => !destroyed && activeInHierarchy && !transform.root.gameObject.isAsset;

        internal int SceneHandle => transform.root.gameObject.sceneHandle;

        public void SetActive(bool value)
        {
            if (active == value) return;
            EnginePlayer.ChangeHierarchy(transform, () => active = value);
        }

        // Sets the flag without callbacks; used while an object is built (clones, placeholders, scene roots).
        internal void SetActiveSilently(bool value) => active = value;

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type)) return transform;
            foreach (Type required in RequiredComponents(type))
                if (GetComponentOf(required) == null) AddComponent(required);
            var c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            components.Add(c);
            if (c is MonoBehaviour mb)
            {
                EnginePlayer.Register(mb);
                if (IsLiveActive) EnginePlayer.Activate(mb);
            }
            return c;
        }

        // [RequireComponent(typeof(X))] on the type or its bases (matched by name; the attribute is a value stand-in).
        static IEnumerable<Type> RequiredComponents(Type type)
        {
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (CustomAttributeData a in t.GetCustomAttributesData())
                    if (a.AttributeType.Name == "RequireComponent")
                        foreach (CustomAttributeTypedArgument arg in a.ConstructorArguments)
                            if (arg.Value is Type r && typeof(Component).IsAssignableFrom(r) && !r.IsAbstract) yield return r;
        }

        internal Component GetComponentOf(Type type)
        {
            foreach (Component c in components)
                if (type.IsInstanceOfType(c)) return c;
            return null;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
                if (c is T t) return t;
            return isPlaceholder ? (T)(object)EnginePlayer.BlankComponent(this, typeof(T)) : default(T);
        }

        public T[] GetComponents<T>()
        {
            var found = new List<T>();
            foreach (Component c in components)
                if (c is T t) found.Add(t);
            return found.ToArray();
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            var all = new List<T>();
            Collect(this, includeInactive, all);
            if (all.Count > 0 || !isPlaceholder) return all.Count > 0 ? all[0] : default(T);
            // Unwritten content holds what is asked for below it: a blank child with the component; the one that a
            // placeholder above made for the same lookup, where there is one (written content holds one).
            for (Transform up = transform.parentTransform; !(up is null) && up.gameObject.isPlaceholder; up = up.parentTransform)
                foreach (Transform c in up.children)
                    if (c.gameObject.name == typeof(T).Name && c.gameObject.activeInHierarchy && c.gameObject.GetComponentOf(typeof(T)) is T made) return made;
            return (T)(object)EnginePlayer.BlankComponent(EnginePlayer.BlankChild(transform, typeof(T).Name).gameObject, typeof(T));
        }

        // Self first, then descendants depth first; inactive objects are skipped unless includeInactive. Unwritten
        // content that holds none holds one blank, or as many as the content says (named "Type[i]" then).
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var found = new List<T>();
            Collect(this, includeInactive, found);
            if (found.Count == 0 && isPlaceholder && (includeInactive || activeInHierarchy))
            {
                int count = EnginePlayer.Content.Count(this, typeof(T));
                for (int i = 0; i < count; i++)
                {
                    T blank = count == 1 ? GetComponentInChildren<T>(includeInactive)
                        : (T)(object)EnginePlayer.BlankComponent(EnginePlayer.BlankChild(transform, typeof(T).Name + "[" + i + "]").gameObject, typeof(T));
                    if (blank != null) found.Add(blank);
                }
            }
            return found.ToArray();
        }

        static void Collect<T>(GameObject go, bool includeInactive, List<T> found)
        {
            if (!includeInactive && !go.activeInHierarchy) return;
            foreach (Component c in go.components)
                if (c is T t) found.Add(t);
            foreach (Transform child in go.transform.children.ToArray())
                Collect(child.gameObject, includeInactive, found);
        }

        // Self, then ancestors; objects inactive in the hierarchy are skipped, as in Unity. Where none holds it, the
        // nearest placeholder (unwritten content) answers with a blank one.
        public T GetComponentInParent<T>()
        {
            GameObject placeholder = null;
            for (Transform t = transform; !(t is null); t = t.parentTransform)
            {
                if (!t.gameObject.activeInHierarchy) continue;
                foreach (Component c in t.gameObject.components)
                    if (c is T found) return found;
                if (placeholder is null && t.gameObject.isPlaceholder) placeholder = t.gameObject;
            }
            return placeholder is null ? default(T) : (T)(object)EnginePlayer.BlankComponent(placeholder, typeof(T));
        }

        // An active live object by name, or by path "a/b/c" from a root.
        public static GameObject Find(string name)
        {
            if (name.Contains("/"))
            {
                string[] parts = name.TrimStart('/').Split(new[] { '/' }, 2);
                foreach (GameObject root in EnginePlayer.LiveObjects())
                {
                    if (!(root.transform.parentTransform is null) || root.name != parts[0]) continue;
                    Transform t = parts.Length > 1 ? root.transform.Find(parts[1]) : root.transform;
                    if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
                }
                return null;
            }
            foreach (GameObject go in EnginePlayer.LiveObjects())
                if (go.name == name && go.activeInHierarchy) return go;
            // Scene content is not written: an object that the scene last loaded would hold stands as a blank in it.
            return SceneManagement.SceneManager.BlankObject(name);
        }
    }
}
