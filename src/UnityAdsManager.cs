/*
 * Wraps Unity Ads for two placements, one plain video and one rewarded video. Each readiness check
 * initializes the SDK if needed. An empty placement ID is turned into null before being passed to
 * the SDK. A plain video calls its completion callback on every result, and also at once when no
 * ad is ready. A rewarded video calls its completion callback only on Finished and sends skips,
 * failures and unavailability to AdsManager.InvokeFailureCallback. Each callback field is cleared
 * after a result so it fires once.
 */
using UnityEngine;
using UnityEngine.Advertisements;
using System.Collections;

public class UnityAdsManager : MonoBehaviour
{
    private VoidDelegate _triggerAdompleted;
    private VoidDelegate _triggerVideoCompleted;

    string AdID = "YOUR_UNITY_ADS_GAME_ID";

    string _rewardedVideo_placementID = "rewardedVideo";
    string _video_placementID = "video";

    public void Initialize()
    {
        // The second argument turns Unity Ads test mode off.
        Advertisement.Initialize(AdID, false);
    }

    public void ShowVideoAd(VoidDelegate completedCallback)
    {
        _triggerVideoCompleted = completedCallback;

        if (string.Equals(_video_placementID, System.String.Empty))
        {
            _video_placementID = null;
        }

        ShowOptions options = new ShowOptions();
        options.resultCallback = Callback_Video;

        // Example: no plain video is ready, so completedCallback runs immediately and the result
        // callback never fires.
        if (Advertisement.IsReady(_video_placementID))
        {
            Advertisement.Show(_video_placementID, options);
        }
        else if (completedCallback != null)
        {// 광고 없을 시 그냥 보상 해줌
            completedCallback.Invoke();
        }
    }

    public void ShowRewardedVideoAd(VoidDelegate completedCallback)
    {
        _triggerAdompleted = completedCallback;

        if (string.Equals(_rewardedVideo_placementID, System.String.Empty))
        {
            _rewardedVideo_placementID = null;
        }

        ShowOptions options = new ShowOptions();
        options.resultCallback = Callback_RewardedVideo;

        if (Advertisement.IsReady(_rewardedVideo_placementID))
        {
            Advertisement.Show(_rewardedVideo_placementID, options);
        }
        else
        {
            // Unlike the plain video, an unavailable rewarded ad counts as a failure rather than a
            // completion.
            AdsManager.Instance.InvokeFailureCallback();
        }
    }

    public bool IsRewardedReady()
    {
        if (string.Equals(_rewardedVideo_placementID, System.String.Empty))
        {
            _rewardedVideo_placementID = null;
        }

        // Ads load asynchronously after initialization, so the first check after Initialize may
        // still return false.
        if (!Advertisement.isInitialized)
        {
            Initialize();
        }

        return Advertisement.IsReady(_rewardedVideo_placementID);
    }

    public bool IsVideoReady()
    {
        if (string.Equals(_video_placementID, System.String.Empty))
        {
            _video_placementID = null;
        }

        if (!Advertisement.isInitialized)
        {
            Initialize();
        }

        return Advertisement.IsReady(_video_placementID);
    }

    private void Callback_RewardedVideo(ShowResult showResult)
    {
        switch (showResult)
        {
            case ShowResult.Finished:
                // Only a finished rewarded ad grants the reward. Skipped and Failed go to
                // AdsManager's stored failure callback.
                if (_triggerAdompleted != null)
                    _triggerAdompleted.Invoke();

                Debug.Log("Ad Finished. Rewarding player...");
                break;
            case ShowResult.Skipped:
                AdsManager.Instance.InvokeFailureCallback();
                Debug.Log("Ad skipped. Son, I am dissapointed in you");
                break;
            case ShowResult.Failed:
                AdsManager.Instance.InvokeFailureCallback();
                Debug.Log("I swear this has never happened to me before");
                break;
        }

        _triggerAdompleted = null;
    }

    private void Callback_Video(ShowResult showResult)
    {
        // The result is not inspected, so a skipped or failed plain video still completes the
        // caller's flow.
        if (_triggerVideoCompleted != null)
        {
            _triggerVideoCompleted.Invoke();
        }

        _triggerVideoCompleted = null;
    }

    private IEnumerator PauseWhileAdShows()
    {
        float currentTimeScale = Time.timeScale;
        Time.timeScale = 0.0f;

        yield return null;

        while (Advertisement.isShowing)
        {
            yield return null;
        }

        Time.timeScale = currentTimeScale;
    }
}
