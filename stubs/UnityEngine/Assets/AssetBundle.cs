// Stand-in for Unity's UnityEngine.AssetBundle (engine not available here): a bundle is a folder of files or a zip
// archive; its assets are made from the files as Resources makes them (TextAsset, Texture2D, Sprite).
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;

namespace UnityEngine
{
    public class AssetBundleCreateRequest : AsyncOperation
    {
        public AssetBundle assetBundle { get; internal set; }
    }

    public class AssetBundle : Object
    {
        // Entry name (with extension) -> bytes.
        readonly Dictionary<string, byte[]> entries;
        readonly List<Object> loadedAssets = new List<Object>();

        AssetBundle(string name, Dictionary<string, byte[]> entries) { this.name = name; this.entries = entries; }

        // null (with an error logged) when there is neither a folder nor a zip archive at path.
        public static AssetBundle LoadFromFile(string path)
        {
            var entries = new Dictionary<string, byte[]>();
            try
            {
                if (Directory.Exists(path))
                {
                    foreach (string f in Directory.GetFiles(path, "*", SearchOption.AllDirectories).OrderBy(f => f, StringComparer.Ordinal))
                        entries[Path.GetRelativePath(path, f).Replace('\\', '/')] = File.ReadAllBytes(f);
                }
                else
                {
                    using ZipArchive zip = ZipFile.OpenRead(path);
                    foreach (ZipArchiveEntry e in zip.Entries.Where(e => e.Name.Length > 0).OrderBy(e => e.FullName, StringComparer.Ordinal))
                    {
                        using var s = e.Open();
                        using var ms = new MemoryStream();
                        s.CopyTo(ms);
                        entries[e.FullName] = ms.ToArray();
                    }
                }
            }
            catch (Exception e) when (e is IOException || e is InvalidDataException || e is UnauthorizedAccessException)
            {
                Debug.LogError("Unable to open archive file: " + path);
                return null;
            }
            return new AssetBundle(Path.GetFileNameWithoutExtension(path), entries);
        }

        // Loads at once; the request is done when it is returned.
        public static AssetBundleCreateRequest LoadFromFileAsync(string path)
        {
            var request = new AssetBundleCreateRequest { assetBundle = LoadFromFile(path) };
            request.SetDone();
            return request;
        }

        public T[] LoadAllAssets<T>() where T : Object
        {
            var found = new List<T>();
            foreach (var kv in entries)
            {
                Object asset = AssetFiles.FromBytes(Path.GetFileNameWithoutExtension(kv.Key), Path.GetExtension(kv.Key), () => kv.Value, typeof(T));
                if (asset is T t) { found.Add(t); loadedAssets.Add(asset); }
            }
            return found.ToArray();
        }

        // Frees the bundle; with true the assets loaded from it are destroyed too.
        public void Unload(bool unloadAllLoadedObjects)
        {
            if (unloadAllLoadedObjects) foreach (Object o in loadedAssets) o.destroyed = true;
            loadedAssets.Clear();
            entries.Clear();
            destroyed = true;
        }
    }
}
