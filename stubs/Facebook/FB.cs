// Stand-in for Facebook.Unity.FB (Facebook SDK): Init calls back, logins succeed, app events are printed and recorded in LoggedEvents.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Facebook.Unity
{
    public delegate void InitDelegate();

    public delegate void HideUnityDelegate(bool isUnityShown);

    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public static class FB
    {
        // Test-facing: every ActivateApp / LogAppEvent / LogPurchase, as printed.
        public static readonly List<string> LoggedEvents = new List<string>();

        public static bool IsInitialized { get; private set; }
        public static bool IsLoggedIn { get; private set; }

        public static void ResetStandIn()
        {
            IsInitialized = false;
            IsLoggedIn = false;
            AccessToken.CurrentAccessToken = null;
            LoggedEvents.Clear();
        }

        public static void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity = null)
        {
            IsInitialized = true;
            Debug.Log("Facebook: initialized");
            // Calls back at once in this stub; the Facebook SDK calls back after its asynchronous
            // setup.
            onInitComplete?.Invoke();
        }

        public static void ActivateApp() { Record("ActivateApp"); }

        public static void LogAppEvent(string logEvent, float? valueToSum = null, Dictionary<string, object> parameters = null)
        {
            Record("LogAppEvent " + logEvent + (valueToSum.HasValue ? " " + valueToSum.Value : "") + Format(parameters));
        }

        public static void LogPurchase(float logPurchase, string currency = null, Dictionary<string, object> parameters = null)
        {
            Record("LogPurchase " + logPurchase + " " + currency + Format(parameters));
        }

        public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
        {
            LogIn("read", permissions, callback);
        }

        public static void LogInWithPublishPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
        {
            LogIn("publish", permissions, callback);
        }

        static void LogIn(string kind, IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
        {
            string granted = string.Join(",", permissions ?? new string[0]);
            // No login dialog here: each login succeeds and reuses one fixed token, where the SDK
            // lets the user cancel or fail.
            if (AccessToken.CurrentAccessToken == null) AccessToken.CurrentAccessToken = new AccessToken("standin-token");
            IsLoggedIn = true;
            Debug.Log("Facebook: logged in with " + kind + " permissions " + granted);
            callback?.Invoke(new LoginResult(
                "{\"access_token\":\"" + AccessToken.CurrentAccessToken.TokenString + "\",\"granted_permissions\":\"" + granted + "\"}"));
        }

        static string Format(Dictionary<string, object> parameters)
        {
            if (parameters == null || parameters.Count == 0) return "";
            return " {" + string.Join(", ", parameters.Select(p => p.Key + "=" + p.Value)) + "}";
        }

        static void Record(string line)
        {
            // Events are only recorded and logged here; the SDK sends them to Facebook.
            LoggedEvents.Add(line);
            Debug.Log("Facebook: " + line);
        }

        class LoginResult : ILoginResult
        {
            public LoginResult(string raw) { RawResult = raw; }

            /// <summary>
            /// Never cancelled and never an error in this stub.
            /// </summary>
            public bool Cancelled => false;
            public string Error => null;
            public string RawResult { get; }
        }
    }

    public interface IResult
    {
        bool Cancelled { get; }
        string Error { get; }
        string RawResult { get; }
    }

    public interface ILoginResult : IResult { }

    public class AccessToken
    {
        internal AccessToken(string tokenString) { TokenString = tokenString; }

        public static AccessToken CurrentAccessToken { get; internal set; }

        public string TokenString { get; }
    }
}
