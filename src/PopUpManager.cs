/*
 * Drives one shared popup panel, made up of a text field, a reward image, OK/Yes/No buttons, an
 * animator and a separate lock screen. Each Show method first cancels any pending timed hide, then
 * fills the text and font size, picks the buttons, stores the OK and cancel callbacks, activates
 * the panel and plays the show animation. Timed popups close themselves, through HideAfterDelay or
 * Invoke("Hide"). Button popups close through ButtonOK, which deactivates the panel directly, or
 * through ButtonCancel, which plays the hide animation. Since every popup reuses the same fields
 * and callback slots, opening a new popup replaces whatever the previous one had set.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.Purchasing;
using Obfuscator.Attribute;

public class PopUpManager : MonoBehaviour
{
    public delegate void OkButtonCallBack_void();
    /// <summary>
    /// Set by each Show method (null for timed popups) and run only by ButtonOK.
    /// </summary>
    private OkButtonCallBack_void okCallBack;
    private OkButtonCallBack_void cancelCallBack;
    private VoidDelegate void_Runtime;
    static PopUpManager _instance = null;
    /// <summary>
    /// A one-shot flag: the next ButtonOK leaves the panel open and clears the flag, and
    /// ButtonCancel also clears it.
    /// </summary>
    bool keepOpenOnOk = false;
    public bool isPopup = false;                        // 팝업창이 사용되고 있는지 확인
    public Popup_PrivacyPolicy popup_PrivacyPolicy;
    public Image background = null;                     // 그림자
    public GameObject SimplePopUp = null;               // 팝업을 띄워줄 공간
    public GameObject Btn_OK = null;					// 확인 버튼
    public GameObject Btn_Yes = null;					// 예 버튼
    public GameObject Btn_No = null;					// 아니오 버튼
    public GameObject objectReward = null;              // 리워드 보상 그림 숨김 on 오프
    public Text viewTextField = null;					// 팝업 내용
    public Text viewRewardField = null;                 // 팝업 보상 내용
    public Animator _animator = null;                    // 에니메이터
    public GameObject lockScreen = null;                // 로딩이나 팝업 Child에 숨어있는 기본 팝업에 넣어주자.

    /// <summary>
    /// Looked up lazily with FindObjectOfType when no instance has been recorded yet; this stays
    /// null if no PopUpManager exists in the scene.
    /// </summary>
    public static PopUpManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType(typeof(PopUpManager)) as PopUpManager;
            }

            return _instance;
        }
    }

    /// <summary>
    /// Button popups raise the text 50 units; timed popups centre it at zero instead.
    /// </summary>
    readonly Vector3 AnchoredPosition = new Vector3(0, 50, 0);

    // 싱글턴 클래스 초기화
    void Awake()
    {
        // Only the first instance initialises itself, starting with both the panel and the lock
        // screen hidden.
        if (_instance == null)
        {
            _instance = this;
            SetActiveFalse();
            HideLockScreen();
        }
    }
    //  언어에 맞는 폰트를 설정해준다.
    //---------------------------------------------------------------
    public void ApplyLanguageFont()
    {
        // Both fields take the current language's font, so this must be called again after the
        // language changes.
        viewTextField.font = LanguageManager.GetFont();
        viewRewardField.font = LanguageManager.GetFont();
    }
    //  락 스크린 관련
    //---------------------------------------------------------------
    public bool IsLocked { get { return lockScreen.activeSelf; } }
    public void ShowLockScreen() { lockScreen.SetActive(true); }
    public void HideLockScreen() { lockScreen.SetActive(false); }

    public void OpenPrivacyPolicy()
    {
        popup_PrivacyPolicy.Show();
    }
    //  팝업창 호출 (OK버튼 팝업)
    //---------------------------------------------------------------
    public void ShowPopup(string message, OkButtonCallBack_void okCallBack = null)
    {
        isPopup = true;
        // Called first, so a hide scheduled by an earlier timed popup cannot close this one.
        CancelPendingHide();

        objectReward.SetActive(false);

        // The size is set on every show, because other kinds leave it at 35.
        viewTextField.fontSize = 40;
        viewTextField.text = message;
        viewTextField.rectTransform.localPosition = AnchoredPosition;

        Btn_Yes.SetActive(false);
        Btn_No.SetActive(false);
        Btn_OK.SetActive(true);

        this.okCallBack = okCallBack;
        // Cleared so that a cancel callback left from an earlier popup can't run.
        this.cancelCallBack = null;

        SimplePopUp.SetActive(true);
        _animator.ResetTrigger("DoHide");   // 알림창 다시 긴급하게 끌어 올렸을때 창이 나가.
        _animator.PlayInFixedTime("Ani_PopupShow");
    }
    //  숫자 그대로 넣어준다.
    //---------------------------------------------------------------
    public void ShowRewardCoins(int coins, OkButtonCallBack_void okCallBack)
    {
        isPopup = true;
        CancelPendingHide();

        string format = LanguageManager.GetSentence(LanguageKind.Blank_GotCoins);

        objectReward.SetActive(false);

        viewTextField.fontSize = 40;
        // The coin count is passed as the first argument to the localised format string.
        viewTextField.text = string.Format(format, coins);
        viewTextField.rectTransform.localPosition = AnchoredPosition;

        Btn_Yes.SetActive(false);
        Btn_No.SetActive(false);
        Btn_OK.SetActive(true);

        this.okCallBack = okCallBack;
        this.cancelCallBack = null;

        SimplePopUp.SetActive(true);

        viewTextField.enabled = false;
        viewTextField.enabled = true;

        _animator.ResetTrigger("DoHide");   // 알림창 다시 긴급하게 끌어 올렸을때 창이 나가.
        _animator.PlayInFixedTime("Ani_PopupShow");
    }
    //  코인 리워드 광고
    //---------------------------------------------------------------
    public void ShowWatchVideoPrompt(OkButtonCallBack_void okCallBack)
    {
        isPopup = true;
        CancelPendingHide();

        // The reward image is shown with Yes/No buttons, but with no cancel callback, so No only
        // closes the panel.
        objectReward.SetActive(true);

        viewTextField.fontSize = 40;
        viewTextField.text = LanguageManager.GetSentence(LanguageKind.Available_WatchVideo_GetCoins);
        viewTextField.rectTransform.localPosition = AnchoredPosition;

        Btn_Yes.SetActive(true);
        Btn_No.SetActive(true);
        Btn_OK.SetActive(false);

        this.okCallBack = okCallBack;
        this.cancelCallBack = null;

        SimplePopUp.SetActive(true);

        viewTextField.enabled = false;
        viewTextField.enabled = true;

        _animator.ResetTrigger("DoHide");   // 알림창 다시 긴급하게 끌어 올렸을때 창이 나가.
        _animator.PlayInFixedTime("Ani_PopupShow");
    }
    //  3. 팝업창 호출 (보상형 뜨워주는 버튼)
    //---------------------------------------------------------------
    public void ShowPopup(PopupKind kind, bool YesAndNo, OkButtonCallBack_void okCallBack)
    {
        // Same as the four-argument overload, with no cancel callback.
        ShowPopup(kind, YesAndNo, okCallBack, null);
    }

    public void ShowPopup(PopupKind kind, bool YesAndNo, OkButtonCallBack_void okCallBack, OkButtonCallBack_void cancelCallBack)
    {
        isPopup = true;
        CancelPendingHide();

        if (kind == PopupKind.WatchVideo_EarnCoin)
        {
            objectReward.SetActive(true);
        }
        else
        {
            objectReward.SetActive(false);
        }

        // LoadFailedCreateNewData and WarningNetwork use size 35, and every other kind uses 40.
        // Any kind not listed falls through to a fixed, untranslated message.
        if (kind == PopupKind.LoadFailedCreateNewData)
        {
            viewTextField.fontSize = 35;
            viewTextField.text = LanguageManager.GetSentence(LanguageKind.FailedLoadData_CreateNew);
        }
        else if (kind == PopupKind.NeedGoogleLogin)
        {
            viewTextField.fontSize = 40;
            viewTextField.text = LanguageManager.GetSentence(LanguageKind.Required_GoogleAccount);
        }
        else if (kind == PopupKind.NeedToUpdate)
        {
            viewTextField.fontSize = 40;
            viewTextField.text = LanguageManager.GetSentence(LanguageKind.Required_Update);
        }
        else if (kind == PopupKind.QuitGame)
        {
            viewTextField.fontSize = 40;
            viewTextField.text = LanguageManager.GetSentence(LanguageKind.QuitGame);
        }
        else if (kind == PopupKind.WarningNetwork)
        {
            viewTextField.fontSize = 35;
            viewTextField.text = LanguageManager.GetSentence(LanguageKind.UnstableNetWork);
        }
        else if (kind == PopupKind.DailyReward)
        {
            viewTextField.fontSize = 40;
            viewTextField.text = LanguageManager.GetSentence(LanguageKind.ClaimedDailyReward);
        }
        else if (kind == PopupKind.WatchVideo_EarnCoin)
        {
            viewTextField.fontSize = 40;
            viewTextField.text = LanguageManager.GetSentence(LanguageKind.WatchVideo_EarnCoins);
        }
        else
        {
            viewTextField.fontSize = 40;
            viewTextField.text = "안드로이드에서만 사용가능한 기능입니다.";
        }
        viewTextField.rectTransform.localPosition = AnchoredPosition;

        // YesAndNo picks the Yes/No pair; otherwise only OK is shown.
        if (YesAndNo)
        {
            Btn_Yes.SetActive(true);
            Btn_No.SetActive(true);
            Btn_OK.SetActive(false);
        }
        else
        {
            Btn_Yes.SetActive(false);
            Btn_No.SetActive(false);
            Btn_OK.SetActive(true);
        }

        this.okCallBack = okCallBack;
        this.cancelCallBack = cancelCallBack;

        SimplePopUp.SetActive(true);

        viewTextField.enabled = false;
        viewTextField.enabled = true;

        _animator.ResetTrigger("DoHide");   // 알림창 다시 긴급하게 끌어 올렸을때 창이 나가.
        _animator.PlayInFixedTime("Ani_PopupShow");
    }
    //  정해진 텍스트를 불러옴
    //---------------------------------------------------------------
    public void ShowLoadStatus(PopupKind kind, float waitTime)
    {
        isPopup = true;
        CancelPendingHide();

        // Centred, because no buttons are shown.
        viewTextField.rectTransform.localPosition = Vector3.zero;

        objectReward.SetActive(false);

        // A kind other than these four changes neither the text nor the size, so the previous
        // popup's message stays.
        if (kind == PopupKind.LoadFailed)
        {
            viewTextField.fontSize = 40;
            viewTextField.text = LanguageManager.GetSentence(LanguageKind.FailedLoadData);
        }
        else if (kind == PopupKind.LoadFailedTryAgain)
        {
            viewTextField.fontSize = 40;
            viewTextField.text = LanguageManager.GetSentence(LanguageKind.FailedLoadData_Retry);
        }
        else if (kind == PopupKind.LoadSuccessfully)
        {
            viewTextField.fontSize = 40;
            viewTextField.text = LanguageManager.GetSentence(LanguageKind.SuccessedLoadData);
        }                
        else if(kind == PopupKind.Fail_LoadVideo)
        {
            viewTextField.fontSize = 40;
            viewTextField.text = LanguageManager.GetSentence(LanguageKind.FailedLoadVideo);
        }

        Btn_Yes.SetActive(false);
        Btn_No.SetActive(false);
        Btn_OK.SetActive(false);

        // With no buttons or callbacks, only the timer or another popup can close this one.
        this.okCallBack = null;
        this.cancelCallBack = null;

        SimplePopUp.SetActive(true);

        viewTextField.enabled = false;
        viewTextField.enabled = true;

        // The hide is cancelled if another popup opens before the delay ends.
        StartCoroutine(HideAfterDelay(waitTime));
    }
    // A hide still pending from an earlier timed popup would close the popup now opening.
    void CancelPendingHide()
    {
        // CancelInvoke stops the Hide scheduled by ShowTimedMessage. StopAllCoroutines stops
        // HideAfterDelay, along with any other coroutine running on this component.
        CancelInvoke("Hide");
        StopAllCoroutines();
    }
    //  일정 시간 후 팝업을 숨김
    //---------------------------------------------------------------
    IEnumerator HideAfterDelay(float waitTime)
    {
        // The wait uses real time, so the popup still closes while the game's time scale is zero.
        yield return new WaitForSecondsRealtime(waitTime);
        Hide();
    }
    // 텍스트를 받아와서 일정 시간 후 사라짐.
    //---------------------------------------------------------------
    public void ShowTimedMessage(string objString, float waitTime)
    {
        isPopup = true;
        CancelPendingHide();
        viewTextField.rectTransform.localPosition = Vector3.zero;
        objectReward.SetActive(false);

        viewTextField.fontSize = 40;
        viewTextField.text = objString;

        Btn_Yes.SetActive(false);
        Btn_No.SetActive(false);
        Btn_OK.SetActive(false);

        this.okCallBack = null;
        this.cancelCallBack = null;

        SimplePopUp.SetActive(true);

        viewTextField.enabled = false;
        viewTextField.enabled = true;

        // A wait time of zero leaves the message up until something else hides it; the hide is
        // cancelled if another popup opens first.
        if (waitTime != 0)
        {
            // Unlike HideAfterDelay, Invoke runs on scaled game time.
            Invoke("Hide", waitTime);
        }
    }

    //  버튼 함수
    //---------------------------------------------------------------
    /// <summary>
    /// Cancel
    /// </summary>
    [DoNotRename]
    public void ButtonCancel()
    {
        // The OK callback and keep-open flag are cleared first. isPopup is reset before the cancel
        // callback runs, so a popup opened from that callback keeps its own state.
        okCallBack = null;
        keepOpenOnOk = false;

        // Hide only triggers the hide animation; the panel stays active until SetActiveFalse runs.
        Hide();

        isPopup = false;

        if (cancelCallBack != null)
        {
            cancelCallBack();
        }
    }
    /// <summary>
    /// 다음 OK 시 팝업을 유지
    /// </summary>
    public void KeepOpenOnOk()
    {
        keepOpenOnOk = true;
    }

    /// <summary>
    /// OK
    /// </summary>
    [DoNotRename]
    public void ButtonOK()
    {
        // 구글플레이에서 창이 정지되어 코스츔을 받고 돌아온 경우.
        if (keepOpenOnOk)
        {
            keepOpenOnOk = false;
        }
        else
        {
            // OK deactivates the panel at once with no hide animation, unlike ButtonCancel.
            SimplePopUp.SetActive(false);
            isPopup = false;
        }

        // The callback runs after the panel is closed, so it can open another popup without that
        // popup being closed too.
        if (okCallBack != null)
        {
            okCallBack();
        }
    }
    //------------------------------------------------------------
    //  애니메이션
    //------------------------------------------------------------
    /// <summary>
    /// 팝업을 숨김
    /// </summary>
    [DoNotRename]
    public void Hide()
    {
        isPopup = false;
        // Only sets the animator trigger; the show methods reset it so that a stale trigger can't
        // close a newly opened popup.
        _animator.SetTrigger("DoHide");

    }
    /// <summary>
    /// 팝업페널이 사라짐
    /// </summary>
    [DoNotRename]
    public void SetActiveFalse()
    {
        // Deactivates the panel and marks no popup as open.
        isPopup = false;
        SimplePopUp.SetActive(false);
    }
}
