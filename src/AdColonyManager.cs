/*
 * Wraps the AdColony SDK for two interstitial zones, a skip zone and a reward zone.
 * SubscribeEvents hooks the SDK events and then configures the SDK. OnConfigurationCompleted sets
 * isInit and requests both ads, and OnRequestInterstitial stores each loaded ad and marks its
 * state Success. IsAdReady reports whether an ad can be shown, and issues a new request when one
 * can't. Both Show methods store a single shared callback, which OnClosed or OnRewardGranted later
 * invokes; after a close, the ad is dropped and requested again.
 */
using UnityEngine;
using System.Collections.Generic;
using AdColony;

public class AdColonyManager : MonoBehaviour
{
    /// <summary>
    /// Requset is set when a request is sent and Success when OnRequestInterstitial delivers the
    /// ad. Fail is set by CancelAd or when a request is attempted before configuration, and None is
    /// the starting value.
    /// </summary>
    public enum AdColonyAdsState
    {
        Requset, Success, Fail, None
    }
    /// <summary>
    /// Set by OnRequestInterstitial; cleared by OnClosed, OnExpiring, CancelAd and
    /// UnsubscribeEvents.
    /// </summary>
    private InterstitialAd _ad_Reward;
    private InterstitialAd _ad_Skip;

    private readonly string appID = "YOUR_ADCOLONY_APP_ID";
    private readonly string zoneSkip = "YOUR_ADCOLONY_SKIP_ZONE_ID";
    private readonly string zoneReward = "YOUR_ADCOLONY_REWARD_ZONE_ID";

    private bool isInit = false;
    /// <summary>
    /// One slot for both zones, so calling a second Show before the first ad finishes replaces the
    /// first callback.
    /// </summary>
    private VoidDelegate _callBack;

    /// <summary>
    /// IsAdReady needs this to be Success and also needs a stored, unexpired ad; the state alone is
    /// not enough.
    /// </summary>
    public AdColonyAdsState _state_Reward = AdColonyAdsState.None;
    public AdColonyAdsState _state_Skip = AdColonyAdsState.None;

    //1. App 실행시
    //------------------------------------------------------------
    public void SubscribeEvents()
    {
        // Requests are refused until OnConfigurationCompleted sets this again.
        isInit = false;

        AdColony.Ads.OnConfigurationCompleted += OnConfigurationCompleted;
        AdColony.Ads.OnRequestInterstitial += OnRequestInterstitial;
        AdColony.Ads.OnRequestInterstitialFailedWithZone += OnRequestInterstitialFailedWithZone;
        AdColony.Ads.OnRewardGranted += OnRewardGranted;
        AdColony.Ads.OnOpened += OnOpened;
        AdColony.Ads.OnClosed += OnClosed;
        AdColony.Ads.OnExpiring += OnExpiring;
        // Configure runs after the handlers are attached so that the completion event reaches
        // OnConfigurationCompleted.
        AdsInit();
    }

    public void UnsubscribeEvents()
    {
        AdColony.Ads.OnConfigurationCompleted -= OnConfigurationCompleted;
        AdColony.Ads.OnRequestInterstitial -= OnRequestInterstitial;
        AdColony.Ads.OnRequestInterstitialFailedWithZone -= OnRequestInterstitialFailedWithZone;
        AdColony.Ads.OnRewardGranted -= OnRewardGranted;
        AdColony.Ads.OnOpened -= OnOpened;
        AdColony.Ads.OnClosed -= OnClosed;
        AdColony.Ads.OnExpiring -= OnExpiring;

        // Loaded ads are cancelled and their references dropped before the zones are destroyed.
        if (_ad_Skip != null)
        {
            AdColony.Ads.CancelAd(_ad_Skip);
            _ad_Skip = null;
        }
        if (_ad_Reward != null)
        {
            AdColony.Ads.CancelAd(_ad_Reward);
            _ad_Reward = null;
        }
        AdColony.Ads.DestroyAd(zoneSkip);
        AdColony.Ads.DestroyAd(zoneReward);
    }
    private void AdsInit()
    {
        //설정 방향을 가로 방향으로 설정
        AdColony.AppOptions options = new AdColony.AppOptions();
        options.AdOrientation = AdColony.AdOrientationType.AdColonyOrientationLandscape;

        // The zones requested later are the ones registered with Configure here.
        string[] zoneIds = new string[] { zoneSkip, zoneReward };

        //구성(ID, 옵션, ZoneIds)
        AdColony.Ads.Configure(appID, options, zoneIds);
    }

    public void RequestAds()
    {
        if (isInit)
        {
            AdColony.AdOptions options = new AdColony.AdOptions();
            options.ShowPrePopup = false;  // Show a "Before Ad..." prompt prior to displaying an ad - this defaults to false
            options.ShowPostPopup = false; // Show an "After Ad..." prompt after displaying an ad - this defaults to false

            // Only zones without a usable ad are requested, so an ad that is already loaded is
            // kept.
            if (_ad_Reward == null || _ad_Reward.Expired)
            {
                _state_Reward = AdColonyAdsState.Requset;
                AdColony.Ads.RequestInterstitialAd(zoneReward, options);
            }
            if (_ad_Skip == null || _ad_Skip.Expired)
            {
                _state_Skip = AdColonyAdsState.Requset;
                AdColony.Ads.RequestInterstitialAd(zoneSkip, options);
            }
        }
        else
        {
            // Before configuration, both zones are marked Fail and configuration is restarted; on
            // completion, OnConfigurationCompleted calls this method again.
            _state_Reward = AdColonyAdsState.Fail;
            _state_Skip = AdColonyAdsState.Fail;
            AdsInit();
        }
    }

    /// <summary>
    /// Unlike the parameterless overload, this sends the request even if an unexpired ad is already
    /// stored.
    /// </summary>
    public void RequestAds(bool isReward)
    {
        if (isInit)
        {
            AdColony.AdOptions options = new AdColony.AdOptions();
            options.ShowPrePopup = false;  // Show a "Before Ad..." prompt prior to displaying an ad - this defaults to false
            options.ShowPostPopup = false; // Show an "After Ad..." prompt after displaying an ad - this defaults to false

            if (isReward)
            {
                _state_Reward = AdColonyAdsState.Requset;
                AdColony.Ads.RequestInterstitialAd(zoneReward, options);
            }
            else
            {
                _state_Skip = AdColonyAdsState.Requset;
                AdColony.Ads.RequestInterstitialAd(zoneSkip, options);
            }
        }
        else
        {
            _state_Reward = AdColonyAdsState.Fail;
            _state_Skip = AdColonyAdsState.Fail;
            AdsInit();
        }
    }

    /// <summary>
    /// Returns true only for Success with a stored, unexpired ad. Any other case starts a fresh
    /// request and returns false, so callers can poll. For example, with _state_Reward still
    /// Requset, IsAdReady(true) sends another reward request and returns false.
    /// </summary>
    public bool IsAdReady(bool isReward = false)
    {
        if (isInit)
        {
            if (isReward)
            {
                if (_state_Reward == AdColonyAdsState.Success && _ad_Reward != null && !_ad_Reward.Expired)
                {
                    return true;
                }
                else
                {
                    RequestAds(true);
                }
            }
            else
            {
                if (_state_Skip == AdColonyAdsState.Success && _ad_Skip != null && !_ad_Skip.Expired)
                {
                    return true;
                }
                else
                {
                    RequestAds(false);
                }
            }
            return false;
        }
        else
        {
            AdsInit();
            return false;
        }
    }

    /// <summary>
    /// _state is set to Fail so that the next IsAdReady call requests a replacement.
    /// </summary>
    public void CancelAd(bool isReward)
    {
        if (isReward)
        {
            AdColony.Ads.CancelAd(_ad_Reward);
            _ad_Reward = null;
            _state_Reward = AdColonyAdsState.Fail;
        }
        else
        {
            AdColony.Ads.CancelAd(_ad_Skip);
            _ad_Skip = null;
            _state_Skip = AdColonyAdsState.Fail;
        }
    }

    //광고를 불러왔을때 실행하는것  스킵
    //---------------------------------------------------------------
    public void ShowSkipAd(VoidDelegate callBack)
    {
        // The callback is stored before the ad shows, because it is invoked later from OnClosed
        // for the skip zone or from OnRewardGranted for the reward zone.
        _callBack = callBack;
        AdColony.Ads.ShowAd(_ad_Skip);
    }
    //광고를 불러왔을때 실행하는것   리워드
    //---------------------------------------------------------------
    public void ShowRewardAd(VoidDelegate callBack)
    {
        _callBack = callBack;
        AdColony.Ads.ShowAd(_ad_Reward);
    }
    //---------------------------------------------------------------
    void OnConfigurationCompleted(List<Zone> zones)
    {
        // A null or empty zone list leaves isInit false; RequestAds and IsAdReady then retry the
        // configuration.
        if (zones != null && zones.Count > 0)
        {
            isInit = true;
            RequestAds();
        }
        else
        {
            isInit = false;
        }
    }

    void OnRequestInterstitial(InterstitialAd ad)
    {
        // Any ad not from the skip zone is treated as a reward ad.
        if (ad.ZoneId == zoneSkip)
        {
            _state_Skip = AdColonyAdsState.Success;
            _ad_Skip = ad;
        }
        else
        {
            _state_Reward = AdColonyAdsState.Success;
            _ad_Reward = ad;
        }
    }

    void OnRequestInterstitialFailedWithZone(string zoneId)
    {

    }

    void OnOpened(InterstitialAd ad)
    {

    }

    void OnClosed(InterstitialAd ad)
    {
        // A null or expired ad invokes the callback whatever its zone. An unexpired skip ad also
        // invokes it. An unexpired reward ad leaves the callback for OnRewardGranted.
        if (ad == null || ad.Expired)
        {
            if (_callBack != null)
            {
                _callBack.Invoke();
            }

            _callBack = null;
        }
        else
        {
            if (ad.ZoneId == zoneSkip)
            {
                if (_callBack != null)
                {
                    _callBack.Invoke();
                    _callBack = null;
                }
            }
        }

        // The closed ad is dropped and replaced by a fresh request, since an interstitial is shown
        // only once. A null ad names no zone, so nothing is dropped for it.
        if (ad != null && ad.ZoneId == zoneReward)
        {
            _ad_Reward = null;
        }
        else if (ad != null && ad.ZoneId == zoneSkip)
        {
            _ad_Skip = null;
        }

        // Requests replacements for the zones just cleared, then saves preferences.
        RequestAds();
        SaveData.SavePrefs();
    }

    void OnExpiring(InterstitialAd ad)
    {
        // Clearing the reference makes RequestAds and IsAdReady treat this zone as empty, even
        // though its state may still read Success.
        if (ad.ZoneId == zoneSkip)
        {
            _ad_Skip = null;
        }
        else
        {
            _ad_Reward = null;
        }
    }
    //4. 리워드 보상 지급시
    //-----------------------------------------------------------------------
    void OnRewardGranted(string zoneID, bool success, string name, int amount)
    {
        // On success the stored callback runs; on failure AdsManager's failure callback runs
        // instead. Either way the slot is cleared.
        if (success)
        {
            if (_callBack != null)
            {
                _callBack.Invoke();
            }
        }
        else
        {
            AdsManager.Instance.InvokeFailureCallback();
        }
        _callBack = null;
    }
}
