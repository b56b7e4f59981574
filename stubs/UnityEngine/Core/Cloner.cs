// Stand-in for Unity's Instantiate copying (engine not available here): clones a GameObject tree and its components,
// copying their serialized fields and re-pointing references into the original tree at the clones.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class Cloner
    {
        static readonly object Keep = new object();   // "leave the clone's own value"
        const int MaxDepth = 7;                         // nesting of plain serializable classes, as the engine limits it

        internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
        {
            if (original is null || original.destroyed)
                throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source is null)
            {
                Object copy = original.ShallowCopy();
                copy.name = original.name + "(Clone)";
                return copy;
            }

            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            var pairs = new List<KeyValuePair<Component, Component>>();
            GameObject clone = Shell(source, null, map, pairs);
            clone.name = source.name + "(Clone)";
            foreach (var pair in pairs) CopyFields(pair.Key, pair.Value, map);
            // A copy of unwritten content is connected as the content is (the engine copies persistent listeners).
            foreach (var pair in pairs)
                if (pair.Key.gameObject.isPlaceholder) EnginePlayer.Content.Wire(pair.Value);
            if (position.HasValue) clone.transform.localPosition = position.Value;
            if (rotation.HasValue) clone.transform.localRotation = rotation.Value;
            // The clone root is built inactive; taking the original's active flag now runs Awake/OnEnable on it.
            if (source.activeSelf) clone.SetActive(true);
            return map[original];
        }

        static GameObject Shell(GameObject src, Transform parent, Dictionary<Object, Object> map, List<KeyValuePair<Component, Component>> pairs)
        {
            var go = new GameObject(src.name) { layer = src.layer, tag = src.tag, isPlaceholder = src.isPlaceholder, isArea = src.isArea };
            go.SetActiveSilently(parent is null ? false : src.activeSelf);
            map[src] = go;
            map[src.transform] = go.transform;
            go.transform.CopyFrom(src.transform);
            if (!(parent is null))
            {
                go.transform.parentTransform = parent;
                parent.children.Add(go.transform);
            }
            foreach (Component c in src.components)
            {
                if (c is Transform || c.destroyed) continue;
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.gameObject = go;
                if (c is Behaviour b) ((Behaviour)copy).isEnabled = b.isEnabled;
                go.components.Add(copy);
                if (copy is MonoBehaviour mb) EnginePlayer.Register(mb);
                map[c] = copy;
                pairs.Add(new KeyValuePair<Component, Component>(c, copy));
            }
            foreach (Transform child in src.transform.children) Shell(child.gameObject, go.transform, map, pairs);
            return go;
        }

        // Fields of the component's own classes (up to the engine's base classes).
        static void CopyFields(object from, object to, Dictionary<Object, Object> map, int depth = 0)
        {
            for (Type t = from.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!Copied(f)) continue;
                    object value = CopyValue(f.GetValue(from), map, depth);
                    if (!ReferenceEquals(value, Keep)) f.SetValue(to, value);
                }
            }
        }

        // Unity's rule for the game's classes: public or [SerializeField], not [NonSerialized], not readonly.
        // Stand-in classes keep their state in private fields, so all of theirs are copied.
        internal static bool Copied(FieldInfo f)
        {
            if (typeof(Delegate).IsAssignableFrom(f.FieldType) || f.IsDefined(typeof(NonSerializedAttribute), false)) return false;
            if (f.DeclaringType.Assembly == typeof(Object).Assembly) return true;
            return !f.IsInitOnly && (f.IsPublic || HasSerializeField(f));
        }

        internal static bool HasSerializeField(FieldInfo f)
        {
            foreach (CustomAttributeData a in f.GetCustomAttributesData())
                if (a.AttributeType.Name == "SerializeField") return true;
            return false;
        }

        static object CopyValue(object v, Dictionary<Object, Object> map, int depth)
        {
            switch (v)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out Object mapped) ? mapped : o;
                case string _: return v;
                case ValueType _: return v;
                case Delegate _: return Keep;
                case Array a:
                {
                    Type et = a.GetType().GetElementType();
                    if (typeof(Delegate).IsAssignableFrom(et) || a.Rank != 1) return Keep;
                    Array copy = Array.CreateInstance(et, a.Length);
                    for (int i = 0; i < a.Length; i++)
                    {
                        object e = CopyValue(a.GetValue(i), map, depth);
                        copy.SetValue(ReferenceEquals(e, Keep) ? null : e, i);
                    }
                    return copy;
                }
            }
            Type type = v.GetType();
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                if (typeof(Delegate).IsAssignableFrom(type.GetGenericArguments()[0])) return Keep;
                var copy = (IList)Activator.CreateInstance(type);
                foreach (object e in (IList)v)
                {
                    object c = CopyValue(e, map, depth);
                    copy.Add(ReferenceEquals(c, Keep) ? null : c);
                }
                return copy;
            }
            // Plain [Serializable] classes of the game or the stand-ins are copied deeply; other objects (dictionaries,
            // runtime helpers) are not serialized, so the clone keeps what its own constructor made.
            if (type.IsDefined(typeof(SerializableAttribute), false) && type.Assembly != typeof(object).Assembly && depth < MaxDepth)
            {
                object copy;
                try { copy = Activator.CreateInstance(type, true); }
                catch (MissingMethodException) { copy = RuntimeHelpers.GetUninitializedObject(type); }
                CopyFields(v, copy, map, depth + 1);
                return copy;
            }
            return Keep;
        }
    }
}
