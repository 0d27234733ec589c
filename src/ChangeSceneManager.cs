/*
 * Loads a scene asynchronously with activation held back, and may play an ad before letting it
 * activate. LoadScene records the previous and current SceneKind and starts LoadSceneAsync with
 * allowSceneActivation false. Unless isVideo is false, it then runs ShowVideo. ShowVideo waits
 * until progress reaches 0.9 and checks the 120-second flag from AdvertisementManager. It then
 * requests a video ad or activates the scene directly. Ad completion, ad failure and a 3-second
 * timeout each release activation. With isVideo false, the scene stays inactive until
 * StartSceneLoad is called.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;

public class ChangeSceneManager : MonoBehaviour 
{
    private static ChangeSceneManager _instance;
    
    /// <summary>
    /// Both fields start at SceneKind.Length until the first LoadScene call.
    /// </summary>
    public SceneKind _beforeScene = SceneKind.Length;       //이전 씬 종류
    public SceneKind _currentScene = SceneKind.Length;      //현재 씬 종류

    private string _changeSceneString;
    public AsyncOperation tempAsyncO = new AsyncOperation();

    public bool isShowVideo;

    public static ChangeSceneManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType(typeof(ChangeSceneManager)) as ChangeSceneManager;
            }
            return _instance;
        }
    }

    void Awake()
    {
        _instance = this;

        DontDestroyOnLoad(this.gameObject);
    }    

    /// <summary>
    /// 씬 변경 처리 지역 변수 function
    /// </summary>
    public void SwapScene()
    {
        //씬의 이전/현재 값 확보
        SceneKind tempKind = _beforeScene;
        // This swaps the two values. Example: previous Main and current Game loads Main, and Game
        // becomes the previous scene.
        _beforeScene = _currentScene;
        _currentScene = tempKind;
        //text변환
        _changeSceneString = _currentScene.ToString();

        tempAsyncO = SceneManager.LoadSceneAsync(_changeSceneString, LoadSceneMode.Single);

        tempAsyncO.allowSceneActivation = false;

        StartSceneLoad();
    }

    /// <summary>
    /// 씬 변경 처리 Function
    /// </summary>
    /// <param name="changeSceneKind"></param>
    public void LoadScene(SceneKind changeSceneKind, bool isVideo = true)
    {
        // Unused assets are unloaded and garbage collected only when leaving the Main or Game
        // scene, before the next load begins.
        if (_currentScene == SceneKind.Scene_01_Main || _currentScene == SceneKind.Scene_02_Game)
        {
            Resources.UnloadUnusedAssets();
            System.GC.Collect();
        }
            

        //씬의 이전/현재 값 확보
        _beforeScene = _currentScene;
        _currentScene = changeSceneKind;
        //text변환
        _changeSceneString = _currentScene.ToString();

        tempAsyncO = SceneManager.LoadSceneAsync(_changeSceneString, LoadSceneMode.Single);

        tempAsyncO.allowSceneActivation = false;

        if(isVideo)
            StartSceneLoad();
    }

    IEnumerator ShowVideo()
    {
        while (!IsSceneLoaded())
        {
            yield return null;
        }

        // Without the 120-second flag, no ad is requested and the scene activates at once.
        if (AdvertisementManager.Instance._ready_120Ads)
        {
            isShowVideo = true;

            // The timeout is started by name so that both ad callbacks can stop it by name.
            StartCoroutine("WaitToAdsShow");
            AdsManager.Instance.ShowVideoAd(() => 
            {//Compelet
                // The timer is reset only when an ad completes, so after a failure the next scene
                // change tries again.
                AdvertisementManager.Instance.ResetTimer();

                ChangeSceneCallback();

                StopCoroutine("WaitToAdsShow");
            },
            () => 
            {//Failed
                ChangeSceneCallback();
                
                StopCoroutine("WaitToAdsShow");
            });
        }
        else
        {
            isShowVideo = false;
            ChangeSceneCallback();
        }
    }

    IEnumerator WaitToAdsShow()
    {
        yield return new WaitForSeconds(3.0f);
        // If no callback arrives within 3 seconds, the AdColony ad is cancelled without reward and
        // the scene is activated.
        AdsManager.Instance.FinishAdWatch(false);
        ChangeSceneCallback();
    }

    private void ChangeSceneCallback()
    {
        tempAsyncO.allowSceneActivation = true;
    }

    /// <summary>
    /// 씬 변경될 준비지 확인하는 코드
    /// </summary>
    /// <returns></returns>
    public bool IsSceneLoaded()
    {
        // Unity holds an async load at 0.9 while allowSceneActivation is false, so 0.9 means the
        // load is ready to activate.
        if (tempAsyncO.progress >= 0.9f)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// 씬 체인지를위한 동영상 재생
    /// </summary>
    public void StartSceneLoad()
    {
        StartCoroutine(ShowVideo());
    }
}
