// Stand-in for Unity's UnityEngine.SceneManagement (engine not available here): scenes are not written, so loading a
// scene by name creates one root object holding the component that the host's SceneTable names for it.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        internal readonly int handle;

        internal Scene(string name, int handle)
        {
            this.name = name;
            this.handle = handle;
        }

        public string name { get; }
    }

    public enum LoadSceneMode
    {
        Single = 0,
        Additive = 1
    }

    public static class SceneManager
    {
        internal const int DontDestroyHandle = -1;

        // Filled by the host: scene name -> type of the component on the scene's root object.
        public static readonly Dictionary<string, Type> SceneTable = new Dictionary<string, Type>();

        // Called by the stand-in once a scene's root object is made and its placeholders filled, before its Awake:
        // the host adds what the scene would hold besides (other objects, asset fields).
        public static Action<Scene, GameObject> SceneBuilt;

        static readonly List<Scene> scenes = new List<Scene>();
        static readonly Queue<(string name, LoadSceneMode mode, AsyncOperation op)> pending = new Queue<(string, LoadSceneMode, AsyncOperation)>();
        static Scene active;
        static int lastHandle;

        static SceneManager() => ResetScenes();

        public static int sceneCount => scenes.Count;

        public static Scene GetSceneAt(int index) => scenes[index];

        public static Scene GetActiveScene() => active;

        // Raised once a scene has loaded (its root's Awake done, its Start not yet run).
        public static event Events.UnityAction<Scene, LoadSceneMode> sceneLoaded;

        // Objects made from now on belong to the scene; answers false for a scene not loaded.
        public static bool SetActiveScene(Scene scene)
        {
            if (!scenes.Exists(s => s.handle == scene.handle)) return false;
            active = scene;
            return true;
        }

        // The load happens at the start of the next frame (EnginePlayer.Step), as in Unity.
        public static void LoadScene(string sceneName) => LoadScene(sceneName, LoadSceneMode.Single);

        public static void LoadScene(string sceneName, LoadSceneMode mode) => LoadSceneAsync(sceneName, mode);

        public static AsyncOperation LoadSceneAsync(string sceneName) => LoadSceneAsync(sceneName, LoadSceneMode.Single);

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            var op = new AsyncOperation();
            pending.Enqueue((sceneName, mode, op));
            return op;
        }

        // Destroys the scene's root objects now.
        public static bool UnloadScene(Scene scene)
        {
            int index = scenes.FindIndex(s => s.handle == scene.handle);
            if (index < 0 || scenes.Count == 1) return false;
            DestroyRoots(h => h == scene.handle);
            scenes.RemoveAt(index);
            if (active.handle == scene.handle) active = scenes[0];
            return true;
        }

        internal static void ProcessPendingLoads()
        {
            while (pending.Count > 0)
            {
                var (name, mode, op) = pending.Dequeue();
                if (mode == LoadSceneMode.Single)
                {
                    DestroyRoots(h => h != DontDestroyHandle);
                    scenes.Clear();
                }
                var scene = new Scene(name, ++lastHandle);
                scenes.Add(scene);
                Scene previous = active;
                active = scene;     // objects made while it is built belong to it
                Type rootType;
                if (!SceneTable.TryGetValue(name, out rootType))
                {
                    Debug.LogWarning("Scene '" + name + "' is not in the scene table; an empty scene is loaded.");
                    SceneBuilt?.Invoke(scene, null);
                }
                else
                {
                    EnginePlayer.CreateRoot(name, rootType, false, root => SceneBuilt?.Invoke(scene, root));
                }
                if (mode == LoadSceneMode.Additive) active = previous;
                op.SetDone();
                sceneLoaded?.Invoke(scene, mode);
            }
        }

        // A blank object named `name` under the root of the scene last loaded, when that root is blank content.
        internal static GameObject BlankObject(string name)
        {
            int handle = scenes[scenes.Count - 1].handle;
            foreach (GameObject root in EnginePlayer.LiveObjects())
                if (root.transform.parentTransform is null && root.sceneHandle == handle && root.isPlaceholder && root.activeInHierarchy)
                    return EnginePlayer.BlankChild(root.transform, name).gameObject;
            return null;
        }

        static void DestroyRoots(Func<int, bool> match)
        {
            foreach (GameObject go in new List<GameObject>(EnginePlayer.LiveObjects()))
                if (go.transform.parentTransform is null && !go.destroyed && match(go.sceneHandle)) EnginePlayer.DestroyNow(go);
        }

        internal static void ResetScenes()
        {
            pending.Clear();
            scenes.Clear();
            active = new Scene("Untitled", ++lastHandle);
            scenes.Add(active);
        }
    }
}
