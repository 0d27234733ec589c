/*
 * Runs the main menu scene. Start resets the time scale and state, then the DoInit coroutine
 * spawns the menu character, starts the music, picks the mode to highlight, takes gameplay objects
 * from a temporary camera prefab and hides the opening transition. Once onTransitionHideCompleted
 * sets isInitialized, Update enables input after half a second, handles the back key and keeps the
 * login-dependent buttons in step with the platform's login state. Menu selections set
 * GameManager.selectedMode and go through changeScene, which tears the scene down under a
 * transition before loading the next one, with isChangingScene blocking a second change. Daily and
 * ad coin rewards write SaveData, save it and refresh the coin label driven by displayedCoin.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System;
using Obfuscator.Attribute;

public class MainSceneManager : MonoBehaviour
{
    /// <summary>
    /// Cached singleton. Instance falls back to a scene search while it is null, and Start
    /// overwrites it with this object.
    /// </summary>
    private static MainSceneManager _instance;
    public static MainSceneManager Instance
    {
        get
        {
            // Unity's overloaded equality makes a destroyed object compare equal to null here, so
            // a stale reference also triggers a new search.
            if (_instance == null)
            {
                _instance = (MainSceneManager)FindObjectOfType(typeof(MainSceneManager));
            }
            return _instance;
        }
    }
    public Main_CharacterManager main_CharacterManager;
    public ScorePointUIManager ui_coinCount;
    public MainRightButtonsManager _rightButtonsManager;
    /// <summary>
    /// Reset whenever Update sees the login state change. _balloonTextsManager below is the one
    /// whose loop starts after the opening transition.
    /// </summary>
    public MainTextBalloonManager _mainTextBalloonManager;
    public MainTextBalloonManager _balloonTextsManager;
    public MainMenuButton[] buttons;

    /// <summary>
    /// Set only at the end of onTransitionHideCompleted; Update returns immediately until then.
    /// </summary>
    bool isInitialized;
    /// <summary>
    /// Stays false until inputDelayTimer reaches 0.5 seconds after initialization, which keeps the
    /// back-key quit prompt from opening.
    /// </summary>
    bool isInputEnabled;
    /// <summary>
    /// Set by any menu action that starts a scene change and cleared only by ResetButtonSelection.
    /// While it is true, OnMainButtonPressed, the Go methods and the back key ignore input.
    /// </summary>
    bool isChangingScene;
    /// <summary>
    /// Index of the mode to highlight: the GameMode value minus one when a mode was chosen earlier,
    /// otherwise 3.
    /// </summary>
    int selectedModeIndex;
    int menuStep;
    float inputDelayTimer;
    float menuTimer;
    float menuMoveTimer;
    /// <summary>
    /// Highest button index that initMenuButtons keeps active; DoInit and ResetButtons both set it
    /// to 3.
    /// </summary>
    int maxMenuIndex = 2;

    public Text text_Invincible;
    public Camera _camera;

    /// <summary>
    /// Writes one of two labels to text_Invincible depending on GameManager.test_NoDie, so the
    /// label matches the current flag.
    /// </summary>
    [DoNotRename]
    public void RedrawCheatInvincible()
    {
        if(GameManager.Instance.test_NoDie)
        {
            text_Invincible.text = "무적 On";
        }
        else
        {
            text_Invincible.text = "무적 off";
        }
    }
    /// <summary>
    /// Toggles the no-death test flag and redraws its label right away.
    /// </summary>
    [DoNotRename]
    public void Cheat_Invincible()
    {
        GameManager.Instance.test_NoDie = !GameManager.Instance.test_NoDie;
        RedrawCheatInvincible();
    }
    /// <summary>
    /// Adds 100 coins, persists them and sets the label straight to the saved total, without the
    /// step-by-step count of IncrementDisplayedCoins.
    /// </summary>
    [DoNotRename]
    public void Cheat_Coin()
    {
        SaveData.AddCoin(100);
        SaveData.SavePrefs();
        RefreshCoinsAndButtons();
    }
    [DoNotRename]
    public void Cheat_SoftKey()
    {
        GameManager.Instance.open_GameModesKey();
    }

    void Start()
    {
        RedrawCheatInvincible();

        _instance = this;
        inputDelayTimer = 0f;
        isInputEnabled = false;
        isChangingScene = false;
        isInitialized = false;

        // Time.deltaTime is scaled by timeScale, so if a previous scene left it at 0 the 0.5
        // second input delay in Update would never finish.
        if(Time.timeScale != 1f)
        {
            Time.timeScale = 1f;
        }

        // DoInit runs up to its first yield inside this call, so the character is spawned and the
        // camera prefab handled before the coin label below is set.
        StartCoroutine(DoInit());
        // displayedCoin starts equal to the saved total, so IncrementDisplayedCoins counts up from
        // here.
        displayedCoin = SaveData.coin;
        ui_coinCount.ShowNumber(SaveData.coin);
    }

    public void EnableInput()
    {
        isInputEnabled = true;
    }

    IEnumerator DoInit()
    {
        if (!_mainScene.activeSelf)
        {
            _mainScene.gameObject.SetActive(true);
        }

        main_CharacterManager.SpawnCharacter();

        SoundManager.Instance.PlayMainBGM();

        // Example: if a mode whose enum value is 2 was chosen earlier, selectedModeIndex becomes
        // 1; with GameMode.None it becomes 3. maxMenuIndex ends at 3 either way, and ResetButtons
        // sets it to 3 again.
        if (GameManager.Instance.selectedMode != GameMode.None)
        {
            maxMenuIndex = 3;
            selectedModeIndex = (int)GameManager.Instance.selectedMode - 1;
        }
        else
        {
            selectedModeIndex = 3;
            maxMenuIndex = 3;
        }
        menuTimer = 0f;
        menuMoveTimer = 0f;
        menuStep = 0;
        // Activates every button, moves the button container back to the origin and clears
        // selection along with isChangingScene.
        ResetButtons();

        // The prefab is instantiated only to take its gameplay manager object and map data
        // controller. The camera is then released and the prefab and local references are set to
        // null, so this setup can run once per scene load.
        obj_MobPlayCamera = Instantiate(prefab_mobPlayCamera, Vector3.zero, Quaternion.identity);
        obj_MobPlayCamera.transform.position = new Vector3(0f, 12f, 0f);
        obj_MobPlayCamera.transform.rotation = Quaternion.Euler(new Vector3(90f, 0f, 0f));
        obj_MobPlayCamera.name = "MobPlayCamera";
        mobPlayCamera = obj_MobPlayCamera.GetComponent<MobPlayCameraManager>();

        gamePlayManagerObj = mobPlayCamera.object_gamePlayManager;
        mapdataController = mobPlayCamera.mapDataController;
        mobPlayCamera.ReleaseAndDestroy();

        prefab_mobPlayCamera = null;
        obj_MobPlayCamera = null;
        mobPlayCamera = null;
        // Waits one frame before reading the login state and hiding the transition.
        yield return null;

        // Shows either the login prompt or the signed-in buttons; Update keeps the same pair in
        // step afterwards.
        if (PlatformManager.Instance.IsLoggedIn)
        {
            object_NeedGoogleLogin.SetActive(false);
            object_GoogleButtons.SetActive(true);
        }
        else if (!PlatformManager.Instance.IsLoggedIn)
        {
            object_NeedGoogleLogin.SetActive(true);
            object_GoogleButtons.SetActive(false);
        }

        // onTransitionHideCompleted runs after the transition has finished hiding.
        Transition_Controller.Instance.HideTransition(onTransitionHideCompleted);
    }


    void onTransitionHideCompleted()
    {
        object_LogoEffect.SetActive(true);

        // TryDailyReward is evaluated first. Because of short-circuiting, no ad slot is consumed
        // when the daily popup opens or when isShowVideo is set, so the launch ad is offered only
        // when neither applies.
        if (!TryDailyReward() && !ChangeSceneManager.Instance.isShowVideo
            && AdvertisementManager.Instance.TryConsumeAdSlot())
        {
            PopUpManager.Instance.ShowWatchVideoPrompt(() => 
            {
                PopUpManager.Instance.ShowLockScreen(); 
                // The lock screen blocks input while the ad runs. The second callback hides it,
                // and the reward path also hides it in RewardLaunchAdCoin.
                AdsManager.Instance.ShowRewardedAd(RewardLaunchAdCoin, () => 
                {
                    PopUpManager.Instance.HideLockScreen(); 
                });

            });
        }

        if(_balloonTextsManager != null)
        {
            _balloonTextsManager.StartBalloonLoop();
        }

        // Update starts processing only from here, and the input delay timer starts counting from
        // this point.
        isInitialized = true;
    }

    /// <summary>
    /// The ad reward grants GameConfig.AdRewardCoins coins, and the popup callback refreshes the coin
    /// display and the cooldown buttons.
    /// </summary>
    void RewardLaunchAdCoin()
    {
        // Coins are saved before the popup appears, so the reward is kept even if the popup
        // callback never runs.
        SaveData.AddCoin(GameConfig.AdRewardCoins);
        SaveData.SavePrefs();
        PopUpManager.Instance.ShowRewardCoins(GameConfig.AdRewardCoins, () =>
        {
            coins_Controller.ShowCoins(GameConfig.AdRewardCoins);
            _rightButtonsManager.RefreshCoolTime();
        });
        PopUpManager.Instance.HideLockScreen();
    }

    /// <summary>
    /// Called inside the transition callback just before the next scene loads, so that each button
    /// drops its references.
    /// </summary>
    void clearButtons()
    {
        for (int i = 0; i < buttons.Length; i++)
        {
            buttons[i].ClearReferences();
        }
    }

    /// <summary>
    /// Example: with maxMenuIndex 3 and five buttons, indices 0 to 3 are shown and index 4 is
    /// hidden. Every button is reset to its normal look either way, and then the container is
    /// shown.
    /// </summary>
    void initMenuButtons()
    {
        for (int i = 0; i < buttons.Length; i++)
        {
            if (i <= maxMenuIndex)
            {
                buttons[i].gameObject.SetActive(true);
            }
            else
            {
                buttons[i].gameObject.SetActive(false);
            }
            buttons[i].ResetToNormal();
        }
        _buttons.SetActive(true);
    }

    /// <summary>
    /// Ignored while a scene change is pending, so a second press cannot start another transition.
    /// </summary>
    public void OnMainButtonPressed(int key)
    {
        if (!isChangingScene)
        {
            SelectMainOption(key);
        }
    }

    [DoNotRename]
    public void PressSettings()
    {
        settingPopup.gameObject.SetActive(true);
        // Update and the waits in InitData check this isPopup flag. Together with the active
        // settings object, it suppresses the back-key quit prompt.
        PopUpManager.Instance.isPopup = true;
    }

    [DoNotRename]
    public void PressShowLeaderBoard()
    {
        PlatformManager.Instance.ShowLeaderboard();
    }

    [DoNotRename]
    public void PressShowAchievements()
    {
        PlatformManager.Instance.ShowAchievements();
    }

    [DoNotRename]
    public void PressGoogleLogin()
    {
        // The lock screen stays up through sign-in and the whole InitData coroutine, which hides
        // it at the end. The second callback hides it at once.
        PopUpManager.Instance.ShowLockScreen();

        GpgsManager.Inst.SignIn(() =>
        {
            // Started by name, so InitData must keep this exact name for the call to find it.
            StartCoroutine("InitData");
        }, () =>
        {
            PopUpManager.Instance.HideLockScreen();
        });
    }

    public IEnumerator InitData()
    {
        // Polls shared PlatformManager flags that the cloud manager changes: first isHaveData,
        // then isDoneLoadData, each set to Doing before its request and awaited until it changes.
        // A load ending in None lets the player either create new data or retry. Fail retries
        // automatically until it succeeds or ends in None, which falls back to failLoadData. A
        // missing save goes straight to failLoadData.
        PlatformManager.Instance.isHaveData = State_Progress.Doing;
        GoogleCloudManager.Instance.HasSavedData();
        while (PlatformManager.Instance.isHaveData == State_Progress.Doing)
        {
            yield return null;
        }

        // Reached only when the cloud save exists; the flow calls LoadGame and then waits on
        // isDoneLoadData, which the cloud manager is expected to set away from Doing.
        if (PlatformManager.Instance.isHaveData == State_Progress.Success)
        {
            PlatformManager.Instance.isDoneLoadData = State_Progress.Doing;
            GoogleCloudManager.Instance.LoadGame();
            while (PlatformManager.Instance.isDoneLoadData == State_Progress.Doing)
            {
                yield return null;
            }

            if (PlatformManager.Instance.isDoneLoadData == State_Progress.None)
            {
                while (PlatformManager.Instance.isDoneLoadData != State_Progress.Success)
                {
                    // The first callback accepts new data by saving the current prefs and marking
                    // the load as Success; the second starts another load. The loop ends once
                    // either path reaches Success.
                    PopUpManager.Instance.ShowPopup(PopupKind.LoadFailedCreateNewData, true, () =>
                    {
                        SaveData.SavePrefs();
                        PlatformManager.Instance.isDoneLoadData = State_Progress.Success;
                    }, () =>
                    {
                        PlatformManager.Instance.isDoneLoadData = State_Progress.Doing;
                        GoogleCloudManager.Instance.LoadGame();
                    });

                    // Waits for the popup to close, then for any restarted load to finish, before
                    // the loop checks the result again.
                    while (true)
                    {
                        if (!PopUpManager.Instance.isPopup) break;
                        yield return null;
                    }
                    while (PlatformManager.Instance.isDoneLoadData == State_Progress.Doing)
                    {
                        yield return null;
                    }
                }

                if (PlatformManager.Instance.isDoneLoadData == State_Progress.Success)
                {
                    PopUpManager.Instance.ShowLoadStatus(PopupKind.LoadSuccessfully, 1f);
                    RefreshCoinDisplay();
                }
            }
            else if (PlatformManager.Instance.isDoneLoadData == State_Progress.Fail)
            {
                while (PlatformManager.Instance.isDoneLoadData != State_Progress.Success)
                {
                    PlatformManager.Instance.isDoneLoadData = State_Progress.Doing;
                    PopUpManager.Instance.ShowLoadStatus(PopupKind.LoadFailedTryAgain, 1f);
                    GoogleCloudManager.Instance.LoadGame();
                    while (PlatformManager.Instance.isDoneLoadData == State_Progress.Doing)
                    {
                        yield return null;
                    }
                    // A retry that ends in None hands over to failLoadData, which marks Success
                    // only when the network check passes.
                    if (PlatformManager.Instance.isDoneLoadData == State_Progress.None)
                    {
                        yield return StartCoroutine(failLoadData());
                        break;
                    }
                }

                if (PlatformManager.Instance.isDoneLoadData == State_Progress.Success)
                {
                    PopUpManager.Instance.ShowLoadStatus(PopupKind.LoadSuccessfully, 1f);
                    RefreshCoinDisplay();
                }
            }
            else
            {
                PopUpManager.Instance.ShowLoadStatus(PopupKind.LoadSuccessfully, 1f);
                RefreshCoinDisplay();
            }
        }
        else
        {
            yield return StartCoroutine(failLoadData());
        }
        // Runs whatever the load outcome, and blocks until every item of the privacy policy is
        // agreed.
        if (!SaveData.PrivacyPolicyAgreed)
        {
            PopUpManager.Instance.OpenPrivacyPolicy();
            yield return null;

            while (true)
            {
                // Polled every frame. The agreement is stored and saved before the popup is
                // hidden.
                if (PopUpManager.Instance.popup_PrivacyPolicy.AreAllAgreed())
                {
                    SaveData.PrivacyPolicyAgreed = true;
                    SaveData.SavePrefs();
                    PopUpManager.Instance.popup_PrivacyPolicy.Hide();
                    break;
                }
                yield return null;
            }
        }
        PopUpManager.Instance.HideLockScreen();
        yield return null;
    }

    /// <summary>
    /// With a working network, the current local data is saved and treated as a successful load.
    /// Without one, a warning popup appears whose callback signs the player out, and the coroutine
    /// waits until that popup closes.
    /// </summary>
    IEnumerator failLoadData()
    {
        GooglePluginManager.Instance.CheckNetwork();
        // None is also waited on, which covers the state before CheckNetwork has switched it to
        // Checking.
        while (GooglePluginManager.Instance.checkNetwork == GooglePluginManager.CheckState.Checking ||
            GooglePluginManager.Instance.checkNetwork == GooglePluginManager.CheckState.None)
        {
            yield return null;
        }
        if (GooglePluginManager.Instance.checkNetwork == GooglePluginManager.CheckState.Result_True)
        {
            PopUpManager.Instance.ShowLoadStatus(PopupKind.LoadFailed, 1f);
            SaveData.SavePrefs();
            PlatformManager.Instance.isDoneLoadData = State_Progress.Success;
        }
        else
        {
            PopUpManager.Instance.ShowPopup(PopupKind.WarningNetwork, false, () =>
            {
                PlatformManager.Instance.SignOut();
            });

            while (true)
            {
                if (!PopUpManager.Instance.isPopup) break;
                yield return null;
            }
        }
        yield return null;
    }

    void Update()
    {
        // No input or login handling runs until the opening transition has finished and
        // onTransitionHideCompleted has run.
        if (!isInitialized) return;

        if (!isInputEnabled)
        {
            inputDelayTimer += Time.deltaTime;
            // Example: at 60 fps inputDelayTimer gains about 0.0167 per frame and reaches 0.5
            // around the 30th frame after initialization.
            if (inputDelayTimer >= 0.5f)
            {
                EnableInput();
            }
        }

        // The back key opens the quit prompt only when no popup, settings panel or scene change is
        // active.
        if (isInputEnabled && !isChangingScene 
            && !PopUpManager.Instance.isPopup 
            && !settingPopup.gameObject.activeSelf
            && Input.GetKeyDown(KeyCode.Escape))
        {
            SoundManager.Instance.PlayUniqueEffect(List_EffectSound.Button_00);
            PopUpManager.Instance.ShowPopup(PopupKind.QuitGame, true, QuitApplication);
        }

        // Reacts to login changes made elsewhere. Signing in swaps to the signed-in buttons;
        // signing out also wipes SaveData and refreshes the coins and character. The activeSelf
        // checks make each branch run once per change instead of every frame.
        if (PlatformManager.Instance.IsLoggedIn && object_NeedGoogleLogin.activeSelf)
        {
            object_NeedGoogleLogin.SetActive(false);
            object_GoogleButtons.SetActive(true);
            _mainTextBalloonManager.Reset();
        }
        else if(!PlatformManager.Instance.IsLoggedIn && !object_NeedGoogleLogin.activeSelf)
        {
            object_NeedGoogleLogin.SetActive(true);
            object_GoogleButtons.SetActive(false);
            SaveData.Reset();
            RefreshCoinDisplay();
            _mainTextBalloonManager.Reset();
        }
    }

    public void QuitApplication()
    {
        AdsManager.Instance.DestroyAds();
        Application.Quit();
    }

    /// <summary>
    /// Clearing isChangingScene here is what re-enables menu presses, for example after the
    /// classic-mode popup is cancelled.
    /// </summary>
    public void ResetButtonSelection()
    {
        for (int i = 0; i < buttons.Length; i++)
        {
            buttons[i].UnSelectButton();
        }
        isChangingScene = false;
    }

    public void ResetButtons()
    {
        maxMenuIndex = 3;
        for(int i = 0; i< buttons.Length; i++)
        {
            buttons[i].gameObject.SetActive(true);
        }
        _buttons.transform.localPosition = new Vector3(0f, 0f, 0f);
        ResetButtonSelection();
    }

    public GameObject _mainScene, _buttons;
    public GameObject gamePlayManagerObj;
    public MapData_Controller mapdataController;
    public GameObject prefab_mobPlayCamera;
    GameObject obj_MobPlayCamera;
    MobPlayCameraManager mobPlayCamera;
    public Setting_Controller settingPopup;
    public GameObject object_GoogleButtons, object_NeedGoogleLogin;
    public GameObject object_LogoEffect;
    /// <summary>
    /// Runs only when the transition fill is exactly 0, meaning no transition is showing; any other
    /// value makes the call do nothing.
    /// </summary>
    void changeScene(SceneKind sceneKind)
    {
        if (Transition_Controller.Instance.GetFillAmount() == 0f)
        {
            Transition_Controller.Instance.ShowTransition(() =>
            {
                // Inside the ShowTransition callback, the scene is torn down in order: gameplay
                // objects are deactivated, map objects cleared, visible pooled resources recycled,
                // the menu character destroyed and button references released. Only then does the
                // next scene load.
                gamePlayManagerObj.SetActive(false);
                mapdataController.ClearMapObjects(false);
                GameResources.RecycleVisibleChildren();
                main_CharacterManager.DestroyCurrentCharacter();
                clearButtons();


                ChangeSceneManager.Instance.LoadScene(sceneKind, true);
            });
        }
    }

    [DoNotRename]
    public void GoCharacterSelectScene()
    {
        if (!isChangingScene)
        {
            isChangingScene = true;
            changeScene(SceneKind.Scene_05_CharacterSelect);
        }
    }

    [DoNotRename]
    public void GoOpenCharacterBoxScene()
    {
        if (!isChangingScene)
        {
            isChangingScene = true;
            changeScene(SceneKind.Scene_06_OpenCharacterBox);
        }
    }

    [DoNotRename]
    public void GoTutorialScene()
    {
        if (!isChangingScene)
        {
            isChangingScene = true;
            GameManager.Instance.selectedMode = GameMode.TutorialMode;
            gamePlayManagerObj.SetActive(false);
            changeScene(SceneKind.Scene_02_Game);
        }
    }

    /// <summary>
    /// Unlike RefreshCoinsAndButtons, this also resets the menu character; it is used after data
    /// loads and after sign-out.
    /// </summary>
    public void RefreshCoinDisplay()
    {
        displayedCoin = SaveData.coin;
        ui_coinCount.ShowNumber(SaveData.coin);
        main_CharacterManager.Reset();
    }

    [DoNotRename]
    public void ShowRewardVideoPopup()
    {
        PopUpManager.Instance.ShowPopup(PopupKind.WatchVideo_EarnCoin, true, WatchRewardVideo);
    }

    void WatchRewardVideo()
    {
        PopUpManager.Instance.ShowLockScreen();
        AdsManager.Instance.ShowRewardedAd(AdvertiseRewardCoin, () =>
        {
            PopUpManager.Instance.HideLockScreen();
        });
    }

    void AdvertiseRewardCoin()
    {
        // The video reward is a fixed 5 coins, unlike the launch ad's GameConfig.AdRewardCoins,
        // and the cooldown is started before the coins are added and saved.
        int getCoin = 5;
        SaveData.StartVideoCooldown();
        SaveData.AddCoin(getCoin);
        SaveData.SavePrefs();
        PopUpManager.Instance.ShowRewardCoins(getCoin, () =>
        {
            coins_Controller.ShowCoins(getCoin);
        });
        _rightButtonsManager.RefreshCoolTime();
        PopUpManager.Instance.HideLockScreen();
    }

    /// <summary>
    /// Example: last claim yesterday at 23:00 and now 08:00. Only 9 hours have passed, but the
    /// stored date is earlier, so the popup shows. The method returns true when the popup opens,
    /// but nothing is recorded until GiveDailyReward runs from the popup callback.
    /// </summary>
    public bool TryDailyReward()
    {
        timeSp = System.DateTime.Now - SaveData.DailyRewardTime;
        if (timeSp.TotalHours >= 24 || SaveData.DailyRewardTime.Date < System.DateTime.Now.Date)
        {
            SoundManager.Instance.PlayUniqueEffect(List_EffectSound.Button_00);
            PopUpManager.Instance.ShowPopup(PopupKind.DailyReward, false, GiveDailyReward);
            return true;
        }
        return false;
    }
    void GiveDailyReward()
    {
        coins_Controller.ShowCoins(GameConfig.DailyRewardCoins);
        SaveData.MarkDailyRewardTaken();
        SaveData.AddCoin(GameConfig.DailyRewardCoins);
        SaveData.SavePrefs();
    }

    public void RefreshCoinsAndButtons()
    {
        displayedCoin = SaveData.coin;
        ui_coinCount.ShowNumber(SaveData.coin);
        _rightButtonsManager.RefreshCoolTime();
    }

    /// <summary>
    /// Called once per step of the coin animation: adds one and clamps to the saved total. Example:
    /// with 98 displayed and 100 saved, the label shows 99, then 100, and stays at 100 however many
    /// more calls arrive.
    /// </summary>
    public void IncrementDisplayedCoins()
    {
        displayedCoin++;
        if(displayedCoin > SaveData.coin)
        {
            displayedCoin = SaveData.coin;
        }
        ui_coinCount.ShowNumber(displayedCoin);
    }

    public Coins_Controller coins_Controller;
    int displayedCoin;

    /// <summary>
    /// Keys 0 to 3 map to classic, infinity, practice and how-to-play; any other key does nothing.
    /// Keys 1 to 3 set isChangingScene directly, while key 0 sets it only once a stage is chosen,
    /// through StartClassicMode.
    /// </summary>
    public void SelectMainOption(int key)
    {
        if (key == 0)
        {
            // With a saved stage, the popup offers continuing from it, starting from stage 1, or
            // cancelling, which clears the button selection.
            if(SaveData.SavedStage > 0)
            {
                classicmodeStartPopup.Show(() =>
                {
                    StartClassicMode(SaveData.SavedStage);
                }, () =>
                {
                    StartClassicMode(1);
                }, () =>
                {
                    ResetButtonSelection();
                });
            }
            else
            {
                StartClassicMode(1);
            }
        }
        else if(key == 1)
        {
            isChangingScene = true;
            GameManager.Instance.selectedMode = GameMode.InfinityMode;
            gamePlayManagerObj.SetActive(false);
            changeScene(SceneKind.Scene_02_Game);
        }
        else if(key == 2)
        {
            isChangingScene = true;
            GameManager.Instance.selectedMode = GameMode.PracticeMode;
            gamePlayManagerObj.SetActive(false);
            changeScene(SceneKind.Scene_03_StageSelect);
        }
        else if(key == 3)
        {
            isChangingScene = true;
            GameManager.Instance.selectedMode = GameMode.None;
            changeScene(SceneKind.Scene_04_HowToPlay);
        }
    }

    void StartClassicMode(int stage)
    {
        isChangingScene = true;
        // The chosen stage reaches the game scene through GameManager.startStage.
        GameManager.Instance.startStage = stage;
        GameManager.Instance.selectedMode = GameMode.ClassicMode;
        gamePlayManagerObj.SetActive(false);
        changeScene(SceneKind.Scene_02_Game);
    }

    public Popup_GameLoad classicmodeStartPopup;
    Ray ray;
    RaycastHit hit;
    System.TimeSpan timeSp;
}
