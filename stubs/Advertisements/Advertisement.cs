// Stand-in for UnityEngine.Advertisements (Unity Ads): ready once initialized; Show plays the ad to the end at once and calls back Finished.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback;
    }

    public static class Advertisement
    {
        public static bool isInitialized { get; private set; }
        // An ad plays to its end within Show, so none is ever still showing.
        public static bool isShowing => false;

        public static void ResetStandIn() { isInitialized = false; }

        public static void Initialize(string gameId, bool testMode)
        {
            isInitialized = true;
            Debug.Log("Unity Ads: initialized " + gameId + (testMode ? " (test mode)" : ""));
        }

        // A null placement is the default placement.
        public static bool IsReady(string placementId) { return isInitialized; }

        public static void Show(string placementId, ShowOptions showOptions)
        {
            Action<ShowResult> callback = showOptions?.resultCallback;
            if (!IsReady(placementId))
            {
                callback?.Invoke(ShowResult.Failed);
                return;
            }
            Debug.Log("Unity Ads: ad shown in placement " + (placementId ?? "default"));
            callback?.Invoke(ShowResult.Finished);
        }
    }
}
