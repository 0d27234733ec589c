using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

// GameManager - Singleton!
public class GameManager : MonoBehaviour // singleton design pattern
{
    // Singleton
    private static GameManager _instance;
    public string version = "1.0.0";
    public int versionCode;
    public int selectStage = 1;
    public int startStage = 1;
    public bool playedTutorial = false;
    public bool isInit = false;
    public bool isInitResources = false;
    public bool _isInfiniteMode=false;

    private static readonly string PLAYED_TUTORIAL = "PLAYEDTUTORIAL";
    public bool isShowPSNLoginWarning = false;
    public GameMode selectedMode = GameMode.None;
    public SceneKind beforeScene = SceneKind.Scene_01_Main;
        


    /// <summary>
    /// Singleton function.. It should be loaded from asset for painting
    /// </summary>
    public static GameManager Instance
    {
        // The lookup order is the cached instance, then a scene search, then instantiating the
        // prefab from Resources. The prefab must carry a GameManager component, or _instance stays
        // null.
        get
        {
            // Manager 클래스가 없을 경우 
            if (_instance == null)
            {
                // 해당 클래스를 갖는 오브젝트를 Hierarchy 상에서 검색
                _instance = FindObjectOfType(typeof(GameManager)) as GameManager;
            }

            // 검색도 실패하면 
            if (_instance == null)
            {
                // Resource 폴더에 있는 프리팹 로드
                GameObject originalObject = Resources.Load<GameObject>(StringKeys.GameManagerPath);

                // 로드한 Manager 프리팹을 인스턴스화
				GameObject instantiateObject = GameObject.Instantiate(originalObject, Vector3.zero, Quaternion.identity);
                instantiateObject.name = StringKeys.GameManagerName;

                _instance = instantiateObject.GetComponent<GameManager>();
            }

            return _instance;
        }
    }
    // Object references
    public GameObject obj_SoundManager;
    public GameObject obj_ResourceManager;
    // FPS
    public float float_fps = 0;
    private float deltaTime = 0;
    // NO DIE OPTION
    public bool test_NoDie = false;
    

    public bool showOnGUI = false;
    public string logTest = string.Empty;
    GUIStyle _fpsStyle = new GUIStyle();
    
    void OnGUI()
    {
        if (showOnGUI)
        {
            GUI.TextArea(new Rect(25, 200, 350, 450), "logTest :  " + logTest);
            _fpsStyle.normal.textColor = Color.red;
            _fpsStyle.fontSize = 50;
            // This is the frame rate from the smoothed frame time. A deltaTime of 0.0167 shows
            // about 60.
            float_fps = 1.0f / deltaTime;
            GUI.Label(new Rect(25, 0, 300, 100), string.Format("FPS : {0:#.##}", float_fps), _fpsStyle);
        }
    }
    void Update()
    {
        // show fps
        if (Time.timeScale > 0)
        {
            // This is an exponential moving average with weight 0.1, so each frame moves the
            // reading a tenth of the way toward the new delta. It is skipped while paused so
            // timeScale 0 does not drag it down.
            deltaTime += (Time.deltaTime - deltaTime) * 0.1f;
        }
    }
    void Awake()
    {
        selectStage = 1;
        _fpsStyle = new GUIStyle();
        _fpsStyle.normal.textColor = Color.red;
        _fpsStyle.fontSize = 30;
        // A value of -1 leaves the frame rate to the platform default. vSync is turned off so that
        // setting takes effect.
        Application.targetFrameRate = -1;
        QualitySettings.vSyncCount = 0;

        isInit = false;
        isInitResources = false;
        // The manager survives scene loads, which is why Instance keeps finding the same object.
        DontDestroyOnLoad(this.gameObject);

        // The tutorial counts as played only when the stored value is exactly 1. A missing key
        // reads as 0.
        playedTutorial = PlayerPrefs.GetInt(PLAYED_TUTORIAL, 0) == 1;
        // set lock off
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
    }
    /// <summary>
    /// This coroutine waits for the ResourceManager to report isInit, then releases it. Callers
    /// should wait for it to finish before using resources.
    /// </summary>
    public IEnumerator DoInit()
    {
        isInit = true;
        _isInfiniteMode = false;

        if (playedTutorial)
        {
            selectedMode = GameMode.None;
        }else{
            //if main was skipped, the game will never make it
            selectedMode = GameMode.TutorialMode;
        }


        // A new ResourceManager is instantiated on every call of DoInit.
        currentManager = Instantiate(obj_ResourceManager, Vector3.zero, Quaternion.identity);
        ResourceManager rm = currentManager.GetComponent<ResourceManager>();
        
        if ((rm != null)) 
        {
            rm.Initialize();
            while (!rm.isInit)
            {
                yield return null;
            }
			rm.Release();
        }


        
        currentManager = null;
        yield return null;
    }
	GameObject currentManager = null;

	/// <summary>
	/// The navigation bar is cleared again each time the app regains focus, since the system can
	/// bring it back while the app is in the background.
	/// </summary>
	void OnApplicationFocus(bool hasFocus)
	{
		if (hasFocus)
		{
			StartNavigationBarClear();
		}
	}
	
	public void StartNavigationBarClear(){
		GooglePluginManager.Instance.ClearNavigateBar();
	}

    /// <summary>
    /// Lets time run again after an ad. A play scene that stopped itself for the pause or continue
    /// screen stays stopped: it sets the time scale back itself when it resumes.
    /// </summary>
    public void TimeFlow()
    {
        GamePlayManager playManager = FindObjectOfType(typeof(GamePlayManager)) as GamePlayManager;
        if (playManager == null || (playManager.State != GameState.Game_Pause && playManager.State != GameState.Game_Continue))
        {
            Time.timeScale = 1f;
        }
    }

    /// <summary>
    /// Cheat: opens what the game modes keep locked. The tutorial counts as played, so the game no
    /// longer starts in it, and every stage up to the last can be chosen in practice mode.
    /// </summary>
    public void open_GameModesKey()
    {
        playedTutorial = true;
        SaveData.RaiseBestStage(GameConfig.MaxMapValue - 1);
        SaveData.SavePrefs();
    }
}
