/*
 * Runs the startup sequence. Awake sets up language, ads, popup fonts, frame rate, the Facebook
 * SDK and the saved volumes; Start hides the logos and launches DoStart. DoStart moves through
 * fixed stages: language textures, the logo animation, sound, the version check, login, character
 * data, sound resources, player data, privacy consent and game resources. It updates the loading
 * message before each stage and waits on flags that other managers set. Player data comes from the
 * cloud through InitData when signed in, and from local prefs otherwise.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Facebook.Unity;

public class IntroSceneManager : MonoBehaviour
{
	#region Inspector variant
	public GameManager _gameManager;
	public LoadAssetBundleManager loadAssetBundleManager;
	public GooglePluginManager googlePluginManager;
	public PopUpManager popUpManager;
	public Popup_PrivacyPolicy popup_PrivacyPolicy;
	
	public Image _obnotixLogo;
	public Image _gameLogo;
	public Image _gameLogo_CopyRight;
	public AudioSource _audioLogo;
	public SoundManager _soundManager;
	private Color color;
	private float fadeSpeed;
	private float frameTime;
	private int fadeDirection;
	/// <summary>
	/// Read in Awake and passed to the sound manager in DoStart once the logo has finished.
	/// </summary>
	private float BGMVolum;
	private float SEVolum;
	#endregion

	#region MonoBehaviour_Function
	void Awake()
	{
		// 언어 설정
		CharacterUnlockRules.defaultLanguage = Application.systemLanguage;

		// 광고 매니저 초기화
		AdsManager.Instance.Initialize();
		LanguageManager.LoadResources();

		// 팝업매니저 초기화
		PopUpManager.Instance.ApplyLanguageFont();

		// 해상도
		Screen.fullScreen = true;
		// Frame rate matters here because StartLogo's fades step by frame.
		Application.targetFrameRate = 60;

		// The SDK is initialised only once per process; if it is already initialised, only app
		// activation is reported.
		if(!FB.IsInitialized)
			FB.Init(FacebookManager.Instance.ActivateApp, FacebookManager.Instance.OnApplicationPause);
		else
			FB.ActivateApp();

		// A volume of 1 is used when no value has been saved.
		BGMVolum = PlayerPrefs.GetFloat(StringKeys.MusicVolumeKey, 1f);
		SEVolum = PlayerPrefs.GetFloat(StringKeys.SoundsVolumeKey, 1f);
		// The logo sound follows the music volume, since SoundManager is not yet initialised.
		_audioLogo.volume = BGMVolum;

		CharacterUnlockRules.RefreshEventFlags();

		PurchaseFlow.Retry();
	}

	void Start()
    {
		Transition_Controller.Instance.ShowLoading();
		// 안 보이게
		_obnotixLogo.color = new Color(1f, 1f, 1f, 0f);
        // All three logos start at alpha 0, and StartLogo reads these colours as the starting
        // point of each fade.
        _gameLogo.color = new Color(1f, 1f, 1f, 0f);
        _gameLogo_CopyRight.color = new Color(1f, 1f, 1f, 0f);

		PlatformManager.Instance.Initialize();

        StartCoroutine(DoStart());
    }
    IEnumerator DoStart()
    {
		Transition_Controller.Instance.SetLoadMessage(LanguageManager.GetSentence(LanguageKind.Loading_LoadGame));
		// Language textures load before anything localised is shown.
		yield return StartCoroutine(loadAssetBundleManager.LoadLanguageTextures());
		
		yield return StartCoroutine(StartLogo());

		// BGM, SE, 볼륨 설정
		_soundManager.Init(BGMVolum, SEVolum);
		_soundManager.PlayMainBGM();
		
		// 구글, 버전 체크
		Transition_Controller.Instance.SetLoadMessage(LanguageManager.GetSentence(LanguageKind.Loading_CheckGameVersion));
		PlatformManager.Instance.CheckPluginVersion();
		// Startup stays here for as long as PlatformManager reports that an update is needed.
		while(PlatformManager.Instance.needUpdate)
			yield return null;
		
		// 로그인 체크
		Transition_Controller.Instance.SetLoadMessage(LanguageManager.GetSentence(LanguageKind.Loading_CheckLogin));
		yield return StartCoroutine(PlatformManager.Instance.WaitForLogin());
		
		CharacterNames.LoadCharacterKeys();
		CharacterNames.LoadLocalizedPrices();

		Transition_Controller.Instance.SetLoadMessage(LanguageManager.GetSentence(LanguageKind.Loading_LoadSoundData));
		yield return StartCoroutine(_soundManager.LoadSoundResources());

		// 플랫폼 데이터 확인 및 데이터 불러오기	
		Transition_Controller.Instance.SetLoadMessage(LanguageManager.GetSentence(LanguageKind.Loading_LoadPlayerData));
		// The signed-in path also waits for achievements to finish loading before moving on.
		if(GpgsManager.Inst.IsSignedIn)
		{
			yield return StartCoroutine(InitData());
			GpgsManager.Inst.LoadAchievements();
			while(!GpgsManager.Inst.isLoadedAchievements)
				yield return null;
		}
		else
		{
			// Without sign-in, saved progress comes only from local prefs.
			SaveData.LoadFromPrefs();
		}

		yield return null;

		// 개인정보 
		if(!SaveData.PrivacyPolicyAgreed)
		{
			// The extra yield gives the popup a frame to open before polling. The loop leaves only
			// when both boxes are checked, and the saved flag stops the popup from returning on
			// later launches.
			PopUpManager.Instance.OpenPrivacyPolicy();
			yield return null;

			while(true)
			{
				if(PopUpManager.Instance.popup_PrivacyPolicy.AreAllAgreed())
				{
					SaveData.PrivacyPolicyAgreed = true;
					SaveData.SavePrefs();
					PopUpManager.Instance.popup_PrivacyPolicy.Hide();
					break;
				}
				yield return null;
			}
		}

		// 게임 진행 확인
		Transition_Controller.Instance.SetLoadMessage(LanguageManager.GetSentence(LanguageKind.Loading_LoadGameData));
		// Skipped when GameManager already reports isInit. Otherwise it waits for DoInit and then,
		// separately, for isInitResources.
		if (!GameManager.Instance.isInit)
		{
			Transition_Controller.Instance.SetLoadMessage(LanguageManager.GetSentence(LanguageKind.Loading_LoadGameResources));
			yield return StartCoroutine(GameManager.Instance.DoInit());
			while (true)
			{
				if(GameManager.Instance.isInitResources)
					break;
				yield return null;
			}
			// 캐릭터 정보 체크 : 캐릭터 정보가 없으면 0번 캐릭터로
			if (GameResources.Characters.Find(x => x._characterNumber == SaveData.SelectedCharacter) == null)
				SaveData.SelectedCharacter = 0;

			Transition_Controller.Instance.SetLoadMessage(LanguageManager.GetSentence(LanguageKind.Loading_LoadSuccessed));
		}

		// If the tutorial has not been played, startup goes straight into the game scene instead
		// of the main menu.
		if(GameManager.Instance.playedTutorial)
			ChangeSceneManager.Instance.LoadScene(SceneKind.Scene_01_Main, false);
		else
			ChangeSceneManager.Instance.LoadScene(SceneKind.Scene_02_Game, false);

		yield return null;

		// The scene is loaded first and only switched to through StartSceneLoad once IsSceneLoaded
		// reports true.
		while(!ChangeSceneManager.Instance.IsSceneLoaded())
			yield return null;
		ChangeSceneManager.Instance.StartSceneLoad();
    }

	IEnumerator StartLogo()
	{
		// The logo sound starts 6.8 s into its clip.
		_audioLogo.time = 6.8f;
		_audioLogo.Play();
		// 로고 sprite 0.5f만큼 지속
        fadeDirection = 1;
        fadeSpeed = 0.9f;
        // frameTime is sampled once and reused for every fade, so the fade speed depends on the first
        // frame's duration, not the current one.
        frameTime = Time.deltaTime;
        color = _obnotixLogo.color;
        while (color.a < 1f)
        {
            // Alpha rises by frameTime * 0.9 each frame; at 1/60 s that is 0.015, so about 67
            // frames to reach 1.
            color.a += frameTime * fadeSpeed * fadeDirection;
            _obnotixLogo.color = color;
            yield return null;
        }
		yield return new WaitForSeconds(0.5f);
		fadeDirection = -1;
        fadeSpeed = 0.7f;
        frameTime = Time.deltaTime;
        color = _obnotixLogo.color;
        while (color.a > 0f)
        {
            color.a += frameTime * fadeSpeed * fadeDirection;
            _obnotixLogo.color = color;
            yield return null;
        }
        // The fade-out loop can overshoot below 0, so alpha is set to exactly 0 here.
        color.a = 0f;
        _obnotixLogo.color = color;
		// 게임 이미지랑 텍스트는 페이드 인 시작
        color = _gameLogo.color;
        fadeDirection = 1;
        fadeSpeed = 1.5f;
        yield return new WaitForSeconds(0.1f);
        while (color.a < 1f)
        {
            // frameTime is not sampled again for this fade, so it reuses the fade-out sample; at
            // 1/60 s, a step of 0.025 takes about 40 frames.
            color.a += frameTime * fadeSpeed * fadeDirection;
            _gameLogo.color = color;
            _gameLogo_CopyRight.color = color;
            yield return null;
        }
        color.a = 1f;
        _gameLogo.color = color;
        _gameLogo_CopyRight.color = color;

		// Resets the transition once both logos are fully shown.
		Transition_Controller.Instance.ResetTransition();
	}
	#endregion

	// 로그인 되어 있을 시 데이터 처리
	public IEnumerator InitData()
	{
		// Each stage uses the same pattern: set a PlatformManager flag to Doing, start the cloud
		// call, then yield each frame until its callback moves the flag off Doing. Any result
		// other than Success from the existence check is handled as a failed load through
		// Compulsion_DataLoad.
		PlatformManager.Instance.isHaveData = State_Progress.Doing;
		GoogleCloudManager.Instance.HasSavedData();
		while(PlatformManager.Instance.isHaveData == State_Progress.Doing)
			yield return null;
		
        if (PlatformManager.Instance.isHaveData == State_Progress.Success)
		{
			PlatformManager.Instance.isDoneLoadData = State_Progress.Doing;
			GoogleCloudManager.Instance.LoadGame();
			while(PlatformManager.Instance.isDoneLoadData == State_Progress.Doing)
				yield return null;
				
			// None leads to a popup choice between a fresh save and another attempt, repeated until success.
			if(PlatformManager.Instance.isDoneLoadData == State_Progress.None)
			{
				while(PlatformManager.Instance.isDoneLoadData != State_Progress.Success)
				{
					// OK throws the cloud data away and starts a fresh save; No retries the cloud
					// load, which the inner waits below follow.
					PopUpManager.Instance.ShowPopup(
						PopupKind.LoadFailedCreateNewData,
						true,
						// OKButton
						() =>
						{
							SaveData.Reset();
							PlatformManager.Instance.isDoneLoadData = State_Progress.Success;
						},
						// YesOrNo_NoButton
						() =>
						{
							PlatformManager.Instance.isDoneLoadData = State_Progress.Doing;
							GoogleCloudManager.Instance.LoadGame();
						}
					);
					// Waits for the popup to close, then for any retry started by the No button to
					// finish.
					while(true)
					{
						if(!PopUpManager.Instance.isPopup)
							break;
						yield return null;
					}
					while(PlatformManager.Instance.isDoneLoadData == State_Progress.Doing)
						yield return null;
				}

				if(PlatformManager.Instance.isDoneLoadData == State_Progress.Success)
				{
					PopUpManager.Instance.ShowLoadStatus(PopupKind.LoadSuccessfully, 1.0f);
				}
			}
			else if(PlatformManager.Instance.isDoneLoadData == State_Progress.Fail)
			{
				// On Fail, retries until success; a None result switches to the forced path and ends the loop.
				while(PlatformManager.Instance.isDoneLoadData != State_Progress.Success)
				{
					// Each retry shows a try-again status before reloading.
					PlatformManager.Instance.isDoneLoadData = State_Progress.Doing;
					PopUpManager.Instance.ShowLoadStatus(PopupKind.LoadFailedTryAgain, 1.0f);
					GoogleCloudManager.Instance.LoadGame();
					while(PlatformManager.Instance.isDoneLoadData == State_Progress.Doing)
						yield return null;
					
					if(PlatformManager.Instance.isDoneLoadData == State_Progress.None)
					{
						yield return StartCoroutine(Compulsion_DataLoad());
						break;
					}
				}

				if(PlatformManager.Instance.isDoneLoadData == State_Progress.Success)
				{
					PopUpManager.Instance.ShowLoadStatus(PopupKind.LoadSuccessfully, 1.0f);
				}
			}
			else
			{
				// Any other result, Success included, only shows the success status.
				PopUpManager.Instance.ShowLoadStatus(PopupKind.LoadSuccessfully, 1.0f);	
			}
		}
		else // Success가 아님
		{
			// 없을 경우 : 데이터 로딩에 실패했을 때와 동일
			yield return StartCoroutine(Compulsion_DataLoad());
		}

		yield return null;
	}

	// 실패했을 경우 처리 함수
	IEnumerator Compulsion_DataLoad()
	{
		// Waits until the network check reaches a result, treating None as not yet started.
		googlePluginManager.CheckNetwork();
		while(googlePluginManager.checkNetwork == GooglePluginManager.CheckState.Checking
		      || googlePluginManager.checkNetwork == GooglePluginManager.CheckState.None)
			yield return null;
		
		// 네트워크 연결이 되어있으면서 문제가 계속될 경우
		if(googlePluginManager.checkNetwork == GooglePluginManager.CheckState.Result_True)
		{
			// Connected but still failing: after the popup closes, a new save is created and the
			// load is marked Success so startup can continue.
			PopUpManager.Instance.ShowLoadStatus(PopupKind.LoadFailed, 1.0f);
			while(true)
			{
				if(!PopUpManager.Instance.isPopup)
					break;
				yield return null;
			}
			SaveData.Reset();
			PlatformManager.Instance.isDoneLoadData = State_Progress.Success;
		}
		else
		{
			// Offline: the only choice is a warning whose confirm button quits, and the coroutine
			// then waits for the popup to close.
			PopUpManager.Instance.ShowPopup(PopupKind.WarningNetwork, false, () => Application.Quit());
			while(true)
			{
				if(!PopUpManager.Instance.isPopup)
					break;
				yield return null;
			}
		}
		yield return null;
	}
}
