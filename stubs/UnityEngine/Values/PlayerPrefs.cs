// Stand-in for Unity's UnityEngine.PlayerPrefs (engine not available here): a key/value store kept as JSON in
// persistentDataPath/PlayerPrefs.json, read on first use and written by Save (and at process exit if changed).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        sealed class Store
        {
            public Dictionary<string, int> ints { get; set; } = new Dictionary<string, int>();
            public Dictionary<string, string> strings { get; set; } = new Dictionary<string, string>();
        }

        static readonly object gate = new object();
        static Store store;
        static bool dirty;
        static bool exitHooked;

        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

        static Store Data
        {
            get
            {
                if (store != null) return store;
                store = File.Exists(FilePath) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(FilePath)) ?? new Store() : new Store();
                if (!exitHooked) { exitHooked = true; AppDomain.CurrentDomain.ProcessExit += (s, e) => { if (dirty) Save(); }; }
                return store;
            }
        }

        // Called when the host moves the data root: the next use reads the file under the new root.
        internal static void Reset() { lock (gate) { store = null; dirty = false; } }

        static void RemoveKey(string key) { Data.ints.Remove(key); Data.strings.Remove(key); }

        /// <summary>
        /// Unity's PlayerPrefs also stores floats through SetFloat and GetFloat; this stub keeps
        /// only int and string values, so a key holds one of those two types.
        /// </summary>
        public static void SetInt(string key, int value) { lock (gate) { RemoveKey(key); Data.ints[key] = value; dirty = true; } }
        public static void SetString(string key, string value) { lock (gate) { RemoveKey(key); Data.strings[key] = value ?? ""; dirty = true; } }

        public static int GetInt(string key, int defaultValue = 0) { lock (gate) return Data.ints.TryGetValue(key, out var v) ? v : defaultValue; }
        public static string GetString(string key, string defaultValue = "") { lock (gate) return Data.strings.TryGetValue(key, out var v) ? v : defaultValue; }

        public static bool HasKey(string key) { lock (gate) return Data.ints.ContainsKey(key) || Data.strings.ContainsKey(key); }
        public static void DeleteKey(string key) { lock (gate) { RemoveKey(key); dirty = true; } }
        public static void DeleteAll() { lock (gate) { Data.ints.Clear(); Data.strings.Clear(); dirty = true; } }

        public static void Save()
        {
            lock (gate)
            {
                File.WriteAllText(FilePath, JsonSerializer.Serialize(Data, new JsonSerializerOptions { WriteIndented = true }));
                dirty = false;
            }
        }
    }
}
