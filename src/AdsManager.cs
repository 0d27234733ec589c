/*
 * Routes a request for a plain or rewarded video ad through a network check and then to whichever
 * of two ad providers has an ad ready. ShowVideoAd and ShowRewardedAd store the caller's
 * completion and failure callbacks in shared fields and start SubStartAd. SubStartAd polls
 * GooglePluginManager each frame until the check stops reporting Checking. It then plays the ad,
 * tried through AdColony first and Unity Ads second, or shows a load-failure popup and calls the
 * failure callback. Because the callbacks live in fields, a second request made before the first
 * finishes replaces them. Providers report failures back through InvokeFailureCallback.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AdsManager : MonoBehaviour 
{
    private static AdsManager _instance;
    
	public AdColonyManager      _adColonyManager;
    public UnityAdsManager      _unityAdsManager;

    private VoidDelegate _triggerAdompleted;
    private VoidDelegate _triggerAdFailed;

    public bool isFailedWatch;

    private enum RewardType
    {
        None,
        EarnCoin,
        ContinueGame,
    }

    public static AdsManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType(typeof(AdsManager)) as AdsManager;
            }
            return _instance;
        }
    }

    /// <summary>
    /// The most recently awakened copy becomes the instance and is kept across scene loads.
    /// </summary>
    void Awake()
    {
        _instance = this;

        DontDestroyOnLoad(this.gameObject);
    }

    public void Initialize()
    {        
        _unityAdsManager.Initialize();
        _adColonyManager.SubscribeEvents();
    }

    public void DestroyAds()
    {
        _adColonyManager.UnsubscribeEvents();
        // AdColony events are unsubscribed before the object goes away. Afterwards Instance
        // searches the scene again and returns null if no other manager exists.
        DestroyImmediate(this.gameObject);
    }

    public void ShowVideoAd(VoidDelegate compeletedCallback, VoidDelegate failedCallback =null)
    {
        // Each request clears the failure flag and replaces both stored callbacks before the
        // network check starts.
        isFailedWatch = false;
        _triggerAdFailed = failedCallback;
        _triggerAdompleted = compeletedCallback;

        StartCoroutine(SubStartAd(RealVideoAd));
    }

    private void RealVideoAd()
    {
        // The argument false asks AdColony for a non-rewarded ad. A ready AdColony ad always wins
        // over Unity Ads.
        if (_adColonyManager.IsAdReady(false))
            _adColonyManager.ShowSkipAd(_triggerAdompleted);
        else if (_unityAdsManager.IsVideoReady())
            _unityAdsManager.ShowVideoAd(_triggerAdompleted);
        else
        {
            // This stops every coroutine on this object, including any other pending SubStartAd or
            // CheckNetwork, before a fresh check runs.
            StopAllCoroutines();
            StartCoroutine(CheckNetwork());
        }
    }

    public void FinishAdWatch(bool isReward)
    {
        // The flag is passed on to AdColony. ChangeSceneManager calls this with false after its
        // 3-second timeout, and game time is then resumed.
        _adColonyManager.CancelAd(isReward);
        GameManager.Instance.TimeFlow();
    }

    public void ShowRewardedAd(VoidDelegate compeletedCallback, VoidDelegate failedCallback = null)
    {
        isFailedWatch = false;
        _triggerAdFailed = failedCallback;
        _triggerAdompleted = compeletedCallback;

        // This path plays the rewarded placements used for continuing a game.
        StartCoroutine(SubStartAd(RealAd_ContinueGame));
    }

    private void RealAd_ContinueGame()
    {
        if(_adColonyManager.IsAdReady(true))
            _adColonyManager.ShowRewardAd(_triggerAdompleted);
        else if (_unityAdsManager.IsRewardedReady())
            _unityAdsManager.ShowRewardedVideoAd(_triggerAdompleted);
        else
        {
            StopAllCoroutines();
            StartCoroutine(CheckNetwork());
        }
    }

    IEnumerator SubStartAd(VoidDelegate playAd)
    {
        GooglePluginManager.Instance.CheckNetwork();

        // Yielding null waits one frame per pass, so the ad starts on the first frame the check
        // result is known.
        while (GooglePluginManager.Instance.checkNetwork == GooglePluginManager.CheckState.Checking)
        {
            yield return null;
        }

        // A null playAd is handled like a failed network check: popup, failure callback, then the
        // lock screen is hidden.
        if (GooglePluginManager.Instance.checkNetwork == GooglePluginManager.CheckState.Result_True && playAd != null)
        {
            playAd.Invoke();
        }
        else
        {
            PopUpManager.Instance.ShowLoadStatus(PopupKind.Fail_LoadVideo, 1.0f);
            if (_triggerAdFailed != null)
            {
                _triggerAdFailed.Invoke();
            }
            PopUpManager.Instance.HideLockScreen();
        }
    }

    /// <summary>
    /// This runs when neither provider has an ad ready. With the network up, it calls the
    /// completion callback, so the caller proceeds as if the ad had been watched.
    /// </summary>
    IEnumerator CheckNetwork()
    {
        GooglePluginManager.Instance.CheckNetwork();

        while (GooglePluginManager.Instance.checkNetwork == GooglePluginManager.CheckState.Checking)
        {
            yield return null;
        }

        if (GooglePluginManager.Instance.checkNetwork == GooglePluginManager.CheckState.Result_True)
        {
            if (_triggerAdompleted != null)
                _triggerAdompleted.Invoke();
        }
        else
        {
            PopUpManager.Instance.ShowLoadStatus(PopupKind.Fail_LoadVideo, 1.0f);
            if (_triggerAdFailed != null)
            {
                _triggerAdFailed.Invoke();
            }
            PopUpManager.Instance.HideLockScreen();
        }

        // Game time is resumed on both the success and the failure branch.
        GameManager.Instance.TimeFlow();
    }

    public void MarkWatchFailed()
    {
        isFailedWatch = true;
    }

    public void InvokeFailureCallback()
    {
        // No popup is shown and the callback is not cleared, so repeated calls invoke it each
        // time.
        if (_triggerAdFailed != null)
        {
            _triggerAdFailed.Invoke();
        }
    }
}
