/*
 * Drives the play scene's overlay UI. Awake and ResetUI hide the short-lived banners,
 * ShowStageInfo picks the info panel for the game mode, and coroutines started by string name time
 * the Ready/Go, stage and wave banners. Score, life and EXTRA-letter display is passed on to
 * ui_Score_1P. The isShowingExtraEffect flag is set by StartExtraEffect and cleared when
 * DoExtraEffect ends; while it is set, AddScore does not light letters. StartCount stores one
 * pending callback in _nextCallBack, CountFinish runs it after resuming play, and ResetUI drops
 * it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;
using Obfuscator.Attribute;

public class PlaySceneUIManager : MonoBehaviour
{
    #region UIElement
    //Transition
    public Transition_Controller transition_GamePlayManager;

    // Main UI
    public GameObject ui_Canvas;
    public GameObject ui_Ready;
    public Image ui_Go;
    public MoveEffect_Controller ui_Clear;
    public MoveEffect_Controller ui_Fail;
    public GameObject ui_result;

    //1Player
    public ScoreUIManager ui_Score_1P;

    //StageScore
    public ScorePointUIManager ui_stageInfo;
    public ScorePointUIManager_ChangeEffect ui_MonsterCount; 

    //Infinity Mode
    public GameObject ui_InfinityMode;
    public ScorePointUIManager ui_WaveInfo;

    //Tutorial Mode
    public ScorePointUIManager ui_TutorialInfo;

    //UI Effect
    public ScorePointUIManager_ChangeEffect ui_InfinityWave;
    public ScorePointUIManager ui_WaveCount;
    public ScorePointUIManager ui_StageCount;

    public UI_TextEffect_Controller uiTextEffectCombo;
    public UI_TextEffect_Controller uiTextEffectExtra;
    public ParticleEffect_Controller effect_Complete;
    public UI_TextEffect_Controller effect_HurryUp;

    //UI Position
    private Vector3 stageCountEffectPosition = Vector3.zero;
    /// <summary>
    /// Parked 1000 local units up when hidden, as well as being deactivated.
    /// </summary>
    private Vector3 hiddenPosition = new Vector3(0, 1000, 0);

    //우승 버튼 
    public ButtonController button_Congraturation;
    public Animator ani_Congratutration;

    //Count
    public Animator _countAnimator;
    #endregion

    /// <summary>
    /// These strings must match the coroutine method names exactly, because StartCoroutine(string)
    /// finds the method by name, and StopCoroutine(string) only stops runs that were started with
    /// the string form.
    /// </summary>
    private readonly string _doStageName = "DoStage";
    private readonly string _doWaveName = "DoWave";
    private readonly string _doExtraEffectName = "DoExtraEffect";
    private readonly string _doReadyName = "DoReady";

    /// <summary>
    /// Animator state names passed to Play; they must match the states in the animator controllers.
    /// </summary>
    private readonly string _congratulationAnimationName = "Ani_End";
    private readonly string _congratulationAnimationHideName = "Ani_End_Hide";
    private readonly string _countAnimationName = "Count";

    /// <summary>
    /// Holds at most one pending callback. StartCount keeps the first non-null one until
    /// CountFinish or ResetUI clears it.
    /// </summary>
    VoidDelegate _nextCallBack;
    /// <summary>
    /// Ready and Go start hidden, so they do not show on scene load before DoReady runs.
    /// </summary>
    void Awake()
    {
        ui_Ready.SetActive(false);
        ui_Go.gameObject.SetActive(false);
        isShowingExtraEffect = false;
    }

    //UI 초기화
    #region Initialize
    public void ShowStageInfo(int totalMonsterCount)
    {
        isShowingExtraEffect = false;

        // ResetUI then hides every banner and discards any pending count callback before the mode
        // panels are chosen.
        ui_Score_1P.SetVisible(true, totalMonsterCount);
        ResetUI();

        //Infinity Mode
        if (GamePlayManager.Instance._gameMode == GameMode.InfinityMode)
        {
            // Each branch leaves exactly one of the three info panels active: the infinity panel
            // here, the tutorial panel next, and the stage panel for any other mode.
            ui_TutorialInfo.gameObject.SetActive(false);
            ui_InfinityMode.SetActive(true);
            ui_stageInfo.gameObject.SetActive(false);
        }
            //Tutorial Mode
        else if (GamePlayManager.Instance._gameMode == GameMode.TutorialMode)
        {
            ui_TutorialInfo.gameObject.SetActive(true);
            ui_InfinityMode.SetActive(false);
            ui_stageInfo.gameObject.SetActive(false);
        }
            //Arcade Mode
        else
        {
            ui_TutorialInfo.gameObject.SetActive(false);
            ui_InfinityMode.SetActive(false);
            ui_stageInfo.gameObject.SetActive(true);
        }
        
        // The monster counter starts at 0 of 0 until SetMonsterCount supplies real numbers.
        ui_MonsterCount.Reset();
        ui_MonsterCount.ShowNumber(0, 0);
    }
    
    #endregion

    #region 우승 컨트롤 
    public void PlayCongratulation()
    {
        // The object is activated before Play, because an Animator on an inactive GameObject does
        // not play.
        ani_Congratutration.gameObject.SetActive(true);
        ani_Congratutration.Play(_congratulationAnimationName);
    }
    public void HideCongratulation()
    {
        // Only plays the hide state; the object stays active.
        ani_Congratutration.Play(_congratulationAnimationHideName);
        
    }
    public void ShowCongratulationButton()
    {
        SoundManager.Instance.PlayEffect(List_EffectSound.Button_01);
        button_Congraturation.gameObject.SetActive(true);
    }
    public void HideCongratulationButton()
    {
        // A missing button reference is ignored here and in IsCongratulationButtonActive, which
        // then returns false.
        if (button_Congraturation != null)
        {
            button_Congraturation.gameObject.SetActive(false);
        }
    }

    public bool IsCongratulationButtonActive()
    {
        if (button_Congraturation != null)
        {
            return button_Congraturation.gameObject.activeSelf;
        }
        return false;
    }
    #endregion

    public void PlayHurryUpEffect()
    {
        effect_HurryUp.PlayHurryUpEffect();
    }

    #region StageCount
    /// <summary>
    /// Changes the number at once, with no banner animation.
    /// </summary>
    public void SetStageInfo(int index)
    {
        ui_stageInfo.ShowNumber(index);
    }

    /// <summary>
    /// The number is set at once, but the banner only appears 0.5s later in DoStage.
    /// </summary>
    public void ShowStageCount(int stageCount)
    {
        ui_StageCount.ShowNumber(stageCount);
        // The earlier DoStage is stopped first, so it cannot hide the new banner early.
        StopCoroutine(_doStageName);
        StartCoroutine(_doStageName);
    }

    /// <summary>
    /// Timeline: wait 0.5s, show the banner at the origin, hold it 1.5s, then hide it, 2s after the
    /// call in all.
    /// </summary>
    IEnumerator DoStage()
    {
        yield return new WaitForSeconds(0.5f);
        ui_StageCount.transform.localPosition = stageCountEffectPosition;
        ui_StageCount.gameObject.SetActive(true);

        yield return new WaitForSeconds(1.5f);

        ui_StageCount.gameObject.SetActive(false);
    }
    #endregion

    #region WaveCount
    
    public void SetInfinityWave(int infinityWaveCount)
    {
        ui_InfinityWave.ShowNumber(infinityWaveCount, 1);
    }

    /// <summary>
    /// The total comes first and the hit count second, in the same order ShowNumber receives them.
    /// </summary>
    public void SetMonsterCount(int total , int currentHit)
    {
        ui_MonsterCount.ShowNumber(total, currentHit);
    }

    /// <summary>
    /// Unlike ShowStageCount, an earlier DoWave is not stopped first.
    /// </summary>
    public void ShowWaveCount(int waveCount)
    {

        ui_WaveCount.ShowNumber(waveCount);
        StartCoroutine(_doWaveName);
    }

    /// <summary>
    /// Same 0.5s delay and 1.5s display as DoStage, applied to the wave banner.
    /// </summary>
    IEnumerator DoWave()
    {
        yield return new WaitForSeconds(0.5f);
        ui_WaveCount.transform.localPosition = stageCountEffectPosition;
        ui_WaveCount.gameObject.SetActive(true);

        yield return new WaitForSeconds(1.5f);

        ui_WaveCount.gameObject.SetActive(false);
    }
    #endregion
    #region Score & Hit
    #region 점수관련 
    public void AddScore(int hitCombo, int score)
    {
        // Letters light at once only when no flash sequence is running; MarkExtraHit runs either
        // way, so a hit during the sequence is still recorded.
        if (!isShowingExtraEffect)
        {
            ui_Score_1P.LightUpExtra(score); 
        }
        ui_Score_1P.MarkExtraHit(score);
    }

    void RefreshExtraSprites(int index)
    {
        ui_Score_1P.RefreshExtraSprites();

    }

    /// <summary>
    /// Only the second argument, the letter slot from 1 to 5, reaches ui_Score_1P.
    /// </summary>
    void PlayEffect(int playerIndex , int index)
    {
        ui_Score_1P.LightUpExtraForEffect(index);
    }

    void ResetExtraSprites(int player_Index)
    {
        ui_Score_1P.ResetExtraSprites(); 
    }

    #endregion
    /// <summary>
    /// True from StartExtraEffect until DoExtraEffect finishes; Awake and ShowStageInfo also clear
    /// it.
    /// </summary>
    bool isShowingExtraEffect;
    public void ResetExtraScore()
    {
        ui_Score_1P.ResetExtraHits(); 
    }
    public void StartExtraEffect(int lifeCount)
    {
        // Stopping and restarting means only one sequence runs. A stopped run never reaches its
        // flag reset, but the new run clears the flag when it ends.
        isShowingExtraEffect = true;
        extraEffectPlayer = 1;
        ui_Score_1P.ResetExtraHits();
        
        StopCoroutine(_doExtraEffectName);
        StartCoroutine(_doExtraEffectName);
    }

    /// <summary>
    /// In this class it is only ever set to 1.
    /// </summary>
    int extraEffectPlayer;
    /// <summary>
    /// Two sweeps light slots 1 to 5 one at a time, 0.1s apart, then three flashes light all five
    /// at once; each pass is held 0.2s and followed by a reset and a 0.1s gap. Traced: the first
    /// sweep runs 0 to 0.4s, the second 0.7 to 1.1s, the flashes come at 1.4s, 1.7s and 2.0s, and
    /// the final reset is at 2.2s.
    /// </summary>
    IEnumerator DoExtraEffect()
    {
        // Read once at the start, so a later change to extraEffectPlayer does not affect a run in progress.
        int index = extraEffectPlayer; 

        // Any other effects running on ui_Score_1P are stopped first, so the sweep starts from
        // still letters.
        if (index == 1)
        {
            ui_Score_1P.StopAllEffects();
        }

        ResetExtraSprites(index);
        PlayEffect(index, 1);

        yield return new WaitForSeconds(0.1f);
        PlayEffect(index, 2);

        yield return new WaitForSeconds(0.1f);
        PlayEffect(index, 3);

        yield return new WaitForSeconds(0.1f);
        PlayEffect(index, 4);

        yield return new WaitForSeconds(0.1f);
        PlayEffect(index, 5);

        yield return new WaitForSeconds(0.2f);
        ResetExtraSprites(index);
        yield return new WaitForSeconds(0.1f);
        PlayEffect(index, 1);

        yield return new WaitForSeconds(0.1f);
        PlayEffect(index, 2);

        yield return new WaitForSeconds(0.1f);
        PlayEffect(index, 3);

        yield return new WaitForSeconds(0.1f);
        PlayEffect(index, 4);

        yield return new WaitForSeconds(0.1f);
        PlayEffect(index, 5);

        yield return new WaitForSeconds(0.2f);
        ResetExtraSprites(index);
        yield return new WaitForSeconds(0.1f);
        PlayEffect(index, 1);
        PlayEffect(index, 2);
        PlayEffect(index, 3);
        PlayEffect(index, 4);
        PlayEffect(index, 5);

        yield return new WaitForSeconds(0.2f);
        ResetExtraSprites(index);
        yield return new WaitForSeconds(0.1f);
        PlayEffect(index, 1);
        PlayEffect(index, 2);
        PlayEffect(index, 3);
        PlayEffect(index, 4);
        PlayEffect(index, 5);

        yield return new WaitForSeconds(0.2f);
        ResetExtraSprites(index);
        yield return new WaitForSeconds(0.1f);
        PlayEffect(index, 1);
        PlayEffect(index, 2);
        PlayEffect(index, 3);
        PlayEffect(index, 4);
        PlayEffect(index, 5);

        yield return new WaitForSeconds(0.2f);
        // The final reset is followed by RefreshExtraSprites, which redraws the letters from their stored
        // state.
        ResetExtraSprites(index);
        RefreshExtraSprites(index);

        // Cleared only for index 1, the only value StartExtraEffect sets.
        if (index == 1)
        {
            isShowingExtraEffect = false;
        }
    }
    #endregion

    #region Extra
    //Extra Item
    public void ShowBonusScore(int playerIndex, int score)
    {
        // Any other player index does nothing; the same holds for ShowLifeCount.
        if (playerIndex == 1)
        {
            ui_Score_1P.ShowScore(score);
        }
    }

    //Extra Type을 체크하는 UI Score Animation
    public void ShowLifeCount(int playerIndex, int lifeCount, bool isLifeUp)
    {
        if (playerIndex == 1)
        {
            ui_Score_1P.ChangeLifeCount(lifeCount, isLifeUp);
        }
    }
    #endregion

    #region Ready & Clear
    public void ShowReady()
    {
        // A second call restarts the Ready/Go timeline from the start instead of running two.
        StopCoroutine(_doReadyName);
        StartCoroutine(_doReadyName);
    }

    /// <summary>
    /// Timeline: Ready shows from 0.5s to 2.0s, Go from 2.5s to 3.0s, and then the stage banner is
    /// hidden too.
    /// </summary>
    IEnumerator DoReady()
    {
        yield return new WaitForSeconds(0.5f);

        //Ready
        ui_Ready.transform.localPosition = stageCountEffectPosition;
        ui_Ready.gameObject.SetActive(true);
        yield return new WaitForSeconds(1.5f);

        ui_Ready.gameObject.SetActive(false);

        yield return new WaitForSeconds(0.5f);

        //Go
        ui_Go.gameObject.transform.localPosition = stageCountEffectPosition;
        ui_Go.gameObject.SetActive(true);
        yield return new WaitForSeconds(0.5f);

        ui_Go.gameObject.SetActive(false);

        // If ShowStageCount was called with ShowReady, DoStage has already hidden this banner at
        // 2.0s; this also hides it when it was shown some other way.
        ui_StageCount.gameObject.SetActive(false); 
    }
    #endregion

    #region Clear&Fail Playscene UI함수들

    //Result UI Setting
    public void ShowClear(bool isComplete)
    {
        ui_Clear.gameObject.SetActive(true);

        // isComplete only chooses between starting and resetting the banner motion; the completion
        // particles at the end play in both cases.
        if (isComplete)
        {
            ui_Clear.StartMoving();
        }
        else
        {
            ui_Clear.ResetMove();
        }

        effect_Complete.PlayEffect();
    }

    public void ShowFail(bool isMonsterStuck)
    {
        ui_Fail.gameObject.SetActive(true);

        // Same choice as ShowClear, but no particle effect is played.
        if (isMonsterStuck)
        {
            ui_Fail.StartMoving();
        }
        else
        {
            ui_Fail.ResetMove();
        }
    }

    //Initialize UI State
    public void ResetUI()
    {
        // Every transient element is moved to hiddenPosition and deactivated, so ShowStageInfo
        // starts from a blank overlay.
        ui_Go.gameObject.transform.localPosition = hiddenPosition;
        ui_Go.gameObject.SetActive(false);

        ui_Ready.transform.localPosition = hiddenPosition;
        ui_Ready.gameObject.SetActive(false);

        ui_Clear.Hide(hiddenPosition);
        ui_Clear.gameObject.SetActive(false);

        ui_Fail.Hide(hiddenPosition);
        ui_Fail.gameObject.SetActive(false);

        // The result panel is only deactivated; ShowResult sets its position each time it is
        // shown.
        ui_result.gameObject.SetActive(false);
        ui_StageCount.transform.localPosition = hiddenPosition;
        ui_StageCount.gameObject.SetActive(false);

        ui_WaveCount.transform.localPosition = hiddenPosition;
        ui_WaveCount.gameObject.SetActive(false);

        // The completion effect goes back to its pool here, so ShowClear plays it again from a
        // released state.
        effect_Complete.ReleaseToPool();
        // A count callback still pending from the previous stage is dropped, so it cannot fire
        // into the new one.
        _nextCallBack = null;
    }

    public void ShowResult(bool isShowScore)
    {
        if (isShowScore)
        {
            // With the score shown, the result panel sits 100 units above the origin; without it,
            // the panel is centered.
            ui_result.gameObject.transform.localPosition = stageCountEffectPosition + new Vector3(0, 100, 0);
        }
        else
        {
            ui_result.gameObject.transform.localPosition = stageCountEffectPosition;
        }
        ui_result.gameObject.SetActive(true);
    }

    public void HideResult()
    {
        ui_result.gameObject.SetActive(false);
    }
    #endregion
    #region Coin Reward Extra Score 보여주기 
    public void ShowComboText(int hitType, int score )
    {
        uiTextEffectCombo.PlayPopCombo(hitType);
    }

    public void ShowExtraText(int rareScore)
    {
        uiTextEffectExtra.PlayExtraEffect();
      
    }
    #endregion


    #region INTRO Count 
    /// <summary>
    /// doAfterMethod goes straight to the transition controller, which decides when to call it.
    /// </summary>
    public void PlayTransition(VoidDelegate doAfterMethod)
    {
        transition_GamePlayManager.ShowTransition(doAfterMethod); 
    }

    public void PlayTransitionIn()
    {
        transition_GamePlayManager.HideTransition(); 
    }
    public void CancelTransition()
    {
        transition_GamePlayManager.ResetTransition(); 
    }

    #endregion
    #region Count
    /// <summary>
    /// Stops and hides the counter without running CountFinish, so ResumeFromPause is not called
    /// and _nextCallBack stays stored.
    /// </summary>
    public void StopCountAnimation()
    {
        _countAnimator.Stop(); 
        _countAnimator.gameObject.SetActive(false); 
    }
    public void StartCount(VoidDelegate callBack)
    {
        // The first non-null callback wins. For example, StartCount(A) then StartCount(B) before
        // the count finishes runs only A, and a null argument leaves any stored callback in place.
        if (callBack != null && _nextCallBack == null)
        {
            _nextCallBack = callBack;
        }
        _countAnimator.gameObject.SetActive(true);
        _countAnimator.PlayInFixedTime(_countAnimationName);
    }

    /// <summary>
    /// Not called from this class; each of these three plays one count sound through
    /// PlayUniqueEffect.
    /// </summary>
    [DoNotRename]
    public void PlaySoundEffectCount_01()
    {
        SoundManager.Instance.PlayUniqueEffect(List_EffectSound.PauseCount_01);
    }
    [DoNotRename]
    public void PlaySoundEffectCount_02()
    {
        SoundManager.Instance.PlayUniqueEffect(List_EffectSound.PauseCount_02);
    }
    [DoNotRename]
    public void PlaySoundEffectCount_03()
    {
        SoundManager.Instance.PlayUniqueEffect(List_EffectSound.PauseCount_03);
    }

    /// <summary>
    /// Hides the counter, resumes play, then runs the stored callback. The callback is cleared only
    /// after it returns, so a StartCount made from inside the callback cannot store a new one.
    /// </summary>
    [DoNotRename]
    void CountFinish()
    {
        _countAnimator.gameObject.SetActive(false);
        GamePlayManager.Instance.ResumeFromPause();
        if (_nextCallBack != null)
        {
            _nextCallBack();
            _nextCallBack = null;
        }
    }

    #endregion
}
