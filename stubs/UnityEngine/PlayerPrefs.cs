// Stand-in for UnityEngine.PlayerPrefs (Unity engine): saved key/values, kept in a JSON file (StandIn.PrefsPath).
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        class Store
        {
            public Dictionary<string, int> ints { get; set; } = new Dictionary<string, int>();
            public Dictionary<string, float> floats { get; set; } = new Dictionary<string, float>();
            public Dictionary<string, string> strings { get; set; } = new Dictionary<string, string>();
        }

        static Store store;
        static Store S { get { if (store == null) Reload(); return store; } }

        internal static void Reload()
        {
            store = new Store();
            string path = StandIn.PrefsPath;
            if (File.Exists(path))
                try { store = JsonSerializer.Deserialize<Store>(File.ReadAllText(path)) ?? store; }
                catch (JsonException e) { Debug.LogError("PlayerPrefs file " + path + " unreadable: " + e.Message); }
        }

        static void Clear(string key) { S.ints.Remove(key); S.floats.Remove(key); S.strings.Remove(key); }

        /// <summary>
        /// Each Set here writes the whole file at once, unlike Unity, which keeps changes in memory
        /// until Save or quitting.
        /// </summary>
        public static void SetInt(string key, int value) { Clear(key); S.ints[key] = value; Save(); }
        public static void SetFloat(string key, float value) { Clear(key); S.floats[key] = value; Save(); }
        public static void SetString(string key, string value) { Clear(key); S.strings[key] = value ?? ""; Save(); }

        public static int GetInt(string key, int defaultValue = 0) => S.ints.TryGetValue(key, out var v) ? v : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0f) => S.floats.TryGetValue(key, out var v) ? v : defaultValue;
        public static string GetString(string key, string defaultValue = "") => S.strings.TryGetValue(key, out var v) ? v : defaultValue;

        public static void DeleteAll() { store = new Store(); Save(); }

        public static void Save()
        {
            string path = Path.GetFullPath(StandIn.PrefsPath), tmp = path + ".tmp";
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(tmp, JsonSerializer.Serialize(S, new JsonSerializerOptions { WriteIndented = true }));
            File.Move(tmp, path, true);
        }
    }
}
