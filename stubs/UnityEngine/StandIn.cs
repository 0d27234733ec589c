// Stand-in for the Unity player itself (Unity engine): the one class the host and tests use to step frames, load scenes, register prefabs, give input and read settings.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class StandIn
    {
        // Settings.
        static string prefsPath = Environment.GetEnvironmentVariable("STANDIN_PREFS") is string p && p != "" ? p : "PlayerPrefs.json";
        public static string PrefsPath { get => prefsPath; set { prefsPath = value; PlayerPrefs.Reload(); } }
        public static string DataFolder => Path.GetDirectoryName(Path.GetFullPath(PrefsPath));
        public static SystemLanguage Language { get; set; } =
            Enum.TryParse(Environment.GetEnvironmentVariable("STANDIN_LANGUAGE"), true, out SystemLanguage l) ? l : SystemLanguage.English;
        public static string Version { get; } = Environment.GetEnvironmentVariable("STANDIN_VERSION") is string v && v != "" ? v : "1.0.0";
        public static bool Quiet { get; set; } = Environment.GetEnvironmentVariable("STANDIN_QUIET") == "1";

        // What the game did that a host or test reads back.
        public static bool QuitRequested { get; internal set; }
        public static readonly List<string> OpenedUrls = new List<string>();
        public static readonly List<string> Logs = new List<string>();
        public static event Action<string> Log;
        public static GameObject Tapped { get; private set; }

        internal static void Write(string line, bool error)
        {
            Logs.Add(line);
            if (!Quiet) (error ? Console.Error : Console.Out).WriteLine(line);
            Log?.Invoke(line);
        }

        public static void Reset()
        {
            Engine.loading = true;
            foreach (var go in Engine.objects.ToArray()) if (go.transform.parent == null) Object.DestroyImmediate(go);
            foreach (var a in Resources.assets.Values) if (a is GameObject go && !go.destroyed) Object.DestroyImmediate(go);
            Engine.loading = false;
            Engine.objects.Clear();
            Engine.invokes.Clear();
            Engine.routines.Clear();
            Engine.FlushDestroys();
            Resources.assets.Clear();
            SceneManager.Reset();
            Input.Reset();
            Time.Reset();
            Tapped = null;
            QuitRequested = false;
            OpenedUrls.Clear();
            Logs.Clear();
            PlayerPrefs.Reload();
        }

        public static void RegisterScene(string name, Action builder) => SceneManager.builders[name] = builder;

        public static GameObject CreatePrefab(string name)
        {
            Engine.makingPrefab = true;
            try { return new GameObject(name); }
            finally { Engine.makingPrefab = false; }
        }

        public static void RegisterPrefab(string path, Object asset) => Resources.assets[path] = asset;

        public static void Step(int frames)
        {
            for (int i = 0; i < frames && !QuitRequested; i++) Step();
        }

        // One frame: scene activation, pending Starts, Update, Invokes, coroutines, LateUpdate, end of frame, destroys, input roll-over.
        public static void Step()
        {
            Engine.inStep = true;
            try
            {
                Time.Advance();
                Input.BeginFrame();
                SceneManager.Activate();
                Engine.RunStarts();
                Engine.Broadcast("Update");
                Engine.RunInvokes();
                Engine.RunRoutines(false);
                Engine.Broadcast("LateUpdate");
                Engine.RunRoutines(true);
                Engine.FlushDestroys();
                Input.EndFrame();
            }
            finally { Engine.inStep = false; }
        }

        // Calls OnApplicationPause(paused) on every active script, as when the app goes to or comes back from the background.
        public static void ApplicationPause(bool paused) => Engine.Broadcast("OnApplicationPause", paused, false);

        // Input for the next frame.
        public static void PressKey(KeyCode key) { Input.nextDown.Add(key); Input.once.Add(key); }
        public static void HoldKey(KeyCode key) => Input.nextDown.Add(key);
        public static void ReleaseKey(KeyCode key) => Input.nextUp.Add(key);

        // Mouse button 0 goes down over the object next frame and up the frame after; Physics.Raycast hits it.
        public static void Tap(GameObject target)
        {
            Tapped = target;
            PressKey(KeyCode.Mouse0);
        }

        public static void Mouse(Vector2 position, bool down, GameObject over = null)
        {
            Input.nextMouse = position;
            if (over != null) Tapped = over;
            if (down) HoldKey(KeyCode.Mouse0); else ReleaseKey(KeyCode.Mouse0);
        }

        public static void Touch(Vector2 position, TouchPhase phase, GameObject over = null)
        {
            if (over != null) Tapped = over;
            Input.nextTouches.Clear();
            Input.nextTouches.Add(new Touch { position = position, phase = phase });
        }
    }
}
