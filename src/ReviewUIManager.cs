/*
 * Asks the player for a store review. OK opens the market and saves the done flag. Cancel hides
 * the prompt and saves without setting it. The three public flags are cleared each time the popup
 * is enabled, so callers can read which button was pressed.
 */
using Obfuscator.Attribute;
using UnityEngine;

public class ReviewUIManager : MonoBehaviour
{
    public Coins_Controller _effectsCoin_Controller;

    public Animator _animator;
    

    public bool _isReviewOK;
    public bool _isReviewCancel;
    public bool _isRewardOK;

    private readonly int beforePlayCount = 20;


    /// <summary>
    /// Resetting here makes the flags reflect only the current showing.
    /// </summary>
    void OnEnable()
    {
        _animator.PlayInFixedTime(StringKeys.AniPopupShow);
        _isReviewOK = false;
        _isReviewCancel = false;
        _isRewardOK= false;
    }

    public void Show()
    {
        gameObject.SetActive(true);
    }

    

    [DoNotRename]
    public void Button_OK()
    {
        _isReviewOK = true;
        GooglePluginManager.Instance.GoMarket();

        SaveData.ReviewGameDone = true; //다시는 나오지 않도록
        SaveData.SavePrefs();
        gameObject.SetActive(false);
    }

    [DoNotRename]
    public void Button_Cancel()
    {
        _isReviewCancel = true;

        gameObject.SetActive(false);
        SaveData.SavePrefs();
    }
}
