// Stand-in for UnityEngine.SceneManagement.SceneManager and UnityEngine.AsyncOperation (Unity engine): scenes made by the builders the host registers.
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        internal string scene;
        public AsyncOperation() { }
        public bool allowSceneActivation { get; set; } = true;
        public bool isDone { get; internal set; }
        /// <summary>
        /// Progress is 0.9 as soon as a load is queued and 1 once it activates, while Unity's
        /// progress climbs toward 0.9 as the scene loads.
        /// </summary>
        public float progress => isDone ? 1f : scene == null ? 0f : 0.9f;
    }
}

namespace UnityEngine.SceneManagement
{
    /// <summary>
    /// Only Single is defined here, but Unity also has Additive, which loads a scene beside the
    /// ones already open.
    /// </summary>
    public enum LoadSceneMode { Single }

    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        internal static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        internal static readonly List<AsyncOperation> pending = new List<AsyncOperation>();
        static string active = "";

        public static Scene GetActiveScene() => new Scene { name = active };

        public static void LoadScene(string sceneName) => LoadSceneAsync(sceneName, LoadSceneMode.Single);

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            if (!builders.ContainsKey(sceneName))
            {
                Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings");
                return null;
            }
            var op = new AsyncOperation { scene = sceneName };
            pending.Add(op);
            return op;
        }

        // Called at the start of a frame: the first pending load that may activate replaces the scene.
        internal static void Activate()
        {
            // Loads activate in the order they were asked for, so one held back holds back the later ones.
            if (pending.Count == 0 || !pending[0].allowSceneActivation) return;
            var op = pending[0];
            pending.Remove(op);
            Engine.loading = true;
            try
            {
                foreach (var go in Engine.objects.ToArray())
                    if (!go.keep && go.transform.parent == null && !go.destroyed) Object.DestroyImmediate(go);
                var before = new HashSet<GameObject>(Engine.objects);
                active = op.scene;
                try { builders[op.scene](); }
                catch (Exception e) { Engine.Report(e); }
                var made = Engine.objects.FindAll(g => !before.Contains(g));
                Fields.FillScene(made);
                made = Engine.objects.FindAll(g => !before.Contains(g));
                Engine.loading = false;
                foreach (var go in made)
                    if (!go.destroyed && (go.transform.parent == null || !made.Contains(go.transform.parent.gameObject))) Engine.Wake(go);
            }
            finally { Engine.loading = false; }
            op.isDone = true;
            Debug.Log("scene loaded: " + op.scene);
        }

        internal static void Reset()
        {
            builders.Clear();
            pending.Clear();
            active = "";
        }
    }
}
