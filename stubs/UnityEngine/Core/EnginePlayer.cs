// Stand-in for Unity's player loop (engine not available here): the host's entry. Step() runs one frame on the
// stand-in's own clock: scene loads, Start, Update, coroutines, LateUpdate, end-of-frame coroutines, destroys.
// Lifecycle methods (Awake, Start, Update, ...) are found by name, private or public, as the engine does.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static partial class EnginePlayer
    {
        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<Object> pendingDestroy = new List<Object>();
        internal static int CoroutinePhase;
        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();

        // Seconds of game time a frame lasts (before Time.timeScale).
        public static float FrameStep { get; set; } = 1f / 30f;

        public static void Step(int frames)
        {
            for (int i = 0; i < frames; i++) Step();
        }

        /// <summary>
        /// FixedUpdate and OnGUI are never sent, and no physics, animation or rendering step runs
        /// in this stub, unlike Unity's player loop, which has those steps.
        /// </summary>
        public static void Step()
        {
            SceneManagement.SceneManager.ProcessPendingLoads();
            foreach (MonoBehaviour mb in behaviours.ToArray())
            {
                if (mb.started || !Runnable(mb)) continue;
                mb.started = true;
                if (Send(mb, "Start") is IEnumerator routine && Runnable(mb)) StartCoroutine(mb, routine);
            }
            foreach (MonoBehaviour mb in behaviours.ToArray())
                if (mb.started && Runnable(mb)) Send(mb, "Update");
            RunCoroutines(false);
            foreach (MonoBehaviour mb in behaviours.ToArray())
                if (mb.started && Runnable(mb)) Send(mb, "LateUpdate");
            RunCoroutines(true);
            FlushDestroys();
            Time.Advance();
        }

        // Destroys every object (with OnDisable/OnDestroy), stops all coroutines and clears the clock and scenes.
        // SceneManager.SceneTable and SceneBuilt are kept.
        public static void Reset()
        {
            for (int pass = 0; pass < 10 && objects.Exists(g => !g.destroyed); pass++)
            {
                pendingDestroy.Clear();
                foreach (GameObject go in objects.ToArray())
                    if (!go.destroyed && go.transform.parentTransform is null) DestroyNow(go);
                objects.RemoveAll(g => g.destroyed);
            }
            objects.Clear();
            behaviours.Clear();
            coroutines.Clear();
            pendingDestroy.Clear();
            Time.Clear();
            SceneManagement.SceneManager.ResetScenes();
        }

        // Sends OnApplicationPause(paused) to every active behaviour, as the engine does when the app is paused.
        public static void SetApplicationPause(bool paused)
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
                if (!mb.destroyed && mb.gameObject.IsLiveActive) Send(mb, "OnApplicationPause", paused);
        }

        static bool Runnable(MonoBehaviour mb) => !mb.destroyed && mb.isEnabled && mb.awoken && mb.gameObject.IsLiveActive;

        internal static void Register(GameObject go) => objects.Add(go);

        internal static void Register(MonoBehaviour mb) => behaviours.Add(mb);

        internal static IEnumerable<GameObject> LiveObjects()
        {
            foreach (GameObject go in objects.ToArray())
                if (!go.destroyed && !go.transform.root.gameObject.isAsset) yield return go;
        }

        internal static IEnumerable<Component> ActiveComponents()
        {
            foreach (GameObject go in LiveObjects())
            {
                if (!go.activeInHierarchy) continue;
                foreach (Component c in go.components.ToArray())
                    if (!c.destroyed) yield return c;
            }
        }

        internal static void Log(Exception e) => Debug.LogException(e);

        // Calls a lifecycle method by name if the behaviour's class has one; an exception is logged, not thrown.
        internal static object Send(MonoBehaviour mb, string method, params object[] args)
        {
            MethodInfo m = FindMethod(mb.GetType(), method, args.Length);
            if (m == null) return null;
            try { return m.Invoke(mb, args.Length == 0 ? null : args); }
            catch (TargetInvocationException e) { Log(e.InnerException ?? e); }
            return null;
        }

        static MethodInfo FindMethod(Type type, string name, int argCount)
        {
            if (methods.TryGetValue((type, name, argCount), out MethodInfo found)) return found;
            for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length == argCount) { found = m; break; }
                }
            }
            methods[(type, name, argCount)] = found;
            return found;
        }

        // ---- activation: Awake / OnEnable / OnDisable ----

        // Runs a change to the tree (active flag, parent) and raises callbacks on every object in the subtree whose
        // live-active state changed: Awake (first time) and OnEnable when it becomes active, OnDisable when it stops
        // (and its coroutines end, as in Unity).
        internal static void ChangeHierarchy(Transform t, Action change)
        {
            var subtree = new List<GameObject>();
            Collect(t, subtree);
            var before = subtree.ConvertAll(g => g.IsLiveActive);
            change();
            for (int i = 0; i < subtree.Count; i++)
            {
                GameObject g = subtree[i];
                bool now = g.IsLiveActive;
                if (now == before[i]) continue;
                foreach (Component c in g.components.ToArray())
                {
                    if (!(c is MonoBehaviour mb) || mb.destroyed || g.IsLiveActive != now) continue;
                    if (now) Activate(mb);
                    else
                    {
                        Disable(mb);
                        StopCoroutines(mb, co => true);
                    }
                }
            }
        }

        static void Collect(Transform t, List<GameObject> into)
        {
            into.Add(t.gameObject);
            foreach (Transform c in t.children.ToArray()) Collect(c, into);
        }

        internal static void Activate(MonoBehaviour mb)
        {
            if (!mb.awoken)
            {
                mb.awoken = true;
                Send(mb, "Awake");
            }
            if (mb.isEnabled && !mb.destroyed && mb.gameObject.IsLiveActive) Enable(mb);
        }

        internal static void Enable(MonoBehaviour mb)
        {
            if (mb.onEnableCalled) return;
            mb.onEnableCalled = true;
            Send(mb, "OnEnable");
        }

        internal static void Disable(MonoBehaviour mb)
        {
            if (!mb.onEnableCalled) return;
            mb.onEnableCalled = false;
            Send(mb, "OnDisable");
        }

        // ---- coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var co = new Coroutine(owner, routine);
            coroutines.Add(co);
            co.Advance();
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> match)
        {
            foreach (Coroutine co in coroutines)
                if (ReferenceEquals(co.owner, owner) && !co.done && match(co)) co.done = true;
        }

        internal static void ResumeWaiters(Coroutine finished)
        {
            foreach (Coroutine co in coroutines.ToArray())
                if (!co.done && ReferenceEquals(co.waitCoroutine, finished) && !co.owner.destroyed && co.owner.gameObject.IsLiveActive) co.Advance();
        }

        static void RunCoroutines(bool endOfFrame)
        {
            CoroutinePhase++;
            foreach (Coroutine co in coroutines.ToArray())
                if (co.advancedInPhase != CoroutinePhase && co.Ready(endOfFrame) && !co.owner.destroyed && co.owner.gameObject.IsLiveActive) co.Advance();
            coroutines.RemoveAll(co => co.done);
        }

        // ---- destroy ----

        internal static void DestroyLater(Object obj)
        {
            if (obj is null || obj.destroyed) return;
            if (obj is Transform)
            {
                Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
                return;
            }
            if (!pendingDestroy.Contains(obj)) pendingDestroy.Add(obj);
        }

        static void FlushDestroys()
        {
            while (pendingDestroy.Count > 0)
            {
                Object[] batch = pendingDestroy.ToArray();
                pendingDestroy.Clear();
                foreach (Object obj in batch) DestroyNow(obj);
            }
            objects.RemoveAll(g => g.destroyed);
            behaviours.RemoveAll(mb => mb.destroyed);
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj is null || obj.destroyed) return;
            switch (obj)
            {
                case Transform _:
                    Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
                    return;
                case GameObject go:
                    var subtree = new List<GameObject>();
                    Collect(go.transform, subtree);
                    foreach (GameObject g in subtree)
                        foreach (Component c in g.components.ToArray())
                            if (c is MonoBehaviour mb) Disable(mb);
                    foreach (GameObject g in subtree)
                    {
                        foreach (Component c in g.components.ToArray()) DestroyComponent(c);
                        g.destroyed = true;
                    }
                    go.transform.parentTransform?.children.Remove(go.transform);
                    return;
                case Component comp:
                    DestroyComponent(comp);
                    comp.gameObject.components.Remove(comp);
                    return;
                default:
                    obj.destroyed = true;
                    return;
            }
        }

        static void DestroyComponent(Component c)
        {
            if (c.destroyed) return;
            if (c is MonoBehaviour mb)
            {
                Disable(mb);
                StopCoroutines(mb, co => true);
                if (mb.awoken) Send(mb, "OnDestroy");
            }
            c.destroyed = true;
        }
    }
}
