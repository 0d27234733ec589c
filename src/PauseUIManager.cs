/*
 * Handles the pause popup's buttons through a single index. Index 0 exits the stage, 1 resumes,
 * and any other value retries the stage. Exit and retry both record progress in classic mode
 * first.
 */
using Obfuscator.Attribute;
using UnityEngine;

public class PauseUIManager : MonoBehaviour
{
    public Animator _animator;

    void OnEnable()
    {
        _animator.PlayInFixedTime(StringKeys.AniPopupShow);
    }

    [DoNotRename]
    public void SelectButton(int index)
    {
        if (index == 0)
        {
            if (GamePlayManager.Instance._gameMode == GameMode.ClassicMode)
            {
                // Records the stage before the current one; pausing on stage 5 raises the best
                // stage to 4.
                SaveData.RaiseBestStage(GamePlayManager.Instance._gameStage - 1);
            }
            GamePlayManager.Instance.ExitStage();
        }
        else if (index == 1)
        {
            gameObject.SetActive(false);
            // Pausing from the result screen resumes directly; otherwise play restarts through the
            // countdown with the pause button shown again.
            if (GamePlayManager.Instance.BeforeState == GameState.Game_Result)
            {
                GamePlayManager.Instance.ResumeFromPause();
            }
            else
            {
                GamePlayManager.Instance.playSceneUIManager.StartCount(null);
                GamePlayManager.Instance.ShowPauseButton();
            }
        }
        else
        {
            // Time scale is restored before the retry starts.
            Time.timeScale = 1;
            gameObject.SetActive(false);
            if (GamePlayManager.Instance._gameMode == GameMode.ClassicMode)
            {
                SaveData.RaiseBestStage(GamePlayManager.Instance._gameStage - 1);
            }
            GamePlayManager.Instance.RetryStageFromMenu();
        }


    }
}
