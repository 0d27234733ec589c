/*
 * Runs the end-of-stage result screen. ShowResult resets the four digit displays and starts
 * DoResultEffect, which runs the score tally and then the bonus tally, adds the bonus, shows the
 * total, records bests, submits the score and then shows the close button. Once that button is up,
 * Z or joystick button 1 in Update, or a DoBackButton call, schedules ExitStage half a second
 * later. Pressing X or joystick button 0 during a tally sets isFastCount, which makes the tallies
 * run ten times faster.
 */
using System.Collections;
using UnityEngine;

public class GameResultManager : MonoBehaviour
{
	private ScoreManager scoreManager;

	public GameObject ui_result;
	public ResultScoreManager score_1P;
	public ResultScoreManager bonusScore_1P;
	public ResultScoreManager stage_1P;
	public ResultScoreManager totalScore_1P;

	public GameObject _object_CloseButton;

	/// <summary>
	/// Shared by both tallies, so a press during the score tally also speeds up the bonus tally; it
	/// is cleared only in Start and ShowResult.
	/// </summary>
	private bool isFastCount;

	/// <summary>
	/// Invoke and StartCoroutine look these methods up by name at run time, so each string must
	/// match its method name exactly or the call silently does nothing.
	/// </summary>
	private readonly string kScheduleInvoke = "InvokeVoid";
	private readonly string kCoroutine_DoResultEffect = "DoResultEffect";
	private readonly string kCoroutine_DoCalculateScore = "DoCalculateScore";
	private readonly string kCoroutine_DoCalculatePlayTime = "DoCalculatePlayTime";

	/// <summary>
	/// isActiveCloseButton becomes true only at the end of DoResultEffect; isActionCloseButton
	/// stops a close from being scheduled more than once.
	/// </summary>
	private bool isActiveCloseButton;
	private bool isActionCloseButton;
	private float score_countTime;

	void Start ()
	{
		isActiveCloseButton = false;
		isActionCloseButton = false;
		isFastCount = false;
	}
	
	void Update ()
	{
		// Key presses are honoured only after the result effect has finished and the close button
		// is showing.
		if (isActiveCloseButton && !isActionCloseButton)
		{
			if (Input.GetKeyDown(KeyCode.Z) || Input.GetKeyDown(KeyCode.JoystickButton1))
			{
				isActionCloseButton = true;
				ScheduleClose();
			}
		}
	}

	[Obfuscator.Attribute.DoNotRename]
	public void DoBackButton()
	{
		// Setting this flag makes the key check in Update and a second press here skip, so
		// ExitStage is not scheduled twice.
		if (isActionCloseButton) return;
		isActionCloseButton = true;
		ScheduleClose();
	}

	/// <summary>
	/// Callers set isActionCloseButton before calling this, which keeps ExitStage from being queued
	/// more than once.
	/// </summary>
	public void ScheduleClose()
	{
		Invoke(kScheduleInvoke, 0.5f);
	}

	private void InvokeVoid()
	{
		GamePlayManager.Instance.ExitStage();
	}

	/// <summary>
	/// Invoke is not a coroutine, so a close already scheduled by ScheduleClose still runs after
	/// this.
	/// </summary>
	public void StopCoroutines()
	{
		StopAllCoroutines();
	}

	public void ShowResult(ScoreManager scoreManager)
	{
        isFastCount = false;
        this.scoreManager = scoreManager;
        score_1P.ShowScoreDigits(0);
        bonusScore_1P.ShowScoreDigits(0);
        // In InfinityMode the stage display shows the wave count; in other modes it shows the
        // stage number.
        if (GamePlayManager.Instance._gameMode == GameMode.InfinityMode)
        {
            stage_1P.ShowScoreDigits(this.scoreManager._waveCount_1P);
        }
        else
        {
            stage_1P.ShowScoreDigits(GamePlayManager.Instance._gameStage);
        }
        SoundManager.Instance.PlayEffect(List_EffectSound.Count);

        totalScore_1P.ShowScoreDigits(0);
        StartCoroutine(kCoroutine_DoResultEffect);
    }

    private IEnumerator DoResultEffect()
    {
        // The score tally finishes before the bonus tally starts, because both use
        // score_countTime.
        yield return StartCoroutine(kCoroutine_DoCalculateScore);

        yield return StartCoroutine(kCoroutine_DoCalculatePlayTime);

        SoundManager.Instance.PlayEffect(List_EffectSound.Count);

        // GetScore_1P is read after this call for the total display, the best-score checks and
        // both submissions.
        scoreManager.AddScore(1, scoreManager._bonusScroe_1P);

        totalScore_1P.ShowScoreDigits(scoreManager.GetScore_1P);

        if (GamePlayManager.Instance._gameMode == GameMode.InfinityMode)
        {
            // The best wave is stored only when TrySetBestScoreInfinity returns true.
            if (SaveData.TrySetBestScoreInfinity(scoreManager.GetScore_1P))
            {
                SaveData.SetBestWaveInfinity(scoreManager._waveCount);
            }
            PlatformManager.Instance.SubmitInfinityScore(scoreManager.GetScore_1P);
        }
        else if (GamePlayManager.Instance._gameMode == GameMode.ClassicMode)
        {
            // A cleared stage counts as reached; otherwise the previous stage does, so failing on
            // stage 5 raises the best stage to 4.
            if (GamePlayManager.Instance.gameClear)
            {
                SaveData.RaiseBestStage(GamePlayManager.Instance._gameStage);

            }
            else 
            {
                SaveData.RaiseBestStage(GamePlayManager.Instance._gameStage - 1);
            }

            if (SaveData.TrySetBestScoreClassic(scoreManager.GetScore_1P))
            {
                if (GamePlayManager.Instance.gameClear)
                {
                    SaveData.SetClearStageClassic(GamePlayManager.Instance._gameStage);
                }
                else
                {
                    SaveData.SetClearStageClassic(GamePlayManager.Instance._gameStage - 1);
                }
            }
            PlatformManager.Instance.SubmitClassicScore(scoreManager.GetScore_1P);
        }

        // This runs in every mode, after the mode branches, and SavePrefs follows every SaveData
        // call above it.
        SaveData.ReportClassicScore(scoreManager.GetScore_1P);

        SaveData.SavePrefs();

        yield return new WaitForSeconds(0.1f);

        isActiveCloseButton = true;

		SoundManager.Instance.PlayEffect(List_EffectSound.Button_01);
		_object_CloseButton.SetActive(true);
    }

    /// <summary>
    /// Counts the shown score up from 0 to the final score with score_countTime as the Lerp factor.
    /// This takes 1 second, or 0.1 second in fast mode; with a score of 5000, after 0.25 second the
    /// display shows 1250. A zero score exits at once, with no wait and no sound, so the display
    /// keeps the 0 set by ShowResult.
    /// </summary>
    private IEnumerator DoCalculateScore()
    {
        score_countTime = 0;
        float showScore_1P = 0;
        float getScore_1P = scoreManager.GetScore_1P;
        
        if (getScore_1P == 0)
        {
            yield break;
        }
        yield return new WaitForSeconds(1);
        SoundManager.Instance.PlayLoopEffect(List_EffectSound.Count_Short);
        while (true)
        {
            if (!isFastCount)
            {
                if (Input.GetKeyDown(KeyCode.X) || Input.GetKeyDown(KeyCode.JoystickButton0))
                {
                    isFastCount = true;
                }
            }
            if (isFastCount)
            {
                score_countTime += Time.deltaTime * 10;
            }
            else
            {
                score_countTime += Time.deltaTime;
            }
            // At the end the display snaps to the exact final value and the looping sound stops
            // before the loop exits.
            if (score_countTime >= 1)
            {
                showScore_1P = (int)getScore_1P;
                score_1P.ShowScoreDigits((int)showScore_1P);
                SoundManager.Instance.StopLoopEffect(List_EffectSound.Count_Short);
                break;
            }
            showScore_1P = Mathf.Lerp(0, getScore_1P, score_countTime);
            score_1P.ShowScoreDigits((int)showScore_1P);
            // Waiting half of the last frame time usually resumes on the next frame, so each pass
            // adds roughly one frame's deltaTime.
            yield return new WaitForSeconds(Time.deltaTime / 2);
        }
    }

    /// <summary>
    /// Counts the bonus display from 0 to _bonusScroe_1P with the same timing as the score tally.
    /// It exits early, leaving the display at 0, when the play time is zero or the bonus is
    /// negative.
    /// </summary>
    private IEnumerator DoCalculatePlayTime()
    {
        if (scoreManager._playTime_1P == 0)
        {
            yield break;
        }
        float playTime_1P = scoreManager._playTime_1P;
        float lastTime_1P = playTime_1P;
        float bonus_1P = 0;
        float totalBonus_1P = scoreManager._bonusScroe_1P;
        if (totalBonus_1P < 0)
        {
            totalBonus_1P = 0;
            yield break;
        }
        yield return new WaitForSeconds(0.5f);
        SoundManager.Instance.PlayLoopEffect(List_EffectSound.Count_Short);
        // The score tally left score_countTime at 1 or more, and without this reset the loop would
        // finish on its first pass.
        score_countTime = 0;
        while (true)
        {
            if (!isFastCount)
            {
                if (Input.GetKeyDown(KeyCode.X) || Input.GetKeyDown(KeyCode.JoystickButton0))
                {
                    isFastCount = true;
                }
            }
            if (isFastCount)
            {
                score_countTime += Time.deltaTime * 10;
            }
            else
            {
                score_countTime += Time.deltaTime;
            }
            if (score_countTime >= 1)
            {
                bonus_1P = totalBonus_1P;
                lastTime_1P = playTime_1P;
            }
            else
            {
                bonus_1P = Mathf.Lerp(0, totalBonus_1P, score_countTime);
                lastTime_1P = Mathf.Lerp(0, playTime_1P, score_countTime);
            }
            // Clamps the bonus so the display never shows a negative number.
            if (bonus_1P < 0)
            {
                bonus_1P = 0;
            }
            bonusScore_1P.ShowScoreDigits((int)bonus_1P);
            if(score_countTime >= 1)
            {
                SoundManager.Instance.StopLoopEffect(List_EffectSound.Count_Short);
                break;
            }
            yield return new WaitForSeconds(Time.deltaTime / 2);
        }
    }
}
