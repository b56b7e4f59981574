// Stand-in for Unity's UnityEngine.Resources (engine not available here): loads from a folder on disk that the host
// sets (Resources.SetRoot). TextAsset from any non-image file, Texture2D/Sprite from .png/.jpg. There are no prefab
// files: a GameObject (or component) that is asked for gets a blank placeholder prefab named after the path's last
// part. Other missing assets give null, as Unity does.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public class ResourceRequest : AsyncOperation
    {
        public Object asset { get; internal set; }
    }

    public static class Resources
    {
        static string root = Path.Combine(AppContext.BaseDirectory, "Resources");
        static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

        // Host: the folder that stands for the project's Resources folders.
        public static void SetRoot(string path)
        {
            root = Path.GetFullPath(path);
            lock (loaded) loaded.Clear();
        }

        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));

        // The same asset object for the same path and type while it is alive, as Unity's.
        static Object Load(string path, Type type)
        {
            string key = type.FullName + "|" + path;
            lock (loaded)
            {
                if (loaded.TryGetValue(key, out Object cached) && cached != null) return cached;
                Object asset = FindFiles(path).Select(f => AssetFiles.FromFile(f, type)).FirstOrDefault(a => a != null)
                    ?? AssetFiles.Placeholder(Path.GetFileName(path.TrimEnd('/')), type);
                if (asset != null) loaded[key] = asset;
                return asset;
            }
        }

        // Every asset of type T in the folder at path (and its subfolders), or the file at path.
        public static T[] LoadAll<T>(string path) where T : Object
        {
            string dir = Path.Combine(root, path);
            IEnumerable<string> files = Directory.Exists(dir)
                ? Directory.GetFiles(dir, "*", SearchOption.AllDirectories).OrderBy(f => f, StringComparer.Ordinal)
                : FindFiles(path);
            var found = new List<T>();
            foreach (string f in files)
                if (Load(RelativeAssetPath(f), typeof(T)) is T t && !found.Contains(t)) found.Add(t);
            return found.ToArray();
        }

        // Loads at once; the request is done when it is returned (a yield on it resumes in the next frame).
        public static ResourceRequest LoadAsync<T>(string path) where T : Object
        {
            var request = new ResourceRequest { asset = Load(path, typeof(T)) };
            request.SetDone();
            return request;
        }

        // Drops the stand-in's hold on loaded assets; they live on while the game holds them.
        public static AsyncOperation UnloadUnusedAssets()
        {
            lock (loaded) loaded.Clear();
            GC.Collect();
            var op = new AsyncOperation();
            op.SetDone();
            return op;
        }

        static string RelativeAssetPath(string file)
        {
            string rel = Path.GetRelativePath(root, file).Replace('\\', '/');
            return rel.Substring(0, rel.Length - Path.GetExtension(rel).Length);
        }

        // Files whose name without extension (or whole name) matches path's last part, in path's folder.
        static IEnumerable<string> FindFiles(string path)
        {
            string dir = Path.Combine(root, Path.GetDirectoryName(path) ?? "");
            string name = Path.GetFileName(path);
            if (!Directory.Exists(dir) || name.Length == 0) return Enumerable.Empty<string>();
            return Directory.GetFiles(dir)
                .Where(f => Path.GetFileNameWithoutExtension(f) == name || Path.GetFileName(f) == name)
                .OrderBy(f => f, StringComparer.Ordinal);
        }
    }

    // Turns a file into the asset type asked for, shared by Resources and AssetBundle.
    internal static class AssetFiles
    {
        public static Object FromFile(string file, Type type) =>
            FromBytes(Path.GetFileNameWithoutExtension(file), Path.GetExtension(file), () => File.ReadAllBytes(file), type);

        // null when a file of this kind can't be that type.
        public static Object FromBytes(string name, string extension, Func<byte[]> read, Type type)
        {
            bool image = PngCodec.IsImageExtension(extension);
            if (image && type.IsAssignableFrom(typeof(Texture2D)))
            {
                var tex = new Texture2D(2, 2) { name = name };
                return tex.LoadImage(read()) ? tex : null;
            }
            if (image && type == typeof(Sprite))
            {
                var tex = new Texture2D(2, 2) { name = name };
                return tex.LoadImage(read()) ? Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f)) : null;
            }
            if (!image && type.IsAssignableFrom(typeof(TextAsset)))
                return new TextAsset(read()) { name = name };
            return null;
        }

        // A blank prefab (EnginePlayer.CreateRoot) for a GameObject or component type, its serialized references
        // filled with placeholders: not in any scene, no callbacks until instantiated.
        public static Object Placeholder(string name, Type type)
        {
            if (type != typeof(GameObject) && !typeof(Component).IsAssignableFrom(type)) return null;
            // An abstract component's prefab holds the class that the content names for it (none: no prefab).
            GameObject go = EnginePlayer.CreateRoot(name, type, asPrefab: true);
            return go == null ? null : type == typeof(GameObject) ? go : go.GetComponentOf(type);
        }
    }
}
