/*
 * Runs the play scene as a per-frame state machine: SetGameState does the one-time entry work for
 * each GameState, and CheckState, called from Update once ResetPlayState has set _init, moves
 * between states on timers, input and flags. Other game objects call in to report kills, score,
 * lives, coins, heart boxes and extra or bonus items. OnMobKilled sets isClearStage, or in
 * Infinity mode starts the next wave, and CheckState reads that flag to reach Game_Clear. Party
 * time, bonus time and mob stun run as coroutines started by name, and they share
 * _isWaitPlayWaveTime to freeze the wave timer that makes mobs angry. When isGamePlayScene is
 * false the class instead runs a demo map and reloads a random stage every 50 seconds.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using Obfuscator.Attribute;

//게임 플레이 씬 전체 진행을 매니저하는 클래스.
public class GamePlayManager : MonoBehaviour
{
    /// <summary>
    /// Object name that Start looks up with GameObject.Find outside the play scene when
    /// transition_Controller was not assigned in the inspector.
    /// </summary>
    private string STRING_TransitionImage_GamePlayManager = "TransitionImage_GamePlayManager";

    /// <summary>
    /// Cached singleton. Awake assigns it, so the search and creation fallback in the Instance
    /// getter runs only when something asks before any Awake.
    /// </summary>
    static private GamePlayManager _instance;//Static 인스턴스

    /// <summary>
    /// Chooses between the full state machine (true) and the demo map loop (false) in Awake, Start,
    /// Update and OnApplicationPause.
    /// </summary>
    public bool isGamePlayScene = false;

    public TutorialManager _tutorialManager;//튜토리얼 매니저 스크립트

    public MapData_Controller mapData_Controller;//맵 데이터와 맵 내의 캐릭터들을 제어하는 스크립트.
    public MobSpawnManager mobSpawnManager;//몹 스폰 매니저 스크립트.
    public Spawn_Controller extraSpawn_controller;//엑스트라 아이템 스폰 및 관리 스크립트.
    public Spawn_Controller itemSpawn_controller;//보너스, 돌 아이템 스폰 및 관리 스크립트.
    public Spawn_Controller coinSpawn_controller;//상점에서 사용할 금화 스폰 및 관리 스크립트.
    public PlaySceneUIManager playSceneUIManager;//게임 플레이 씬 UI 매니저 스크립트.
    public GameResultManager resultManager;//게임 결과를 관리하는 클래스.
    public ScoreManager scoreManager;//플레이시의 점수 및 게임 정보를 관리하는 클래스.

    /// <summary>
    /// Set to 1 in the play scene and 0 in the demo by ResetPlayState, then passed to LoadStage.
    /// CheckContinueOrGameOver and the score report in AddScore act only when it is 1.
    /// </summary>
    private int playerCount;//플레이어의 수.
    public bool gameStart = false;//게임 시작 여부.
    public bool gameClear = false;//게임 클리어 여부.

    /// <summary>
    /// Heart boxes collected by RegisterHeartBoxes; three together start party time. Game_Init and
    /// the demo reload empty it.
    /// </summary>
    public List<Box_Controller> HeartBoxes;

    /// <summary>
    /// Changed through SetGameState, which also runs the entry work. DoPause, ResumeFromPause and
    /// the Game_Review branch of CheckState assign it directly and skip that work.
    /// </summary>
    [SerializeField]private GameState _state;//현재 게임 상태.
    /// <summary>
    /// Saved by DoPause (unless already paused) and by Game_Continue, then restored by
    /// ResumeFromPause.
    /// </summary>
    private GameState _beforeState;//이전 게임 상태.

    /// <summary>
    /// ResetPlayState sets it: Classic uses GameManager.startStage, Practice uses selectStage, and
    /// every other mode uses -1. Classic adds one after each cleared stage, before going through
    /// Transition.
    /// </summary>
    public int _gameStage;//게임 스테이지.
    public GameMode _gameMode;//게임 모드.
    public MobCondition mobCondition;//몹들의 분노 상태.

    /// <summary>
    /// Counts only while in Game_Play and is reset only by ResetPlayState, so it spans every stage
    /// of a run. In the demo it drives the 50-second reload instead.
    /// </summary>
    private float _playTime = 0f;//현제까지의 플레이 시간.
    /// <summary>
    /// Reset on Game_Init and by FinishInfinityWave. It stands still while _isWaitPlayWaveTime is
    /// true, triggers angry mobs at angryTime, and scales the time bonuses in Game_Clear and
    /// FinishInfinityWave.
    /// </summary>
    private float _playWaveTime = 0f;//웨이브가 진행된 플레이 시간.
    /// <summary>
    /// Set by PlayPartyTime and WaitStunAllMob so that party time and stuns do not count toward the
    /// angry timer or shrink the time bonus.
    /// </summary>
    public bool _isWaitPlayWaveTime = false;//진행 시간을 기다린다.
    /// <summary>
    /// Seconds of unpaused wave time after which CheckState makes mobs angry, provided mobs remain.
    /// </summary>
    private readonly float angryTime = 55f;//몹들의 분노치 시간

    /// <summary>
    /// Matched by index to HeartBoxes when three are broken. Only the first Length boxes get an
    /// effect.
    /// </summary>
    public ParticleEffect_Controller[] effect_PartyTime;//파티 타임 상자 파괴시의 파티클 효과.

    /// <summary>
    /// Stays false until ResetPlayState runs from Start, so Update skips CheckState on frames
    /// before Start.
    /// </summary>
    private bool _init = false;//초기화 여부.
    /// <summary>
    /// Set by the OnTransitionReady callback once the opening transition has hidden.
    /// OnApplicationPause auto-pauses only after that.
    /// </summary>
    private bool _readyTransition = false;//플레이 씬 이동 여부
    /// <summary>
    /// Shared timer that several state entries reset to zero. CheckState compares it with _waitTime
    /// or with fixed delays (2 s, 5 s, 0.5 s), depending on the state.
    /// </summary>
    private float _time;//시간.
    /// <summary>
    /// Wait before leaving a state: 1 s in Game_Init and 3 s in Game_Ready.
    /// </summary>
    private float _waitTime;//기다릴 시간.
    /// <summary>
    /// Scratch value for the bonus scores computed in Game_Clear and FinishInfinityWave.
    /// </summary>
    private int tempInt = 0;//임시 정수 변수

    //배경이 되는 BGM.
    [SerializeField]public List_BGM bgmKind;

    [SerializeField]public PlayerIcon_Controller icon_1P;//플레이중 보여지는 1p 아이콘

    /// <summary>
    /// Used for continues in every mode except Classic, which uses _continueManager_Classic.
    /// </summary>
    public ContinueUIManager _continueManager_NotSave;//노멀 버전에서 이어하기를 관리하는 스크립트

    public ContinueUIManager _continueManager_Classic;//클래식 버전에서 이어하기를 관리하는 스크립트

    public ReviewUIManager _reviewManager;//리뷰 요청을 관리하는 스크립트

    public GameObject object_Pause;//일시정지 화면 게임 오브젝트.
    public GameObject button_Pause;//일시정지 버튼 게임 오브젝트
    public GameObject button_Skip;//건너뛰기 버튼 게임 오브젝트
    /// <summary>
    /// Drives the demo reload in PlayTransitionThenReset. Start fills it by name when it is
    /// unassigned.
    /// </summary>
    public Transition_Controller transition_Controller;//화면 전환 스크립트
    private GameObject tempObj = null;//임시 게임 오브젝트

    /// <summary>
    /// Elapsed party time, reset when PlayPartyTime starts. DoCheckBonusTime also passes it to
    /// PlayBGM so the party track resumes from that point.
    /// </summary>
    public float time_PartyTime = 0f;//파티 타임의 시간


    public ScorePointUIManager coinCount;//보유 코인 수 표시.
    /// <summary>
    /// Number shown on screen. It can trail SaveData.coin while coins are being animated, and
    /// AddUiCoins never lets it exceed SaveData.coin.
    /// </summary>
    public int uiCoinCount = 0;//화면에 표시할 코인의 수.

    public Camera uiCamera;//UI 카메라.
    public Text text_Invincible;//무적 표시 문구.

    /// <summary>
    /// Camera whose orthographic size Awake sets from the screen aspect ratio.
    /// </summary>
    public Camera _mapCamera;//배경 오브젝트들이 보일 카메라

    public GameObject _goal_CoinEffect;//목표 위치.
    public GameObject _parent_Goal_CoinEffect;//목표가 될 게임오브젝트의 부모.
    /// <summary>
    /// Fallback goal position. Awake replaces it with the local position of _goal_CoinEffect after
    /// parenting that object to _parent_Goal_CoinEffect.
    /// </summary>
    private Vector3 goalPosition_CoinEffect = new Vector3(890f, 152f, 0f);

    /* GET */
    //목표 위치.
    public Vector3 GetGoal_CoinEffect { get { return goalPosition_CoinEffect; } }

    /* Ingame Pad */
    public GamePadManager padManager;

    //게임 오버시 재시작을 눌렀는지 여부.
    private bool pressCongraturationButton = false;

    //스테이지 클리어 조건 달성여부
    private bool isClearStage = false;

    //파티타임 여부
    public bool isPartyTime = false;

    //상자 전부 파괴됨.
    public bool isAllBoxBroken = false;

    //게임화면 카메라 제어 스크립트
    public CameraEffect_Controller cameraEffect;

    //보너스 타임 제어용 임시 리스트
    private List<MapSaveUnit> tempMaps;

    //보너스 타임 제어용 임시 보너스 블럭
    private Item_Controller temp_ItemController;

    //보너스 타임에 해당하는 시간
    public float time_BonusTime = 0f;

    //보너스 타임 여부
    public bool isBonusTime = false;
    /// <summary>
    /// Tint used for the blinking phases in DoCheckBonusTime. Between tinted phases the items are
    /// set back to white.
    /// </summary>
    private readonly Color bonusBlinkColor = new Color(0.88f, 0.73f, 0.98f, 1f);//보너스 타임의 점멸 색상
    private float tempAlpha = 1f;//임시 알파값
    /// <summary>
    /// Length in seconds of each white or tinted phase during the bonus-time blink.
    /// </summary>
    private float blinkTerm = 0.15f;//점멸의 턴

    //보너스 타임에 적용될 보너스 아이템 블럭들을 담을 리스트
    private List<Item_Controller> tempBonuses;

    /// <summary>
    /// Name passed to StartCoroutine and StopCoroutine for PlayPartyTime, so it must match that
    /// method's name for the stop to take effect.
    /// </summary>
    readonly string STRING_PlayPartyTime = "PlayPartyTime";


    /// <summary>
    /// Sets the label from GameManager.Instance.test_NoDie and does nothing when no label is
    /// assigned.
    /// </summary>
    public void RefreshInvincibleText()
    {
        if (text_Invincible != null)
        {
            if (GameManager.Instance.test_NoDie == true)
            {
                //무적
                text_Invincible.text = "무적 On";

            }
            else
            {
                //무적 아님
                text_Invincible.text = "무적 off";
            }
        }
    }

    /// <summary>
    /// Flips the global no-die flag and updates the label so the text matches the new value.
    /// </summary>
    public void ToggleInvincible()
    {
        GameManager.Instance.test_NoDie = !GameManager.Instance.test_NoDie;
        RefreshInvincibleText();
    }

    //Static 인스턴스 반환 함수
    static public GamePlayManager Instance
    {
        // Returns the cached instance, then falls back to a scene search, and as a last resort
        // creates a GameObject named StringKeys.GameManagerName with this component. That new
        // component's own Awake also assigns _instance.
        get
        {
            if (_instance == null)
            {
                _instance = (GamePlayManager)FindObjectOfType(typeof(GamePlayManager));
            }
            if (_instance == null)
            {
                GameObject obj = new GameObject();
                obj.name = StringKeys.GameManagerName;
                obj.AddComponent<GamePlayManager>();
                _instance = obj.GetComponent<GamePlayManager>();
            }

            return _instance;
        }
    }//Static 인스턴스 반환 함수

    //이전 상태 반환 함수
    public GameState BeforeState
    {
        get
        {
            return _beforeState;
        }
    }//이전 상태 반환 함수

    public GameState State
    {
        get
        {
            return _state;
        }
    }

    /// <summary>
    /// Claims the singleton and clears the per-scene flags. It loads play-scene sprites only in the
    /// play scene and sizes both cameras to the current screen.
    /// </summary>
    void Awake()
    {
        //인스턴스 초기화
        _instance = this;

        _readyTransition = false;

        _init = false;

        uiCoinCount = 0;

        if(isGamePlayScene)
            GamePlaySceneResources.Instance.LoadSprites();

        if (uiCamera != null)
        {
            // Scales the UI camera with screen width. A width of 1920 gives 7.2, and 1280 gives
            // 1280/1920*7.2 = 4.8.
            uiCamera.orthographicSize = Screen.width / 1920f * 7.2f;
        }

        RefreshInvincibleText();

        if (_goal_CoinEffect != null)
        {
            // Reparenting comes first because the goal position is read as a local position in the
            // parent's space.
            _goal_CoinEffect.transform.SetParent(_parent_Goal_CoinEffect.transform);
            goalPosition_CoinEffect = _goal_CoinEffect.transform.localPosition;
        }

        //카메라 사이즈 조정
        if (_mapCamera != null)
        {
            // Height/width times 13.4, capped at 7.8. For 1080/1920 the result is 0.5625*13.4 =
            // 7.54, which is kept; for 1440/1920 it is 10.05, which is capped to 7.8.
            float tempFloat = (((float)Screen.height) / ((float)Screen.width)) * 13.4f;
            if (tempFloat > 7.8f)
            {
                tempFloat = 7.8f;
            }
            _mapCamera.orthographicSize = tempFloat;
        }
    }//Awake


    /// <summary>
    /// Calls ResetPlayState first so that mode, stage, player count and _init are set before
    /// Game_Init loads the stage.
    /// </summary>
    void Start()
    {
        ResetPlayState();

        
        if (isGamePlayScene == true)
        {
            // The callback sets _readyTransition once the opening transition has finished hiding.
            Transition_Controller.Instance.HideTransition(OnTransitionReady);

            SoundManager.Instance.StopBGM();

            //상태 초기화.
            SetGameState(GameState.Game_Init);

            // Coins are shown only in Classic and Infinity modes; the counter is hidden otherwise.
            if (_gameMode == GameMode.ClassicMode || _gameMode == GameMode.InfinityMode)
            {
                //가지고 있는 코인 갯수 표시
                uiCoinCount = SaveData.coin;

                coinCount.ShowNumber(uiCoinCount);
            }
            else
            {
                coinCount.Hide();
            }
        }
        else
        {
            if(transition_Controller == null)
            {
                tempObj = GameObject.Find(STRING_TransitionImage_GamePlayManager);

                if (tempObj != null)
                {
                    transition_Controller = tempObj.GetComponent<Transition_Controller>();
                }
                tempObj = null;
            }

            //맵 초기화.
            mapData_Controller.LoadStage(CharacterUnlockRules.PickRandomValue(11, 25), 0, false);

            // The demo never passes through Game_Ready, which does this in play, so the freshly
            // loaded map releases its reserve mobs here.
            mapData_Controller.ReleaseEightReserveMobs();
        }
    }//Start

    /// <summary>
    /// Callback from HideTransition that enables auto-pause on application pause.
    /// </summary>
    public void OnTransitionReady()
    {
        _readyTransition = true;
    }

    /// <summary>
    /// All teardown runs inside the transition callback, so it happens after the screen is covered.
    /// It ends with ResetPlayState and Game_Init, the same path as Start.
    /// </summary>
    public void RetryStageFromMenu()
    {
        if (playSceneUIManager != null)
        {
            playSceneUIManager.PlayTransition(() =>
            {
                // Stopping the party coroutine skips its closing steps, so they are repeated here:
                // party mode off, wave timer released and the BGM choice.
                if (isPartyTime == true)
                {
                    StopCoroutine(STRING_PlayPartyTime);

                    //맵 파티타임 종료.
                    mapData_Controller.SetAllPartyMode(false);

                    _isWaitPlayWaveTime = false;
                    isPartyTime = false;

                    if (SoundManager.Instance.audioSource_BGM.isPlaying == true)
                    {
                        if (MapData_Controller.Instance.mobs.Find(x => x.CurrentCondition == MobCondition.Angry) == null)
                            SoundManager.Instance.PlayBGM(bgmKind);
                        else
                            SoundManager.Instance.PlayBGM(List_BGM.BGM_Faster);
                    }
                }

                if (isBonusTime == true)
                {
                    // Stopping the coroutine by name leaves isBonusTime set; ResetPlayState below
                    // clears it.
                    StopCoroutine("DoCheckBonusTime");
                }

                SoundManager.Instance.StopBGM();
                SoundManager.Instance.StopAllEffects();

                //문구 표시 코루틴 제거
                if (playSceneUIManager != null)
                {
                    // Stops the UI manager's running coroutines, which includes text shown on a
                    // delay, before hiding the result and cancelling its transition.
                    playSceneUIManager.StopAllCoroutines();

                    playSceneUIManager.HideResult();

                    playSceneUIManager.CancelTransition();
                }

                if (_gameMode == GameMode.TutorialMode)
                {
                    // Sets the tutorial step to -1 so that Game_Ready's SetStep(0) restarts the
                    // tutorial from its first step.
                    TutorialManager.Instance.SetStep(-1);
                }

                resultManager.StopCoroutines();

                extraSpawn_controller.StopSpawning();
                itemSpawn_controller.StopSpawning();
                coinSpawn_controller.StopSpawning();

                // Pooled objects are cleared and recycled before Game_Init loads the stage again.
                mapData_Controller.ClearMapObjects(false);
                GameResources.RecycleVisibleChildren();

                HideIcon(1);

                SoundManager.Instance.StopBGM();

                // Re-reads mode and stage from GameManager, so a Classic retry restarts at
                // startStage rather than at the stage being played. It also creates a fresh
                // ScoreManager.
                ResetPlayState();

                //상태 초기화.
                SetGameState(GameState.Game_Init);
            });// 캘백 함수 설정
        }
    }

    //초기화 함수
    public void ResetPlayState()
    {
        if(padManager != null)
        {
            padManager.ResetSkillState();
        }

        //웨이브 진행 비활성.
        _isWaitPlayWaveTime = false;

        //파티타임 비활성.
        isPartyTime = false;

        //보너스 타임 비활성.
        isBonusTime = false;

        //게임 클리어 비활성.
        gameClear = false;

        //상자 전부 파괴됨.
        isAllBoxBroken = false;

        //게임 시작 비활성.
        gameStart = false;


        if (mapData_Controller == null)
        {
            mapData_Controller = (MapData_Controller)FindObjectOfType(typeof(MapData_Controller));
        }

        // A new list rather than Clear, so any list reference handed out earlier is not emptied.
        HeartBoxes = new List<Box_Controller>();

        //초기화되었으므로 true 반환
        _init = true;

        //게임 시간 초기화
        _playTime = 0f;

        //몹 상태 평온 설정. 
        mobCondition = MobCondition.Normal;

        // Mode comes from GameManager.selectedMode when it exists; otherwise the previous
        // _gameMode is kept.
        if(GameManager.Instance != null)
            _gameMode = GameManager.Instance.selectedMode;

        if (_gameMode == GameMode.ClassicMode)
        {
            _gameStage = GameManager.Instance.startStage;
        }
        else if (_gameMode == GameMode.PracticeMode)
        {
            _gameStage = GameManager.Instance.selectStage;
        }
        else
        {
            _gameStage = -1;
        }

        //스코어 매니저 초기화.
        scoreManager = new ScoreManager();

        if(isGamePlayScene == true)
        {
            playerCount = 1;
        }
        else
        {
            playerCount = 0;
        }

        if (playSceneUIManager != null)
        {
            playSceneUIManager.ShowStageInfo(SaveData.SelectedCharacter);
        }

        if (button_Pause != null && button_Skip != null)
        {
            // Tutorial entered from the main scene shows Pause. Entered from any other scene it
            // shows Skip, marks the tutorial as played and saves prefs.
            if (GameManager.Instance.selectedMode == GameMode.TutorialMode)
            {
                if (ChangeSceneManager.Instance._beforeScene == SceneKind.Scene_01_Main)
                {
                    button_Skip.SetActive(false);
                    button_Pause.SetActive(true);
                }
                else
                {
                    button_Skip.SetActive(true);
                    button_Pause.SetActive(false);
                    GameManager.Instance.playedTutorial = true;
                    SaveData.SavePrefs();
                }
            }
            else
            {
                button_Skip.SetActive(false);
                button_Pause.SetActive(true);
            }
        }


        if(_continueManager_Classic != null)
        {
            _continueManager_Classic.ResetState();
        }

        if(_continueManager_NotSave != null)
        {
            _continueManager_NotSave.ResetState();
        }
        
    }//ResetPlayState

    //코인 획득
    public void AddTotalCoins(int addCoin)
    {
        SaveData.coin = SaveData.coin + addCoin;
    }//코인 획득

    //코인 n개 획득 시각화
    public void AddUiCoins(int addCoin)
    {
        uiCoinCount = uiCoinCount + addCoin;
        if(uiCoinCount > SaveData.coin)
        {
            uiCoinCount = SaveData.coin;
        }
        coinCount.ShowNumber(uiCoinCount);//코인 획득 연출
    }

    //획득한 코인 갯수 표시
    public void SyncUiCoinsFromTotal()
    {
        uiCoinCount = SaveData.coin;
        coinCount.ShowNumber(uiCoinCount);//코인 획득 연출
    }

    //코인 사용
    public void SpendCoins(int useCoin)
    {
        SaveData.coin = SaveData.coin - useCoin;
        uiCoinCount = SaveData.coin;
        coinCount.ShowNumber(uiCoinCount);
    }

    //코인 사용 유무 체크
    public bool HasEnoughCoins(int useCoin)
    {
        return SaveData.coin >= useCoin;
    }

    //스킵 콜백
    [DoNotRename]
    public void DoSkip()
    {
        //게임 종료.
        ExitStage();
    }

    //일시 정지 콜백
    [DoNotRename]
    public void DoPause()
    {
        // Does nothing while the transition image is still filled, that is, while a screen
        // transition is on screen.
        if (playSceneUIManager.transition_GamePlayManager.GetFillAmount() > 0)
            return;

        if (playSceneUIManager != null)
        {
            playSceneUIManager.StopCountAnimation();
        }

        object_Pause.SetActive(true);

        if (button_Pause != null)
        {
            button_Pause.SetActive(false);
        }

        // A second pause keeps the original _beforeState, so resume returns to the real state and
        // not to Game_Pause.
        if (_state != GameState.Game_Pause)
        {
            _beforeState = _state;
        }

        //상태 일시정지로 변경
        _state = GameState.Game_Pause;

        SoundManager.Instance.PauseAll();

        // Clears held directions so the character does not keep moving after resume.
        mapData_Controller.userCharacter.ClearDirections();

        //게임 정지.
        Time.timeScale = 0f;
    }//일시 정지 콜백

    //일시 정지 해제 콜백
    public void ResumeFromPause()
    {
        //게임 재개.
        Time.timeScale = 1f;

        object_Pause.SetActive(false);

        if (button_Pause != null)
        {
            button_Pause.SetActive(true);
        }

        //상태 복귀.
        _state = _beforeState;

        // A pause made from the continue screen resumes into play, because Game_Continue has no
        // CheckState branch to move it on.
        if (_state == GameState.Game_Continue)
            _state = GameState.Game_Play;

        SoundManager.Instance.ResumeAll();
    }//일시 정지 해제 콜백

    //일시정지 버튼 표시.
    public void ShowPauseButton()
    {
        if (button_Pause != null)
        {
            button_Pause.SetActive(true);
        }
    }

    /// <summary>
    /// Collects each of the five extra item types once for player 1. Whether this completes a set,
    /// with the revive and stun that follow, is decided by scoreManager.CollectExtraItem.
    /// </summary>
    public void GrantAllExtraItems()
    {
        CollectExtraItem(1, ItemType.Item_Extra_E);
        CollectExtraItem(1, ItemType.Item_Extra_X);
        CollectExtraItem(1, ItemType.Item_Extra_T);
        CollectExtraItem(1, ItemType.Item_Extra_R);
        CollectExtraItem(1, ItemType.Item_Extra_A);
    }

    //화면 전환 후 데모 맵 재설정 함수.
    public void PlayTransitionThenReset()
    {
        transition_Controller.ShowTransition(DoTransition);
    }

    /// <summary>
    /// Clears the demo map, loads a stage chosen by PickRandomValue(11, 25) with no players,
    /// releases its mobs and uncovers the screen.
    /// </summary>
    void DoTransition()
    {
        mapData_Controller.ClearMapObjects(false);
        GameResources.RecycleVisibleChildren();
        mapData_Controller.LoadStage(CharacterUnlockRules.PickRandomValue(11, 25), 0, false);
        mapData_Controller.ReleaseEightReserveMobs();
        transition_Controller.HideTransition();
    }

    /// <summary>
    /// Auto-pauses when the application is sent to the background. This is skipped in Tutorial
    /// mode, before the opening transition is ready, in states other than Init, Ready, Play or
    /// Pause, while the pause screen is already open, and while a transition is filled. Nothing
    /// here resumes when the application returns (pauseState false).
    /// </summary>
    void OnApplicationPause(bool pauseState)
    {
        //플레이씬이면
        if (isGamePlayScene == true)
        {
            if (_gameMode == GameMode.TutorialMode)
            {
                return;
            }

            //pause가 실행된 시점에 해당 씬이 돌고 있을 시
            if (pauseState && _readyTransition == true)
            {
                if (_state == GameState.Game_Init || _state == GameState.Game_Ready || _state == GameState.Game_Play || _state == GameState.Game_Pause)
                {
                    if (object_Pause.activeSelf == false && playSceneUIManager.transition_GamePlayManager.GetFillAmount() == 0)
                    {
                        DoPause();//알아서 pause 처리
                        return;
                    }
                }
            }
        }
    }//-- void OnApplicationPause(bool pauseState)

    /// <summary>
    /// In the play scene it waits for _init and then runs the state machine each frame. In the demo
    /// it counts time and reloads the map every 50 seconds.
    /// </summary>
    void Update()
    {
        if (isGamePlayScene == true)
        {
            //초기화 되지 않은 상태라면
            if (_init == false)
            {
                return;
            }

            //초기화 되었으므로 게임 로직 수행
            CheckState();
        }
        //플레이씬이 아니면
        else
        {
            _playTime += Time.deltaTime;//시간 누적.

            //50초가 지났으면.
            if (_playTime >= 50f)
            {
                _playTime = 0f;//시간 리셋.
                // HeartBoxes is emptied so partial heart-box sets do not carry into the next demo
                // map.
                HeartBoxes.Clear();

                PlayTransitionThenReset();
            }
        }
    }//Update

    //스테이지 표시 변경.
    public void ShowStageNumber(int wave)
    {
        if (playSceneUIManager != null)
        {
            playSceneUIManager.SetStageInfo(wave);
        }
    }

    //웨이브 표시 변경.
    public void ShowWaveNumber(int wave)
    {
        if (playSceneUIManager != null)
        {
            playSceneUIManager.SetInfinityWave(wave);

            if (wave > 0)
            {
                playSceneUIManager.ShowWaveCount(wave);
            }
        }
    }

    //INGAME 게임 상태 변경 함수.
    public void SetGameState(GameState change)
    {
        //상태 설정
        _state = change;

        //초기화 상태일 경우.
        if (_state == GameState.Game_Init)
        {
            // Game_Init waits _waitTime (1 s) in CheckState before moving to Game_Ready.
            _time = 0f;

            _waitTime = 1f;

            _playWaveTime = 0f;

            gameStart = false;

            _isWaitPlayWaveTime = false;

            isAllBoxBroken = false;

            //몹 속성을 평범으로 초기화
            mobCondition = MobCondition.Normal;

            HeartBoxes.Clear();

            // Forces a garbage collection during the stage load, while the opening transition
            // covers the screen.
            System.GC.Collect();
            
            
            //무한 모드인 경우
            if (_gameMode == GameMode.InfinityMode)
            {
                ShowWaveNumber(0);

                // Infinity mode stops any running waves before starting new ones, so a retry does
                // not stack two wave runs.
                mobSpawnManager.StopWaves();

                mobSpawnManager.StartWaves();
            }
            //클래식 모드, 연습모드인 경우.
            else if (_gameMode == GameMode.ClassicMode || _gameMode == GameMode.PracticeMode)
            {
                ShowStageNumber(_gameStage);
            }

            //게임 스테이지 맵 초기화
            if (mapData_Controller.LoadStage(_gameStage, playerCount, false) == false)
            {
                //맵 초기화 실패팝업

                PopUpManager.Instance.ShowPopup("Error", () =>
                {
                    //스테이지 종료
                    ExitStage();
                });
            }

            // Takes the stage's BGM from the loaded map. Game_Play and the BGM restoration after
            // party or bonus time use this value.
            bgmKind = mapData_Controller._bgm;

            if(playSceneUIManager != null)
            {
                //시작 연출
                playSceneUIManager.PlayTransitionIn();
            }

            SoundManager.Instance.PlayEffect(List_EffectSound.EffectStart);
        }
        else if (_state == GameState.Game_Ready)
        {
            // The tutorial starts at once and CheckState moves it through its steps on input, with
            // no 3-second wait. Other modes show Ready and play the voice matching
            // CharacterUnlockRules.defaultLanguage.
            if (_gameMode == GameMode.TutorialMode)
            {
                gameStart = true;
                _tutorialManager.SetStep(0);
            }
            else
            {
                if (button_Pause != null)
                {
                    button_Pause.SetActive(true);
                }

                //게임 준비 시각화
                if (playSceneUIManager != null)
                {
                    playSceneUIManager.ShowReady();
                }

                if (CharacterUnlockRules.defaultLanguage == SystemLanguage.Japanese)
                {
                    SoundManager.Instance.PlayGameStateEffect(List_EffectSound.japanese_GameReady);
                }
                else
                {
                    SoundManager.Instance.PlayGameStateEffect(List_EffectSound.GameReady);
                }
            }

            if (_gameMode == GameMode.ClassicMode || _gameMode == GameMode.PracticeMode)
            {
                if (playSceneUIManager != null)
                {
                    playSceneUIManager.ShowStageCount(_gameStage);
                }

                // Classic reports _gameStage through SaveData.ReportStageCleared when the stage
                // begins, at Ready, before it is played.
                if (_gameMode == GameMode.ClassicMode)
                {
                    SaveData.ReportStageCleared(_gameStage);
                }
            }

            _time = 0f;
            // Game_Ready waits 3 s in CheckState (outside the tutorial) before Game_Play. The mobs
            // are released at once.
            _waitTime = 3f;

            mapData_Controller.ReleaseEightReserveMobs();
        }
        else if (_state == GameState.Game_Play)
        {
            // Restarts spawners and music and sets gameStart. Extra and coin spawners run only in
            // Classic and Infinity, while the item spawner runs in every mode.
            _time = 0f;

            if (_gameMode == GameMode.ClassicMode || _gameMode == GameMode.InfinityMode)
            {
                extraSpawn_controller.Restart();
                coinSpawn_controller.Restart();
            }

            itemSpawn_controller.Restart();

            SoundManager.Instance.PlayBGM(bgmKind);

            gameStart = true;
        }
        else if (_state == GameState.Game_Clear)
        {
            // StopAllCoroutines also ends the party, bonus and stun coroutines, so their flags and
            // map party mode are reset by hand below.
            StopAllCoroutines();

            //클리어시 파티타임일 경우
            if (isPartyTime)
            {
                //맵 파티타임 종료.
                mapData_Controller.SetAllPartyMode(false);

                _isWaitPlayWaveTime = false;
                isPartyTime = false;
            }
            if (isBonusTime == true)
            {
                isBonusTime = false;
                StopCoroutine("DoCheckBonusTime");
            }


            extraSpawn_controller.StopSpawning();
            itemSpawn_controller.StopSpawning();
            coinSpawn_controller.StopSpawning();

            SoundManager.Instance.StopBGM();

            //클래식 모드인 경우
            if (_gameMode == GameMode.ClassicMode)
            {
                SaveData.ReportClassicStage(_gameStage);

                //마지막 스테이지 클리어시 승리
                if (_gameStage == GameConfig.MaxMapValue)
                {
                    gameClear = true;

                    tempInt = scoreManager._life_1p * 50000;
                    scoreManager.AddBonusScore(tempInt);
                }
                else
                {
                    gameClear = false;

                    if (CharacterUnlockRules.defaultLanguage == SystemLanguage.Japanese)
                    {
                        SoundManager.Instance.PlayGameStateEffect(List_EffectSound.japanese_GameClear);
                    }
                    else
                    {
                        SoundManager.Instance.PlayGameStateEffect(List_EffectSound.GameClear);
                    }
                    if (playSceneUIManager != null)
                    {
                        playSceneUIManager.ShowClear(false);
                    }
                }
                // Time bonus is stage*500*(60 - wave time)/60, truncated, and 0 from 60 s on.
                // Stage 8 cleared at 30 s gives 8*500*0.5 = 2000.
                if (60 - _playWaveTime > 0)
                {
                    tempInt = (int)(_gameStage * 500.0f * ((60 - _playWaveTime) / 60));
                }
                else
                {
                    tempInt = 0;
                }
                scoreManager.AddBonusScore(tempInt);
            }
            //플랙티스 모드인 경우
            else if (_gameMode == GameMode.PracticeMode)
            {
                if (CharacterUnlockRules.defaultLanguage == SystemLanguage.Japanese)
                {
                    SoundManager.Instance.PlayGameStateEffect(List_EffectSound.japanese_GameClear);
                }
                else
                {
                    SoundManager.Instance.PlayGameStateEffect(List_EffectSound.GameClear);
                }
                if (playSceneUIManager != null)
                {
                    playSceneUIManager.ShowClear(false);
                }
            }

            // The player is made invincible while Game_Clear waits its 2 s, so nothing can kill
            // them in that gap.
            mapData_Controller.userCharacter.StartInvincibleTimer();

            _time = 0f;
        }
        else if (_state == GameState.Game_Review)
        {
            // Shows the review prompt. CheckState then polls the review manager's OK and cancel
            // flags.
            _reviewManager.Show();
        }
        else if (_state == GameState.Game_Congraturation)
        {
            // Restarts the timer that delays the continue button and clears the earlier button
            // press.
            _time = 0f;
            pressCongraturationButton = false;
            if (playSceneUIManager != null)
            {
                playSceneUIManager.PlayCongratulation();
            }
        }
        else if (_state == GameState.Game_Continue)
        {
            //게임 정지.
            Time.timeScale = 0f;

            SoundManager.Instance.PauseAll();

            if (button_Pause != null)
            {
                button_Pause.SetActive(false);
            }

            // Stores Game_Continue so that a pause and resume during the continue screen maps back
            // to Game_Play.
            _beforeState = _state;

            // Classic refreshes the Classic continue UI; every other mode uses the continue
            // manager that does not save.
            if (_gameMode == GameMode.ClassicMode)
            {
                _continueManager_Classic.RefreshContinueUI();
            }
            else
            {
                _continueManager_NotSave.RefreshContinueUI();
            }
        }
        else if (_state == GameState.Game_Over)
        {
            // Stops music, coroutines, party time and spawners, shows the fail UI and plays the
            // game-over voice. Classic and Infinity call ShowFail(true); other modes call
            // ShowFail(false).
            if (button_Pause != null)
            {
                button_Pause.SetActive(false);
            }

            SoundManager.Instance.StopBGM();

            StopAllCoroutines();

            if (isPartyTime)
            {
                //맵 파티타임 종료.
                mapData_Controller.SetAllPartyMode(false);

                _isWaitPlayWaveTime = false;
                isPartyTime = false;
            }

            gameStart = false;

            if (_gameMode == GameMode.InfinityMode)
            {
                //무한 모드의 경우 몹 스폰 중지.
                mobSpawnManager.StopWaves();

                //결과
                if (playSceneUIManager != null)
                {
                    playSceneUIManager.ShowFail(true);
                }
            }
            else if (_gameMode == GameMode.ClassicMode)
            {
                //결과
                if (playSceneUIManager != null)
                {
                    playSceneUIManager.ShowFail(true);
                }
            }
            else
            {
                //결과
                if (playSceneUIManager != null)
                {
                    playSceneUIManager.ShowFail(false);
                }
            }

            //게임 오버 보이스 출력.
            if (CharacterUnlockRules.defaultLanguage == SystemLanguage.Japanese)
            {
                SoundManager.Instance.PlayGameStateEffect(List_EffectSound.japanese_GameOver);
            }
            else
            {
                SoundManager.Instance.PlayGameStateEffect(List_EffectSound.GameOver);
            }

            itemSpawn_controller.StopSpawning();
            extraSpawn_controller.StopSpawning();
            coinSpawn_controller.StopSpawning();

            // Forces the player character's death if it is in a ghost state, so the game-over
            // state holds.
            mapData_Controller.userCharacter.ForceDeadIfGhost();

            _time = 0f;

            ResetMapState();

            // Writes PlayerPrefs now so progress reported during the run is stored even if the
            // application closes on the fail screen.
            PlayerPrefs.Save();
        }
        else if (_state == GameState.Game_Result)
        {
            //버튼 비활성화
            if (button_Pause != null)
            {
                button_Pause.SetActive(false);
            }
            
            if (playSceneUIManager != null)
            {
                //결과창 표시
                playSceneUIManager.ShowResult(gameClear);
            }
            
            // Hands the whole ScoreManager to the result manager, which reads the final totals
            // from it.
            resultManager.ShowResult(scoreManager);
        }
        else if (_state == GameState.Transition)
        {
            if (button_Pause != null)
            {
                button_Pause.SetActive(false);
            }

            _time = 0f;

            if (_gameMode == GameMode.PracticeMode)
            {
                ExitStage();
            }
            else if (_gameMode == GameMode.TutorialMode)
            {
                if(gameClear == true)
                {
                    ExitStage();
                }
                else
                {
                    RetryStageFromMenu();
                }
            }
            else if (playSceneUIManager != null)
            {
                //클래식/무한 모드인 경우 화면 전환 후 다시 초기화
                playSceneUIManager.PlayTransition(() =>
                {
                    if (_gameMode != GameMode.PracticeMode)
                    {
                        //표시했던 문구들 모두 비활성화
                        if (playSceneUIManager != null)
                        {
                            playSceneUIManager.ResetUI();
                        }
                        SetGameState(GameState.Game_Init);
                    }
                });
            }
        }
    }//INGAME 게임 상태 변경 함수.

    /* GamePlay */
    //웨이브 클리어 처리 함수
    public void FinishInfinityWave()
    {
        scoreManager.AddWave();

        if(60-_playWaveTime > 0)
        {
            tempInt = (int)((scoreManager._waveCount-1) * 300.0f * ((60 - _playWaveTime) / 60));
        }
        else
        {
            tempInt = 0;
        }
        
        scoreManager.AddBonusScore(tempInt);

        extraSpawn_controller.StartSpawning();
        itemSpawn_controller.StartSpawning();
        coinSpawn_controller.StartSpawning();

        mobCondition = MobCondition.Normal;

        _playWaveTime = 0f;

        SoundManager.Instance.PlayEffect(List_EffectSound.InfiniteWave);
    }

    //상태에 따른 함수를 호출하는 함수
    void CheckState()
    {
        //초기화 상태라면
        if (_state == GameState.Game_Init)
        {

            _time += Time.deltaTime;

            //초기화 시간이 끝났다면
            if (_time >= _waitTime)
            {
                //게임 준비 화면 실행.
                SetGameState(GameState.Game_Ready);
            }
        }
        //준비 상태
        else if(_state == GameState.Game_Ready)
        {
            if (_gameMode == GameMode.TutorialMode)
            {
                // Tutorial steps: 0 to 1 and 1 to 2 on any key, 2 to 3 on any key, 3 to 4 once the
                // player stands on the map unit at (-2, 0, 0), 4 to 5 once the stage is cleared,
                // and 5 to a won Game_Clear on any key.
                if (_tutorialManager._index == 0 || _tutorialManager._index == 1)
                {
                    if (Input.anyKeyDown)
                    {
                        _tutorialManager.SetStep(_tutorialManager._index + 1);
                    }
                }
                else if (_tutorialManager._index == 2)
                {
                    if (Input.anyKeyDown)
                    {
                        _tutorialManager.SetStep(3);
                    }
                }
                else if (_tutorialManager._index == 3)
                {
                    if (mapData_Controller.userCharacter.currentMapUnit.position == new Vector3(-2f, 0f, 0f))
                    {
                        _tutorialManager.SetStep(4);
                    }
                }
                else if (_tutorialManager._index == 4)
                {
                    if (IsStageCleared())
                    {
                        _tutorialManager.SetStep(5);
                    }
                }
                else if (_tutorialManager._index == 5)
                {
                    if (Input.anyKeyDown)
                    {
                        gameClear = true;
                        SetGameState(GameState.Game_Clear);
                    }
                }
            }
            else
            {
                _time += Time.deltaTime;

                //시작 준비 대기 시간이 끝나면
                if (_time >= _waitTime)
                {
                    SetGameState(GameState.Game_Play);
                }
            }
        }
        //게임 플레이 상태.
        else if (_state == GameState.Game_Play)
        {
            _playTime += Time.deltaTime;//시간 누적.

            if (_isWaitPlayWaveTime == false)
                _playWaveTime += Time.deltaTime;

            // Mobs turn angry once per stage, when unpaused wave time reaches angryTime or at most
            // 5 non-candy boxes remain, and only while mobs exist. Only Game_Init and
            // FinishInfinityWave set them back to Normal.
            if(mobCondition == MobCondition.Normal)
            {
                //몹들의 분노치 시간을 찍었으면 분노시간으로 설정함.
                if (_playWaveTime >= angryTime || mapData_Controller.CountNonCandyBoxes() <= 5)
                {
                    //몹이 아직 존재한다면
                    if (mapData_Controller.mobs.Count > 0)
                    {
                        SoundManager.Instance.PlayUniqueEffect(List_EffectSound.MobAngry);
                        SoundManager.Instance.PlayBGM(List_BGM.BGM_Faster);

                        mobCondition = MobCondition.Angry;

                        if (playSceneUIManager != null)
                        {
                            //문구 표시.
                            playSceneUIManager.PlayHurryUpEffect();
                        }
                    }
                }
            }

            //무한 모드가 아닌 경우
            if (_gameMode != GameMode.InfinityMode)
            {
                //클리어 조건이 성립
                if (IsStageCleared())
                {
                    _time += Time.deltaTime;

                    //스테이지가 최종 스테이지면
                    if (_gameStage == GameConfig.MaxMapValue)
                    {
                        //게임 오버 처리가 되었으면
                        if (CheckContinueOrGameOver())
                        {
                            return;
                        }
                        else
                        {
                            SetGameState(GameState.Game_Clear);
                        }
                    }
                    //최종 스테이지가 아니면
                    else
                    {
                        //2초가 지났으면.
                        if (_time >= 2f)
                        {
                            //이동하는 젤리가 없고
                            if (MapData_Controller.Instance.boxes.Find(x => x._type == BoxType.Box_Jelly && x.GetState == BoxState.Move) == null)
                            {
                                //게임 오버 처리가 되지 않았다면.
                                if (CheckContinueOrGameOver() == false)
                                {
                                    SetGameState(GameState.Game_Clear);
                                }
                            }
                        }
                    }
                }
                else
                {
                    _time = 0f;
                }
            }
        }
        //게임 클리어 상태.
        else if (_state == GameState.Game_Clear)
        {
            //대기시간 누적
            _time += Time.deltaTime;

            //클리어 했거나 대기시간이 끝나면.
            if (gameClear == true || _time >= 2.0f)
            {
                //클래식 모드인 경우.
                if (_gameMode == GameMode.ClassicMode)
                {
                    //클래식 최대 스테이지
                    if (_gameStage >= GameConfig.MaxMapValue)
                    {
                        SoundManager.Instance.PlayEffect(List_EffectSound.Congraturation_FireWork_Star);
                        SoundManager.Instance.PlayCongratulationBGM();
                        SetGameState(GameState.Game_Congraturation);
                    }
                    else
                    {
                        //리뷰를 하지 않음
                        if (SaveData.ReviewGameDone == false)
                        {
                            //프로그래스에 따른 리뷰 팝업 요청 기능
                            if (_gameStage == 4 && SaveData.ReviewPopupCountClassic == 0 || (_gameStage == 10 && SaveData.ReviewPopupCountClassic == 1) || (_gameStage == 15 && SaveData.ReviewPopupCountClassic == 2) || (_gameStage == 20 && SaveData.ReviewPopupCountClassic >= 3))
                            {
                                SaveData.ReviewPopupCountClassic = SaveData.ReviewPopupCountClassic + 1;

                                SetGameState(GameState.Game_Review);
                            }
                            else
                            {
                                //게임 레벨을 하나 올림.
                                _gameStage++;
                                SetGameState(GameState.Transition);
                            }
                        }
                        else
                        {
                            //게임 레벨을 하나 올림.
                            _gameStage++;
                            SetGameState(GameState.Transition);
                        }
                    }
                }
                //플랙티스 모드인 경우
                else if(_gameMode == GameMode.PracticeMode || _gameMode == GameMode.TutorialMode)
                {
                    gameClear = true;
                    SetGameState(GameState.Transition);
                }
                else
                {
                    GameResources.RecycleVisibleChildren();
                    SetGameState(GameState.Game_Result);
                }
            }
        }//if (_state == GameState.Game_Clear)
        //리뷰 진행 상태
        else if (_state == GameState.Game_Review)
        {
            //리뷰 오케이
            if (_reviewManager._isReviewOK == true)
            {
                //클래식 모드인 경우
                if (_gameMode == GameMode.ClassicMode)
                {
                    //게임 레벨을 하나 올림.
                    _gameStage++;
                    SetGameState(GameState.Transition);
                }
                else
                {
                    _state = GameState.Game_Play;
                    mobSpawnManager.isStart = true;
                    mobSpawnManager.FastForwardToWave();
                }
            }
            //리뷰 캔슬
            else if (_reviewManager._isReviewCancel == true)
            {
                //클래식 모드인 경우
                if (_gameMode == GameMode.ClassicMode)
                {
                    //게임 레벨을 하나 올림.
                    _gameStage++;
                    SetGameState(GameState.Transition);
                }
                else
                {
                    _state = GameState.Game_Play;
                    mobSpawnManager.isStart = true;
                    mobSpawnManager.FastForwardToWave();
                }
            }
        }
        //축하 상태
        else if (_state == GameState.Game_Congraturation)
        {
            if(pressCongraturationButton == false)
            {
                if(playSceneUIManager.IsCongratulationButtonActive() == false)
                {
                    _time += Time.deltaTime;

                    //5초가 지났으면.
                    if (_time >= 5f)
                    {
                        playSceneUIManager.ShowCongratulationButton();
                    }
                }
                else if (Input.GetKeyDown(KeyCode.Z) || Input.GetKeyDown(KeyCode.Escape))
                {
                    PressCongraturationButton();
                }
            }
            else
            {                
                _time += Time.deltaTime;

                //0.5초가 지났으면
                if (_time >= 0.5f)
                {
                    playSceneUIManager.HideCongratulation();
                    playSceneUIManager.HideCongratulationButton();
                    SetGameState(GameState.Game_Result);
                }
            }
        }
        //게임 오버 상태.
        else if (_state == GameState.Game_Over)
        {
            _time += Time.deltaTime;

            if (_time >= 2f)
            {
                //연습 모드인 경우
                if (_gameMode == GameMode.PracticeMode)
                {
                    SetGameState(GameState.Transition);
                }
                else if (_gameMode == GameMode.TutorialMode)
                {
                    SetGameState(GameState.Transition);
                }
                else //모든 경우에서
                {
                    SetGameState(GameState.Game_Result);

                    GameResources.RecycleVisibleChildren();
                }
            }
        }
    }//void CheckState()

    //축하 화면에서 결과로 전환시 호출
    [DoNotRename]
    public void PressCongraturationButton()
    {
        if (playSceneUIManager.IsCongratulationButtonActive() == true)
        {
            pressCongraturationButton = true;
            _time = 0f;
        }
    }

    //스테이지 종료 함수.
    public void ExitStage()
    {
        Transition_Controller.Instance.ShowTransition(ReturnToSelectScene);
        mapData_Controller.StopAllMobCoroutines();
    }

    //정리 후 씬 이동 함수.
    public void ReturnToSelectScene()
    {
        SoundManager.Instance.StopBGM();
        SoundManager.Instance.StopAllEffects();

        mapData_Controller.ClearMapObjects(true);

        if(playSceneUIManager != null)
        {
            playSceneUIManager.ResetUI();
            playSceneUIManager.ui_Canvas.SetActive(false);
        }

        GameResources.RecycleVisibleChildren();
        GamePlaySceneResources.Instance.ReleaseSprites();
        
        if (_gameMode == GameMode.ClassicMode || _gameMode == GameMode.InfinityMode)
        {
            GpgsManager.Inst.ReportAllProgress();
        }

        SaveData.SavePrefs();

        if (_gameMode == GameMode.PracticeMode)
        {
            ChangeSceneManager.Instance.LoadScene(SceneKind.Scene_03_StageSelect, true);
        }
        else
        {
            ChangeSceneManager.Instance.LoadScene(SceneKind.Scene_01_Main, true);
        }

        _gameMode = GameMode.None;
    }//UI 및 맵 정리 후 씬 이동

    //플레이 시간 누적
    public void AddPlayTime(int playerID, float addTime)
    {
        scoreManager._playTime_1P += addTime;
    }

    //플레이 시간 동기화.
    public void SyncPlayTime(int p_ID)
    {
        scoreManager._playTime_1P = _playTime;
    }

    //라이프가 없으면 컨티뉴 또는 게임 오버로 전환
    public bool CheckContinueOrGameOver()
    {
        if (playerCount == 1 && GetLife(1) == 0)
        {
            if ((_gameMode == GameMode.ClassicMode && _continueManager_Classic.CanContinue()) || (_gameMode != GameMode.ClassicMode && _continueManager_NotSave.CanContinue()))
            {
                SetGameState(GameState.Game_Continue);
            }
            else
            {
                SetGameState(GameState.Game_Over);
            }
            return true;
        }

        return false;
    }

    //스테이지 클리어 조건 달성 체크
    public bool IsStageCleared()
    {
        return isClearStage;
    }

    //하트 상자를 목록에서 제거함.
    public void RemoveHeartBox(Box_Controller bonusBlock)
    {
        if (HeartBoxes.Count == 3)
        {
            return;
        }

        //목록에 들어있을 경우.
        if (HeartBoxes.Contains(bonusBlock) == true)
        {
            //같은 블럭들의 플래그를 false로 변경.
            for (int i = 0; i < HeartBoxes.Count; i++)
            {
                HeartBoxes[i].SetOnHeartBox(false);
            }

            //목록을 비움.
            HeartBoxes.Clear();
        }
    }

    //파티 타임 시작.
    public void SetPartyTime(float time)
    {
        SoundManager.Instance.Vibrate();

        //플레이 상태가 아니면은 함수 탈출
        if (Instance.State != GameState.Game_Play) return;

        //연출
        SoundManager.Instance.PlayEffect(List_EffectSound.PartyTime);
        SoundManager.Instance.PlayEffect(List_EffectSound.EffectFeverVoice);
        SoundManager.Instance.PlayBGM(List_BGM.BGM_PartyTime);

        if (isAllBoxBroken == true && time == 0.0f)
        {
            // Stopping before starting resets the running party, so the new duration counts from
            // now.
            StopCoroutine(STRING_PlayPartyTime);
            StartCoroutine(STRING_PlayPartyTime, 0f);
        }
        else if (isAllBoxBroken == false && time > 0.0f)
        {
            StopCoroutine(STRING_PlayPartyTime);
            StartCoroutine(STRING_PlayPartyTime, time);
        }

        SoundManager.Instance.Vibrate();
    }

    //하트 상자 등록
    public void RegisterHeartBoxes(List<Box_Controller> blocks)
    {
        if (HeartBoxes.Count < 3)
        {
            for (int i = 0; i < blocks.Count; i++)
            {
                if (HeartBoxes.Contains(blocks[i]) == false)
                {
                    HeartBoxes.Add(blocks[i]);
                }
            }

            //3개가 모였으면
            if (HeartBoxes.Count == 3)
            {
                if (Instance.State == GameState.Game_Play)
                {
                    SoundManager.Instance.PlayEffect(List_EffectSound.CandyStop);
                }

                //파티타임 가동
                SetPartyTime(CharacterUnlockRules.partyTimeLength);

                AddScore(1, 3000);
                SaveData.AddCandyBoxUses(1);

                //점수 표시 이펙트
                if (CharacterUnlockRules.defaultLanguage == SystemLanguage.Korean)
                {
                    // Score popup prefab chosen by CharacterUnlockRules.defaultLanguage. Korean
                    // and Japanese have their own; every other language uses
                    // StringKeys.ScorePoint.
                    tempObj = GameResources.SpawnFromPool(StringKeys.ScorePointKor);
                }
                else if (CharacterUnlockRules.defaultLanguage == SystemLanguage.Japanese)
                {
                    tempObj = GameResources.SpawnFromPool(StringKeys.ScorePointJp);
                }
                else if (CharacterUnlockRules.defaultLanguage == SystemLanguage.German)
                {
                    tempObj = GameResources.SpawnFromPool(StringKeys.ScorePoint);
                }
                else
                {
                    tempObj = GameResources.SpawnFromPool(StringKeys.ScorePoint);
                }
                tempObj.transform.position = HeartBoxes[0].transform.position;
                tempObj.GetComponent<ScorePointManager>().ShowPoint(3000, 0);
                tempObj = null;

                SoundManager.Instance.PlayEffect(List_EffectSound.CandyEffect);

                //상자 깨뜨릴 때 이펙트 효과 주기
                for (int i = 0; i < HeartBoxes.Count; i++)
                {
                    if (effect_PartyTime.Length > i)
                    {
                        effect_PartyTime[i].gameObject.transform.position = HeartBoxes[i].GetTransform.position + new Vector3(0, 5f, 0);
                        effect_PartyTime[i].SpawnFromPool();
                    }
                    HeartBoxes[i].BreakBox();
                    // Outside Infinity mode the three boxes stay in the list, so further
                    // registration and RemoveHeartBox do nothing until Game_Init empties it.
                    // Infinity empties the list so a new set can form.
                    if(_gameMode != GameMode.InfinityMode)
                        HeartBoxes[i].SetOnHeartBox(false);
                }

                if (_gameMode == GameMode.InfinityMode)
                {
                    HeartBoxes.Clear();
                }
            }
            else if (HeartBoxes.Count >= 2)
            {
                if (Instance.State == GameState.Game_Play)
                {
                    SoundManager.Instance.PlayEffect(List_EffectSound.CandyStop);
                }

                for (int i = 0; i < blocks.Count; i++)
                {
                    blocks[i].PlayCandyCircleEffect();
                    blocks[i].SetOnHeartBox(true);
                }
            }
        }
    }

    //현재 스테이지의 모든 보너스 블럭을 획득하는 함수
    public void Do_Clear_ThisStage_AllBonusBox()
    {
        if (CharacterUnlockRules.defaultLanguage == SystemLanguage.Korean)
        {
            tempObj = GameResources.SpawnFromPool(StringKeys.ScorePointKor);
        }
        else if (CharacterUnlockRules.defaultLanguage == SystemLanguage.Japanese)
        {
            tempObj = GameResources.SpawnFromPool(StringKeys.ScorePointJp);
        }
        else if (CharacterUnlockRules.defaultLanguage == SystemLanguage.German)
        {
            tempObj = GameResources.SpawnFromPool(StringKeys.ScorePoint);
        }
        else
        {
            tempObj = GameResources.SpawnFromPool(StringKeys.ScorePoint);
        }

        tempObj.transform.position = mapData_Controller.userCharacter.transform.position + new Vector3(0, 3f, 0);
        tempObj.GetComponent<ScorePointManager>().ShowPoint(5000, 0);
        tempObj = null;

        AddScore(1, 5000);
        isAllBoxBroken = true;

        SetPartyTime(0f);
    }//


    /// <summary>
    /// 파티 타임 코루틴 함수.
    /// </summary>
    /// <param name="t">파티 타임 시간(0이면 종료하지 않음).</param>
    IEnumerator PlayPartyTime(float t)
    {
        //맵 파티타임 연출.
        mapData_Controller.SetAllPartyMode(true);

        //웨이브 진행 비활성.
        _isWaitPlayWaveTime = true;

        //파티타임 활성.
        isPartyTime = true;

        time_PartyTime = 0f;

        if (t == 0f) { yield break; }

        while (time_PartyTime < t)//경과 시간보다 시간이 지나면 종료
        {
            time_PartyTime += Time.deltaTime;
            yield return null;
        }

        //맵 파티타임 종료.
        mapData_Controller.SetAllPartyMode(false);

        _isWaitPlayWaveTime = false;
        isPartyTime = false;

        // Music is restored only if BGM is playing: the faster track if any mob is angry, the
        // bonus track resumed at time_BonusTime during bonus time (unless already playing), and
        // otherwise the stage track.
        if (SoundManager.Instance.audioSource_BGM.isPlaying == true)
        {
            if (MapData_Controller.Instance.mobs.Find(x => x.CurrentCondition == MobCondition.Angry) == null)
            {
                if(isBonusTime == false)
                    SoundManager.Instance.PlayBGM(bgmKind);
                else
                {
                    if(SoundManager.Instance.audioSource_BGM.clip != SoundManager.Instance.list_BGM[List_BGM.BGM_BonusTime])
                        SoundManager.Instance.PlayBGM(List_BGM.BGM_BonusTime, time_BonusTime);
                }
            }
            else
                SoundManager.Instance.PlayBGM(List_BGM.BGM_Faster);
        }
    }//파티 타임 코루틴 함수.

    //카메라 흔들림 재시작.
    public void ShakeCamera()
    {
        cameraEffect.RestartShake();
    }

    //카메라 흔들림 정지.
    public void ResetCamera()
    {
        cameraEffect.StopShake();
    }

    //맵 상태 초기화.
    public void ResetMapState()
    {
        // Called from Game_Over to run CeremonyAllMobs on every mob.
        mapData_Controller.CeremonyAllMobs();
    }

    /// <summary>
    /// Coroutine name for the stun wait; it must match WaitStunAllMob.
    /// </summary>
    private readonly string STRING_WaitStunAllMob = "WaitStunAllMob";

    /// <summary>
    /// Stuns every mob and restarts the wait, so overlapping stuns hold the wave timer until
    /// stunTime after the latest call.
    /// </summary>
    public void StunAllMobs(float stunTime)
    {
        mapData_Controller.StunMobs(stunTime);

        //몹 스턴 대기
        StopCoroutine(STRING_WaitStunAllMob);
        StartCoroutine(STRING_WaitStunAllMob, stunTime);
    }

    /// <summary>
    /// Holds the wave timer for stunTime scaled seconds. It then returns the flag to isPartyTime,
    /// so a running party keeps the timer frozen.
    /// </summary>
    IEnumerator WaitStunAllMob(float stunTime)
    {
        _isWaitPlayWaveTime = true;
        yield return new WaitForSeconds(stunTime);//몹 스턴 시간
        _isWaitPlayWaveTime = isPartyTime;
    }

    /// <summary>
    /// 플레이어의 점수 획득 함수.
    /// </summary>
    public void AddScore(int pID, int p_score)
    {
        int totalScore = scoreManager.AddScore(pID, p_score);

        //점수 시각화.
        if (playSceneUIManager != null)
        {
            playSceneUIManager.ShowBonusScore(pID, totalScore);
        }

        if (playerCount == 1 && pID == 1)
        {
            SaveData.ReportClassicScore(totalScore);
        }

        //1p 생명 추가 최초 조건 달성.
        if (pID == 1 && scoreManager.bonusLifeOfScore_1P == 0 && totalScore >= 10000)
        {
            scoreManager.bonusLifeOfScore_1P += 1;

            mapData_Controller.userCharacter.Revive();

            mapData_Controller.userCharacter.SetInvincibleFor(3f);

            SoundManager.Instance.PlayEffect(List_EffectSound.ScoreBonus);
        }

        //1p 생명 추가
        if (pID == 1 && scoreManager.bonusLifeOfScore_1P > 0 && totalScore >= scoreManager.bonusLifeOfScore_1P * 40000)
        {
            scoreManager.bonusLifeOfScore_1P += 1;

            mapData_Controller.userCharacter.Revive();

            mapData_Controller.userCharacter.SetInvincibleFor(3f);

            SoundManager.Instance.PlayEffect(List_EffectSound.ScoreBonus);
        }
    }//플레이어의 점수 획득 함수.

    //엑스트라 먹음.
    public void CollectExtraItem(int p_id, ItemType _extra)
    {
        playSceneUIManager.AddScore(p_id, (int)_extra);

        if (scoreManager.CollectExtraItem(p_id, _extra) == true)
        {
            SaveData.AddExtraMade(1);

            ShowExtraText(p_id);

            //Sound.
            SoundManager.Instance.PlayEffect(List_EffectSound.ExtraComplete);

            playSceneUIManager.StartExtraEffect(p_id);

            mapData_Controller.userCharacter.Revive();

            scoreManager.ResetExtraItems(p_id);

            mapData_Controller.userCharacter.SetInvincibleFor(3f);

            //카메라 진동
            ShakeCamera();

            //몹 광역 스턴
            StunAllMobs(3f);
        }
    }//엑스트라 먹음.


    /// <summary>
    /// Sets the flag, fills the map with bonus items, stuns mobs, switches the character and music,
    /// and then restarts the DoCheckBonusTime coroutine, which ends the bonus time.
    /// </summary>
    public void StartBonusTime()
    {
        isBonusTime = true;//보너스타임 시작.

        CollectBonusItems();//보너스 아이템을 추가합니다.

        ShakeCamera();//카메라 진동.

        //몹 광역 스턴
        StunAllMobs(3f);

        mapData_Controller.userCharacter.EnableBonusTime();

        SoundManager.Instance.PlayEffect(List_EffectSound.ExtraComplete);//사운드.

        SoundManager.Instance.PlayBGM(List_BGM.BGM_BonusTime);//BGM.

        StopCoroutine("DoCheckBonusTime");
        StartCoroutine("DoCheckBonusTime");//실제 보너스 타임 진행(코루틴).
    }

    //보너스 아이템 추가
    public void CollectBonusItems()
    {
        tempBonuses = mapData_Controller.FindBonusItems();

        for (int i = 0; i < tempBonuses.Count; i++)
        {
            tempBonuses[i].StopAllCoroutines();

            if (tempBonuses[i].transform.localScale.x != 1)
            {
                tempBonuses[i].StopMove();
            }

            tempBonuses[i].StartMoveEffect();
        }

        tempMaps = mapData_Controller.GetEmptyUnits();

        for (int i = 0; i < tempMaps.Count; i++)
        {
            tempObj = GameResources.SpawnFromPool("Item_Bonus");

            if (tempObj != null)
            {
                // Pooled item positions are offset by -0.5 on each axis from the map unit
                // position.
                tempObj.transform.position = tempMaps[i].position + new Vector3(-0.5f, -0.5f, -0.5f);//생성 위치 보정

                temp_ItemController = tempObj.GetComponent<Item_Controller>();

                temp_ItemController.Initialize(tempMaps[i]);
                MapData_Controller.Instance.items.Add(temp_ItemController);

                tempObj = null;
                temp_ItemController = null;
            }
        }

        tempMaps = null;
    }//보너스 아이템 추가

    //보너스 타임 처리 코루틴
    IEnumerator DoCheckBonusTime()
    {
        time_BonusTime = 0f;

        tempBonuses = mapData_Controller.FindBonusItems();

        for (int i = 0; i < tempBonuses.Count; i++)
        {
            tempBonuses[i].SetSpriteColor(Color.white);
        }
        while (time_BonusTime < 9f)//9초간
        {
            time_BonusTime += Time.deltaTime;
            yield return null;
        }
        for (int i = 0; i < tempBonuses.Count; i++)
        {
            tempBonuses[i].SetSpriteColor(bonusBlinkColor);
        }
        // First tinted phase lasts one blinkTerm, ending at 9.15s with the default 0.15.
        while (time_BonusTime < 9f + blinkTerm)
        {
            time_BonusTime += Time.deltaTime;
            yield return null;
        }
        for (int j = 0; j < 5; j++)
        {
            for (int i = 0; i < tempBonuses.Count; i++)
            {
                tempBonuses[i].SetSpriteColor(Color.white);
            }

            // Blink schedule after the first 9s white phase and one blinkTerm tinted phase: pass j
            // goes white until 9 + blinkTerm + blinkTerm*(2j+1), then tinted until 9 + blinkTerm +
            // blinkTerm*(2j+2). With blinkTerm 0.15, pass 0 is white until 9.3s and tinted until
            // 9.45s, and pass 4 ends at 10.65s.
            while (time_BonusTime < 9f + blinkTerm + blinkTerm * (j + (j + 1)))
            {
                time_BonusTime += Time.deltaTime;
                yield return null;
            }
            for (int i = 0; i < tempBonuses.Count; i++)
            {
                tempBonuses[i].SetSpriteColor(bonusBlinkColor);
            }
            while (time_BonusTime < 9f + blinkTerm + blinkTerm * ((j + 1) * 2))
            {
                time_BonusTime += Time.deltaTime;
                yield return null;
            }
        }

        //흰색으로 변경
        for (int i = 0; i < tempBonuses.Count; i++)
        {
            tempBonuses[i].SetSpriteColor(Color.white);
        }

        //보너스 아이템 숨김
        for (int i = 0; i < tempBonuses.Count; i++)
        {
            tempBonuses[i].StartHideEffect();
        }

        isBonusTime = false;//보너스 타임 비활성.


        mapData_Controller.userCharacter.DisableBonusTime();

        // Music changes only if the bonus track is still playing and no mob is angry. The party
        // track resumes at time_PartyTime if a party is running, and the stage track plays
        // otherwise. Angry mobs get the faster track.
        if (SoundManager.Instance.audioSource_BGM.isPlaying == true)
        {
            if (MapData_Controller.Instance.mobs.Find(x => x.CurrentCondition == MobCondition.Angry) == null)
            {
                if(SoundManager.Instance.audioSource_BGM.clip == SoundManager.Instance.list_BGM[List_BGM.BGM_BonusTime])
                {
                    if(isPartyTime == false)
                    {
                        SoundManager.Instance.PlayBGM(bgmKind);
                    }
                    else
                    {
                        SoundManager.Instance.PlayBGM(List_BGM.BGM_PartyTime, time_PartyTime);
                    }
                }
            }
            else
            {
                SoundManager.Instance.PlayBGM(List_BGM.BGM_Faster);
            }
        }
    }

    /// <summary>
    /// 라이프 변경 및 표시 함수
    /// </summary>
    public void AddLife(int playerID)
    {
        scoreManager.AddLife(playerID);

        if (playerID == 1)
        {
            playSceneUIManager.ShowLifeCount(playerID, scoreManager._life_1p, true);
        }
    }

    /// <summary>
    /// 라이프 감소 및 표시 함수
    /// </summary>
    public void RemoveLife(int playerID)
    {
        scoreManager.LoseLife(playerID);

        if (playerID == 1)
        {
            playSceneUIManager.ShowLifeCount(playerID, scoreManager._life_1p, false);
        }
    }

    /// <summary>
    /// Only player 1 has lives here; any other ID reads as 0.
    /// </summary>
    public int GetLife(int p_ID)
    {
        if (p_ID == 1)
        {
            return scoreManager._life_1p;
        }
        return 0;
    }

    /// <summary>
    /// 몹 수 추가.
    /// </summary>
    public void AddMobCount(int count)
    {
        scoreManager.AddMobCount(count);

        if (isClearStage == true)
            isClearStage = false;
    }

    /// <summary>
    /// Shows the current mob count next to the given count.
    /// </summary>
    public void UpdateMobCountUi(int cnt)
    {
        if (playSceneUIManager != null)
        {
            playSceneUIManager.SetMonsterCount(scoreManager._mobCount, cnt);//몬스터 카운트 표시
        }
    }

    // 몹 처치.
    public void OnMobKilled()
    {
        scoreManager.RemoveMob();

        if (scoreManager._mobCount <= 0)
        {
            SoundManager.Instance.PlayEffect(List_EffectSound.LastKill);
        }

        if (scoreManager._mobCount == 0)
        {
            //무한 모드인 경우
            if (_gameMode == GameMode.InfinityMode)
            {
                SpawnNextWaveOrReview();
            }
            else
            {
                isClearStage = true;
            }
        }
    }

    //다음 웨이브로 넘어갈지 체크하는 함수
    public void SpawnNextWaveOrReview()
    {
        if (SaveData.ReviewGameDone == false)
        {
            if ((mobSpawnManager.waveCount == 4 && SaveData.ReviewPopupCountInfinite == 0) || (mobSpawnManager.waveCount == 10 && SaveData.ReviewPopupCountInfinite == 1) || (mobSpawnManager.waveCount == 15 && SaveData.ReviewPopupCountInfinite == 2) || (mobSpawnManager.waveCount == 20 && SaveData.ReviewPopupCountInfinite >= 3))
            {
                SaveData.ReviewPopupCountInfinite++;
                mobSpawnManager.isStart = false;
                SetGameState(GameState.Game_Review);
                return;
            }
        }

        mobSpawnManager.FastForwardToWave();
    }//다음 웨이브로 넘어갈지 체크하는 함수

    //몬스터 카운터를 획득하는 함수.
    public int GetMobCount()
    {
        return scoreManager._mobCount;
    }//몬스터 카운터를 획득하는 함수.

    //콤보 문구를 표시하는 함수
    public void ShowComboText(int combo, int playerID)
    {
        playSceneUIManager.ShowComboText(combo, playerID);
    }

    //엑스트라 문구 표시.
    public void ShowExtraText(int playerID)
    {
        playSceneUIManager.ShowExtraText(playerID);
    }

    /// <summary>
    /// 1p 아이콘 표시 여부
    /// </summary>
    public bool IsIconReady(Character_Controller ch)
    {
        return icon_1P.IsVisible();
    }

    /// <summary>
    /// Attaches the 1P icon to the given character's GameObject.
    /// </summary>
    public void ShowIcon(Character_Controller ch)
    {
        icon_1P.Show(ch.gameObject);
    }

    /// <summary>
    /// playerID is ignored and the 1P icon is always the one hidden.
    /// </summary>
    public void HideIcon(int playerID)
    {
        icon_1P.Hide();
    }

}//게임 플레이 씬 전체 진행을 매니저하는 클래스.
