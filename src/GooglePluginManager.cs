using UnityEngine;

[Obfuscator.Attribute.DoNotObfuscateClass]
public class GooglePluginManager : MonoBehaviour {

    public enum CheckState { None, Checking, Result_False, Result_True }
    // 네트워크 연결확인용 변수.
    public CheckState checkNetwork = CheckState.None;

    // This key is Base64 which is decoded from your public key for IAP in Google
    private const string PublicKey = "YOUR_GOOGLE_PLAY_PUBLIC_KEY";

    string currentVersion;
    string newVersion;
    private static GooglePluginManager _instance = null;
    
    public static GooglePluginManager Instance {
        get {
            if(_instance == null) {
                _instance = (GooglePluginManager)FindObjectOfType(typeof(GooglePluginManager));
            }

            if(_instance == null) {
                GameObject container = new GameObject();
                container.name = "GooglePluginManager";
                DontDestroyOnLoad(container);
                _instance = container.AddComponent<GooglePluginManager>();
            }

            return _instance;
        }
    }

    public delegate void RunPtr();

    static AndroidJavaObject jo;
    //Java이랑 가장 중요하게 연동이 되는 객체, 선언 이후에 Awake()에서 초기화됨.

    void Awake() {
        // 구글 네트워크 상태를 None으로 초기화합니다.
        checkNetwork = CheckState.None;
        // 현재 버전 체크.
        currentVersion = Application.version;
        
        // Kept across scenes so that results sent to this object still find it.
        DontDestroyOnLoad(this.gameObject);
        //UnityPlayerActivity.java인 현재 클래스를 초기화시켜줘서 Java함수까지 사용할 수 있게지원해줌.
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");                          

        if (jc != null) {
            // jo stays null when no activity is found. Every Java call checks it, except
            // DisableNavUI, which checks the platform instead.
            jo = jc.GetStatic<AndroidJavaObject>("currentActivity"); //지정한 클래스를 초기화해주는 잡다한 설정
            // Only the class handle is released; the activity stays in static jo for later calls.
            jc.Dispose();
        }
    }

    public void DrawLog(string message) {
        GameManager.Instance.logTest += "\nDrawLog : " + message;
    }
    public void CheckNetwork() {

        checkNetwork = CheckState.Checking;

        // Without the activity no callback can arrive, so the network counts as not confirmed.
        if (jo != null)
            jo.Call("CheckNetwork",GameConfig.BundleId);
        else
            checkNetwork = CheckState.Result_False;
    }

    public void CallBackNetwork(string result) {
        // Only the exact lowercase "true" counts as connected. Anything else, null included, gives
        // Result_False.
        if (string.Equals(result, "true")) {

            checkNetwork = CheckState.Result_True;
        }
        else {

            checkNetwork = CheckState.Result_False;
        }
    }

    /// <summary>
    /// With no activity the check is skipped and reported as no update needed.
    /// </summary>
    public void CheckVersion() {
        if (jo != null) {
            jo.Call("CheckVersion", GameConfig.BundleId);
        }
        else
            PlatformManager.Instance.needUpdate = false;
        //자바 함수 호출, Awake에서 초기화되지 않으면 null
    }

    public void NeedUpdate(string ver) {
        newVersion = ver;

        // Only equality is compared, so any other version string triggers the update, including a
        // lower one. Empty and "null" are treated as no answer.
        if( !string.IsNullOrEmpty(newVersion) 
            && newVersion != "null"
            && newVersion != currentVersion)
        {
            PopUpManager.Instance.KeepOpenOnOk();
            PopUpManager.Instance.ShowPopup(PopupKind.NeedToUpdate, false, GoMarketForUpdate);
            PlatformManager.Instance.needUpdate = true;
        }
        else
        {
            PlatformManager.Instance.needUpdate = false;
        }
    }

    void GoMarketForUpdate () {
        // 업데이트가 필요할때는, 마켓 없으면은 나가져서 안내문구가 뜬다.
        string url = "market://details?id=" + GameConfig.BundleId;
        Application.OpenURL(url);
        // Quits right after opening the store so the old build cannot keep running.
        Application.Quit();
    }

    public void GoMarket()
    {
        // 재심사 받은 경우에는, 사용자가 선택해서 들어가게 한다.
        string url = "market://details?id=" + GameConfig.BundleId;
        Application.OpenURL(url);
    }

    public void OpenFacebookPage () {
        // Facebook App으로 실행시켜주기 위한 Url
        const string FACEBOOK_URL = "fb://page/000000000000000";
        // Facebook Web으로 실행하기 위한 Url
        const string STRING_FacebookURL = "https://www.facebook.com/ExampleGamePage/";
        // Facebookd앱 설치 여부 확인 후, 앱 설치가 되어 있으면, Facebook App으로 실행하고, 없으면 Facebook Web으로 실행한다.
        if (jo != null) {
            jo.Call("OpenFacebookPage", GameConfig.BundleId);
        }
        else
            Application.OpenURL(STRING_FacebookURL);
    }

    // for Android
    const int SYSTEM_UI_FLAG_HIDE_NAVIGATION = 2;
    const int SYSTEM_UI_FLAG_LAYOUT_STABLE = 256;
    const int SYSTEM_UI_FLAG_LAYOUT_HIDE_NAVIGATION = 512;
    const int SYSTEM_UI_FLAG_LAYOUT_FULLSCREEN = 1024;
    const int SYSTEM_UI_FLAG_IMMERSIVE = 2048;
    const int SYSTEM_UI_FLAG_IMMERSIVE_STICKY = 4096;
    const int SYSTEM_UI_FLAG_FULLSCREEN = 4;
    static AndroidJavaObject windowInstance;
    static AndroidJavaObject viewInstance;

    public void ClearNavigateBar()
    {
        DisableNavUI();
    }

    public void Run()
    {
        // Runs on the UI thread through runOnUiThread. It does nothing until DisableNavUI has
        // found the decor view.
        if (viewInstance != null)
            viewInstance.Call("setSystemUiVisibility", new object[] { 5894 });
    }

    public void DisableNavUI()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            windowInstance = jo.Call<AndroidJavaObject>("getWindow");

            if (windowInstance != null)
            {
                viewInstance = windowInstance.Call<AndroidJavaObject>("getDecorView");

                if (viewInstance != null)
                {
                    AndroidJavaRunnable run = new AndroidJavaRunnable(Run);
                    // Android views may only be changed from the UI thread, so the flags are set
                    // through a runnable instead of directly.
                    jo.Call("runOnUiThread", new object[] { run });
                }
            }
        }
    }
}
