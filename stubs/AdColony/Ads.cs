// Stand-in for AdColony.Ads (AdColony SDK): configured zones serve interstitials at once; showing one opens, rewards and closes it at once.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace AdColony
{
    public static class Ads
    {
        public static event Action<List<Zone>> OnConfigurationCompleted;
        public static event Action<InterstitialAd> OnRequestInterstitial;
        public static event Action<string> OnRequestInterstitialFailedWithZone;
        public static event Action<InterstitialAd> OnOpened;
        public static event Action<InterstitialAd> OnClosed;
        /// <summary>
        /// Nothing raises OnExpiring, and InterstitialAd's Expired has no setter and stays false,
        /// so an ad never expires in this stub, unlike AdColony, whose requested interstitials can
        /// expire before they are shown.
        /// </summary>
        public static event Action<InterstitialAd> OnExpiring;
        public static event Action<string, bool, string, int> OnRewardGranted;

        static readonly List<string> zones = new List<string>();

        // Drops the configured zones and every subscriber (tests, between runs).
        public static void ResetStandIn()
        {
            zones.Clear();
            OnConfigurationCompleted = null;
            OnRequestInterstitial = null;
            OnRequestInterstitialFailedWithZone = null;
            OnOpened = null;
            OnClosed = null;
            OnExpiring = null;
            OnRewardGranted = null;
        }

        public static void Configure(string appId, AppOptions appOptions, params string[] zoneIds)
        {
            List<Zone> list = new List<Zone>();
            foreach (string id in zoneIds ?? new string[0])
            {
                if (!zones.Contains(id)) zones.Add(id);
                list.Add(new Zone());
            }
            OnConfigurationCompleted?.Invoke(list);
        }

        public static void RequestInterstitialAd(string zoneId, AdOptions adOptions)
        {
            if (zones.Contains(zoneId)) OnRequestInterstitial?.Invoke(new InterstitialAd(zoneId));
            else OnRequestInterstitialFailedWithZone?.Invoke(zoneId);
        }

        public static void ShowAd(InterstitialAd ad)
        {
            if (ad == null || ad.Expired || ad.shown)
            {
                Debug.Log("AdColony: no ad to show");
                return;
            }
            ad.shown = true;
            Debug.Log("AdColony: ad shown in zone " + ad.ZoneId);
            OnOpened?.Invoke(ad);
            OnRewardGranted?.Invoke(ad.ZoneId, true, "Reward", 1);
            OnClosed?.Invoke(ad);
        }

        // An ad is shown and closed within ShowAd, so there is never one on screen to cancel.
        public static void CancelAd(InterstitialAd ad) { }

        public static void DestroyAd(string id) { }
    }
}
