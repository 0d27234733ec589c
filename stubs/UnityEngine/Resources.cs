// Stand-in for UnityEngine.Resources and ScriptableObject (Unity engine): registered prefabs, data files read into their class or a prefab's components, blank art.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class Resources
    {
        internal static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));

        public static Object Load(string path, Type type)
        {
            if (assets.TryGetValue(path, out var a) && a) return Fit(a, type);
            string file = DataFile(path);
            if (File.Exists(file) && (typeof(ScriptableObject).IsAssignableFrom(type) || typeof(Component).IsAssignableFrom(type) || type == typeof(GameObject)))
                return Fit(assets[path] = ReadData(file, type), type);
            // Any engine asset type that has a public parameterless constructor and is not a
            // component, GameObject or ScriptableObject comes back as a new blank object named
            // after the path. Unity returns null for an asset that does not exist.
            if (IsArt(type)) return assets[path] = Blank(type, Path.GetFileName(path));
            return null;
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            var found = new SortedDictionary<string, T>(StringComparer.Ordinal);
            string dir = Path.GetDirectoryName(DataFile(path + "/x"));
            if (Directory.Exists(dir))
                foreach (var f in Directory.GetFiles(dir, "*.json"))
                    Load(path + "/" + Path.GetFileNameWithoutExtension(f), typeof(T));
            foreach (var kv in assets)
                if (kv.Key.StartsWith(path + "/") && kv.Value && Fit(kv.Value, typeof(T)) is T t) found[kv.Value.name + "\n" + kv.Key] = t;
            return new List<T>(found.Values).ToArray();
        }

        /// <summary>
        /// This does nothing and returns void, while Unity's version unloads unreferenced assets
        /// and returns an AsyncOperation.
        /// </summary>
        public static void UnloadUnusedAssets() { }

        static Object Fit(Object a, Type type)
        {
            if (type.IsInstanceOfType(a)) return a;
            if (a is GameObject go && typeof(Component).IsAssignableFrom(type)) return go.GetComponent(type);
            return null;
        }

        internal static string DataFile(string path) => Path.Combine(AppContext.BaseDirectory, "Resources", path + ".json");

        static bool IsArt(Type t) =>
            Fields.IsEngine(t) && !t.IsAbstract && t != typeof(Object) && t != typeof(GameObject) &&
            !typeof(Component).IsAssignableFrom(t) && !typeof(ScriptableObject).IsAssignableFrom(t) && t.GetConstructor(Type.EmptyTypes) != null;

        static Object Blank(Type t, string name)
        {
            var o = (Object)Activator.CreateInstance(t);
            o.name = name;
            return o;
        }

        static Object ReadData(string file, Type type)
        {
            using var doc = JsonDocument.Parse(File.ReadAllText(file));
            string name = Path.GetFileNameWithoutExtension(file);
            if (!typeof(ScriptableObject).IsAssignableFrom(type))
            {
                // A prefab or a component's data: each property names a component of the game's and holds its serialized fields.
                var go = StandIn.CreatePrefab(name);
                foreach (var p in doc.RootElement.EnumerateObject())
                    Fields.Read(go.AddComponent(Array.Find(AppDomain.CurrentDomain.GetAssemblies(), a => a.GetType(p.Name) != null).GetType(p.Name)), p.Value);
                return go;
            }
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            so.name = name;
            Fields.Read(so, doc.RootElement);
            Engine.Call(so, "OnEnable", null);
            return so;
        }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));

        public static ScriptableObject CreateInstance(Type type)
        {
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            Engine.Call(so, "Awake", null);
            Engine.Call(so, "OnEnable", null);
            return so;
        }
    }
}
