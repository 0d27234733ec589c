// Stand-in for UnityEngine.AndroidJavaClass/AndroidJavaObject (Unity's Java bridge): the device; UnityPlayer's currentActivity answers the game's own Java calls.
using System;

namespace UnityEngine
{
    public delegate void AndroidJavaRunnable();

    public class AndroidJavaObject : IDisposable
    {
        const string PlayerClass = "com.unity3d.player.UnityPlayer", ActivityClass = "com.unity3d.player.UnityPlayerActivity";
        const string PluginObject = "GooglePluginManager";

        // Test-facing: when true the activity reports the network as down.
        public static bool StandInNetworkDown = Environment.GetEnvironmentVariable("STANDIN_NETWORK_DOWN") == "1";

        readonly string className;

        internal AndroidJavaObject(string className) { this.className = className; }

        public FieldType GetStatic<FieldType>(string fieldName)
        {
            if (className == PlayerClass && fieldName == "currentActivity" && typeof(FieldType) == typeof(AndroidJavaObject))
                return (FieldType)(object)new AndroidJavaObject(ActivityClass);
            // Any other static field gives default in this stub; Unity reads the Java field.
            return default(FieldType);
        }

        // The activity's Java side answers through UnitySendMessage(object, method, text), as Unity's message route does.
        public void Call(string methodName, params object[] args)
        {
            if (className != ActivityClass) return;
            switch (methodName)
            {
                case "CheckNetwork":
                    GameObject.Find(PluginObject)?.SendMessage("CallBackNetwork", StandInNetworkDown ? "false" : "true");
                    break;
                case "CheckVersion":
                    GameObject.Find(PluginObject)?.SendMessage("NeedUpdate", Application.version);
                    break;
                case "OpenFacebookPage":
                    Debug.Log("Android: opening the Facebook page of " + (args != null && args.Length > 0 ? args[0] : null));
                    break;
            }
        }

        public ReturnType Call<ReturnType>(string methodName, params object[] args)
        {
            Call(methodName, args);
            // Always gives default here, where Unity returns the Java method's result.
            return default(ReturnType);
        }

        /// <summary>
        /// Empty here; Unity's Dispose releases the Java object reference.
        /// </summary>
        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
