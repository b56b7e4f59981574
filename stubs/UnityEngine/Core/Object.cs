// Stand-in for Unity's UnityEngine.Object (engine not available here): name, Unity's null rule for destroyed objects,
// Instantiate / Destroy / Find* / DontDestroyOnLoad over the stand-in's own object registry (see EnginePlayer).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        static int nextId;
        internal readonly int instanceId = ++nextId;
        internal bool destroyed;
        string objectName = string.Empty;

        // A component's name is its GameObject's name, as in Unity.
        public string name
        {
            get { return this is Component c && c.gameObject is GameObject g ? g.name : objectName; }
            set { if (this is Component c && c.gameObject is GameObject g) g.name = value; else objectName = value ?? string.Empty; }
        }

        public override string ToString() => name + " (" + GetType().FullName + ")";

        static bool IsNull(Object o) => ReferenceEquals(o, null) || o.destroyed;

        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);

        public static implicit operator bool(Object o) => !IsNull(o);

        internal Object ShallowCopy() => (Object)MemberwiseClone();

        public static Object Instantiate(Object original) => Cloner.Clone(original, null, null);

        public static T Instantiate<T>(T original) where T : Object => (T)Cloner.Clone(original, null, null);

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
            => Cloner.Clone(original, position, rotation);

        // Removal happens at the end of the current frame (EnginePlayer.Step), as in Unity.
        public static void Destroy(Object obj) => EnginePlayer.DestroyLater(obj);

        public static void DestroyImmediate(Object obj) => EnginePlayer.DestroyNow(obj);

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go is null) return;
            if (!(go.transform.parentTransform is null))
            {
                Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects.");
                return;
            }
            go.sceneHandle = SceneManagement.SceneManager.DontDestroyHandle;
        }

        // Components of live objects that are active in the hierarchy, in creation order.
        public static Object FindObjectOfType(Type type)
        {
            foreach (Component c in EnginePlayer.ActiveComponents())
                if (type.IsInstanceOfType(c)) return c;
            return null;
        }

        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            var found = new List<T>();
            foreach (Component c in EnginePlayer.ActiveComponents())
                if (c is T t) found.Add(t);
            return found.ToArray();
        }
    }
}
