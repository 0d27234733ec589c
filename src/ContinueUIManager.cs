/*
 * Runs the continue popup. From it the player can revive through a rewarded video, pay coins to
 * revive, pay coins to save the stage, or close into game over. ResetState grants three continues
 * and one video. RefreshContinueUI greys buttons and picks notices from those counters and the
 * coin balance, then shows the panel. CanContinue tells callers whether any option is open. The
 * buttoned flag drops repeated presses until the next refresh or reset, or until a failed ad
 * clears it.
 */
using Obfuscator.Attribute;
using UnityEngine;
using UnityEngine.UI;

public class ContinueUIManager : MonoBehaviour
{
    public Animator _animator;

    /// <summary>
    /// Both paid actions cost 50 coins.
    /// </summary>
    private readonly int cost_Continue = 50;
    private readonly int cost_SaveStage = 50;

    /// <summary>
    /// Continues left; ResetState sets it to 3, and each video or coin continue takes one.
    /// </summary>
    int continueCount;
    [SerializeField]
    bool canWatchVideo;

    public ButtonController btn_Video;
    public ButtonController btn_Coin;
    public ButtonController btn_Save;

    /// <summary>
    /// With the video button shown, the coin button sits at x 150 beside it; alone, it is centred
    /// at x 0.
    /// </summary>
    public Vector3 btn_Coin_Position_Two = new Vector3(150f, 90f, 0f);
    public Vector3 btn_Coin_Position_one = new Vector3(0f, 90f, 0f);

    public GameObject notice_Continue_Count;
    public GameObject notice_Continue;
    public GameObject notice_Save;

    public GameObject object_Continue;

    public GameObject object_LockScreen;
    /// <summary>
    /// Set only inside CanContinue when a save button exists, and written out by Button_Save, so
    /// CanContinue has to run before a save.
    /// </summary>
    int gameStage;

    bool buttoned;

    public void ResetState()
    {
        buttoned = false;
        continueCount = 3;
        canWatchVideo = true;
        object_LockScreen.SetActive(false);
    }

    public void RefreshContinueUI()
    {
        // Re-arms the buttons each time the popup is shown again.
        buttoned = false;
        if (canWatchVideo)
        {
            btn_Video.SetGray(false);
            btn_Video.gameObject.SetActive(true);
            btn_Coin.transform.localPosition = btn_Coin_Position_Two;
        }
        else
        {
            btn_Video.SetGray(true);
            btn_Video.gameObject.SetActive(false);
            btn_Coin.transform.localPosition = btn_Coin_Position_one;
        }

        if (continueCount <= 0)
        {
            btn_Coin.SetGray(true);
            if (notice_Continue != null)
            {
                notice_Continue.SetActive(false);
            }
            if (notice_Continue_Count != null)
            {
                notice_Continue_Count.SetActive(true);
            }
        }
        else
        {
            // Example: continues left, 30 coins and the video already used gives a grey coin
            // button with notice_Continue shown; if the video is still available, the count notice
            // is shown instead.
            if (SaveData.coin < cost_Continue)
            {
                btn_Coin.SetGray(true);
                if (notice_Continue != null)
                {
                    if (!canWatchVideo)
                    {
                        notice_Continue.SetActive(true);
                        if (notice_Continue_Count != null)
                        {
                            notice_Continue_Count.SetActive(false);
                        }
                    }
                    else
                    {
                        notice_Continue.SetActive(false);
                        if (notice_Continue_Count != null)
                        {
                            notice_Continue_Count.SetActive(true);
                        }
                    }
                }
                else
                {
                    if (notice_Continue_Count != null)
                    {
                        notice_Continue_Count.SetActive(true);
                    }
                }
            }
            else
            {
                btn_Coin.SetGray(false);
                if (notice_Continue != null)
                {
                    notice_Continue.SetActive(false);
                }
                if (notice_Continue_Count != null)
                {
                    notice_Continue_Count.SetActive(true);
                }
            }
        }
        // When btn_Save is assigned, notice_Save must be assigned too, since it is used without a
        // null check.
        if (btn_Save != null)
        {
            if (SaveData.coin >= cost_SaveStage)
            {
                btn_Save.SetGray(false);
                notice_Save.SetActive(false);
            }
            else
            {
                btn_Save.SetGray(true);
                notice_Save.SetActive(true);
            }
        }
        gameObject.SetActive(true);
    }

    public bool CanContinue()
    {
        if (btn_Save != null)
        {
            gameStage = GamePlayManager.Instance._gameStage;
            // Example: continueCount 0 with 60 coins still returns true through the save option;
            // continueCount 2 with 10 coins and no video returns false.
            if ((continueCount > 0 && (SaveData.coin >= cost_Continue || canWatchVideo)) || SaveData.coin >= cost_SaveStage)
            {
                return true;
            }
        }
        else
        {
            // Without a save button, only a remaining continue paid by coins or video counts.
            if (continueCount > 0)
            {
                if (SaveData.coin >= cost_Continue || canWatchVideo)
                {
                    return true;
                }
            }
        }
        return false;
    }


    void OnEnable()
    {
        _animator.PlayInFixedTime(StringKeys.AniPopupShow);
    }

    [DoNotRename]
    public void Button_Save()
    {
        if (buttoned)
        {
            return;
        }
        buttoned = true;

        // The stage is recorded and the coins taken before SavePrefs, so both changes are written
        // together.
        SaveData.SavedStage = gameStage;
        SaveData.AddCoin(-cost_SaveStage);
        GamePlayManager.Instance.SyncUiCoinsFromTotal();
        SaveData.SavePrefs();

        gameObject.SetActive(false);

        // Time scale and the Game_Over state are only restored once the player closes the
        // confirmation popup.
        PopUpManager.Instance.ShowPopup(LanguageManager.GetSentence(LanguageKind.Popup_SaveStage), delegate
        {
            Time.timeScale = 1;
            GamePlayManager.Instance.SetGameState(GameState.Game_Over);
        }
        );


    }

    [DoNotRename]
    public void Button_Video()
    {
        if (buttoned)
        {
            return;
        }
        buttoned = true;

        // The lock screen covers input while the ad runs and is removed on both the success and
        // failure paths.
        object_LockScreen.SetActive(true);

        AdsManager.Instance.ShowRewardedAd(delegate ()
        {
            object_LockScreen.SetActive(false);
            continueCount--;
            canWatchVideo = false;
            // One life is always added; a second one, plus the life display update, follows only
            // while the stage is not cleared.
            GamePlayManager.Instance.scoreManager.AddLife(1);
            if (!GamePlayManager.Instance.IsStageCleared())
            {
                GamePlayManager.Instance.scoreManager.AddLife(1);
                GamePlayManager.Instance.playSceneUIManager.ShowLifeCount(1, GamePlayManager.Instance.scoreManager._life_1p, true);
            }
            GamePlayManager.Instance.ShowPauseButton();
            // The revival runs after the countdown, and only if the stage is still not cleared by
            // then.
            GamePlayManager.Instance.playSceneUIManager.StartCount(delegate ()
            {
                if (!GamePlayManager.Instance.IsStageCleared())
                {
                    GamePlayManager.Instance.mapData_Controller.userCharacter.BeginRevival();
                }
            }
            );

            gameObject.SetActive(false);
        },
        delegate ()
        {
            // On a failed or skipped ad, the buttons are re-armed so the player can pick another
            // option.
            buttoned = false;
            object_LockScreen.SetActive(false);
        }
        );
    }

    [DoNotRename]
    public void Button_Coin()
    {
        if (buttoned)
        {
            return;
        }
        buttoned = true;

        // If coins fall short, nothing else happens and buttoned stays set, so presses are ignored
        // until RefreshContinueUI or ResetState.
        if (SaveData.coin >= cost_Continue)
        {
            continueCount--;
            SaveData.AddCoin(-cost_Continue);
            GamePlayManager.Instance.SyncUiCoinsFromTotal();

            GamePlayManager.Instance.scoreManager.AddLife(1);
            if (!GamePlayManager.Instance.IsStageCleared())
            {
                GamePlayManager.Instance.scoreManager.AddLife(1);
                GamePlayManager.Instance.playSceneUIManager.ShowLifeCount(1, GamePlayManager.Instance.scoreManager._life_1p, true);
            }
            GamePlayManager.Instance.ShowPauseButton();
            GamePlayManager.Instance.playSceneUIManager.StartCount(delegate ()
            {
                if (!GamePlayManager.Instance.IsStageCleared())
                {
                    GamePlayManager.Instance.mapData_Controller.userCharacter.BeginRevival();
                }
            }
            );

            gameObject.SetActive(false);
        }
    }

    [DoNotRename]
    public void Button_Close()
    {
        if (buttoned)
        {
            return;
        }
        buttoned = true;

        // Restores the normal time scale before the game-over state takes over.
        Time.timeScale = 1;
        gameObject.SetActive(false);
        GamePlayManager.Instance.SetGameState(GameState.Game_Over);
    }



}
