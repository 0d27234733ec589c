/*
 * Acts as the shared hub for platform setup, Google sign-in and leaderboard or achievement access.
 * It also holds the progress flags that other managers write from their callbacks:
 * GoogleCloudManager sets isHaveData and isDoneLoadData, GooglePluginManager sets needUpdate, and
 * this class's own sign-in callbacks set isDoneLogin. Unlike the other managers, Instance only
 * looks for an existing component and never creates one.
 */
using UnityEngine;
using System.Collections;

public class PlatformManager : MonoBehaviour {
    #region 변수, 프로퍼티 선언
    static PlatformManager _instance = null;

    /// <summary>
    /// Returns null when no PlatformManager is in the scene. The callbacks that set its flags then
    /// fail when they dereference it.
    /// </summary>
    public static PlatformManager Instance {
        get {
            if (_instance == null) {
                _instance = FindObjectOfType(typeof(PlatformManager)) as PlatformManager;
            }
            return _instance;
        }
    }
    #endregion


    #region 플랫폼 초기화
    public void Initialize() {

        InAppManager.Instance.InitializePurchasing();

		// needUpdate stays true until GooglePluginManager.CheckVersion or NeedUpdate sets it to
		// false.
		needUpdate = true;

        GpgsManager.Inst.Setup();
    }
    #endregion

    #region 구글 로그인 여부
    /// <summary>
    /// Doing is the waiting state. The writers replace it with Success or Fail.
    /// </summary>
    public State_Progress isHaveData = State_Progress.Doing;

    /// <summary>
    /// Besides Success and Fail, None means the player has no saved data, or there was no
    /// saved-game client.
    /// </summary>
    public State_Progress isDoneLoadData = State_Progress.Doing;

    public State_Progress isDoneLogin = State_Progress.Doing;

    public bool needUpdate = true;

    //구글 로그인 시도
    public IEnumerator WaitForLogin() {
        // The coroutine polls once per frame until login succeeds. On a failure it resets the flag
        // to Doing before showing the popup, so each failure shows one popup, and confirming it
        // retries the sign-in.
        if (!GpgsManager.Inst.IsSignedIn)
            GpgsManager.Inst.SignIn(GoogleLoginSuccess, GoogleLoginFail);

        isDoneLogin = State_Progress.Doing;
        while (true)
        {
            if (isDoneLogin == State_Progress.Success)
                break;
            if(isDoneLogin == State_Progress.Fail)
            {
                isDoneLogin = State_Progress.Doing;

                PopUpManager.Instance.ShowPopup(PopupKind.NeedGoogleLogin, false, (() => {
                    GpgsManager.Inst.SignIn(GoogleLoginSuccess, GoogleLoginFail);
                }));
            }
                

            yield return null;
        }
    }

    private void GoogleLoginSuccess() {
        isDoneLogin = State_Progress.Success;
    }

    /// <summary>
    /// Called when [google play login fail].
    /// </summary>
    private void GoogleLoginFail() {
        isDoneLogin = State_Progress.Fail;
    }

    public void Login() {
        // Signs in without callbacks, so isDoneLogin is not changed.
        if (!GpgsManager.Inst.IsSignedIn)
            GpgsManager.Inst.SignIn(null, null);
    }

    public void SignOut() {
        if (GpgsManager.Inst.IsSignedIn) {
            GpgsManager.Inst.SignOut();
        }
    }

    public bool IsLoggedIn {

        get
        {
            return GpgsManager.Inst.IsSignedIn;
        }
    }

    /// <summary>
    /// Shows the archevement on gp.
    /// </summary>
    public void ShowAchievements() {
        // 플레이GP을 호출
        if (GpgsManager.Inst.IsSignedIn) {
            GpgsManager.Inst.ShowAchievements();
        }
        else {
            // After a successful sign-in from the popup, the coin display is refreshed before the
            // achievements open. A failed sign-in does nothing further.
            PopUpManager.Instance.ShowPopup(PopupKind.NeedGoogleLogin, false, (() => {
                GpgsManager.Inst.SignIn(() => {
                    // Success
                    MainSceneManager.Instance.RefreshCoinDisplay();
                    GpgsManager.Inst.ShowAchievements();
                }, null);
            }));
        }
    }

    /// <summary>
    /// Shows the all leader board gp.
    /// </summary>
    public void ShowLeaderboard() {
        // 플레이GP을 호출
        if (GpgsManager.Inst.IsSignedIn) {
            GpgsManager.Inst.ShowLeaderboard();
        }
        else {
            // Same flow as ShowAchievements, but it opens the leaderboard.
            PopUpManager.Instance.ShowPopup(PopupKind.NeedGoogleLogin, false, (() => {
                GpgsManager.Inst.SignIn(() => {
                    // Success
                    MainSceneManager.Instance.RefreshCoinDisplay();
                    GpgsManager.Inst.ShowLeaderboard();
                }, null);
            }));
        }
    }
    public void SubmitClassicScore(int score) {
        // Classic scores go to the total-score board.
        GpgsManager.Inst.ReportTotalScore(score);
    }

    public void SubmitInfinityScore(int score) {
        // Infinity scores go to the secondary board.
        GpgsManager.Inst.ReportSecondaryScore(score);
    }
    #endregion

    #region gp마켓 interface
    public void CheckPluginVersion() {
        // The answer arrives later through GooglePluginManager.NeedUpdate, which sets needUpdate.
        GooglePluginManager.Instance.CheckVersion();
    }
    #endregion
}
