// Stand-in for UnityEngine.Application, Debug and the platform/language enums (Unity engine): settings from StandIn, log to the console.
using System;

namespace UnityEngine
{
    public enum RuntimePlatform { OSXPlayer = 1, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }

    public enum SystemLanguage { Chinese = 6, English = 10, French = 14, German = 15, Japanese = 22, Korean = 23, Unknown = 42 }

    public static class Application
    {
        // Not a mobile platform, so the device-only branches of the game are skipped.
        public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;
        public static SystemLanguage systemLanguage => StandIn.Language;
        public static string version => StandIn.Version;
        public static string streamingAssetsPath => System.IO.Path.Combine(AppContext.BaseDirectory, "StreamingAssets");
        public static int targetFrameRate { get; set; } = -1;

        /// <summary>
        /// The program keeps running here: Quit only logs and broadcasts OnApplicationQuit, once.
        /// </summary>
        public static void Quit()
        {
            if (StandIn.QuitRequested) return;
            StandIn.QuitRequested = true;
            Debug.Log("Application.Quit");
            Engine.Broadcast("OnApplicationQuit", null, false);
        }

        /// <summary>
        /// No browser opens here, unlike Unity; the URL is only recorded and logged.
        /// </summary>
        public static void OpenURL(string url)
        {
            StandIn.OpenedUrls.Add(url);
            Debug.Log("OpenURL: " + url);
        }
    }

    public static class Debug
    {
        public static void Log(object message) => StandIn.Write(message?.ToString() ?? "Null", false);
        public static void LogError(object message) => StandIn.Write("Error: " + message, true);
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute { }
}
