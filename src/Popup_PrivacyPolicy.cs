/*
 * Privacy-consent popup with two separate check boxes, for terms and for the privacy policy, each
 * toggling a bool and its check-mark object. Show clears both boxes, activates the popup and plays
 * the show animation. Hide only fires the DoHide trigger; SetActiveFalse does the deactivation.
 * AreAllAgreed, polled by the startup sequence, is true only when both boxes are checked.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Popup_PrivacyPolicy : MonoBehaviour {
    public Animator _animator;
    public bool agree_Terms;
    public bool agree_PrivacyPolicy;

    public GameObject object_Check_Terms;
    public GameObject object_Check_PrivacyPolicy;

    void Init()
    {
        agree_Terms = false;
        agree_PrivacyPolicy = false;
        object_Check_Terms.SetActive(false);
        object_Check_PrivacyPolicy.SetActive(false);
    }

    public bool IsVisible()
    {
        return this.gameObject.activeSelf;
    }

    public void Show()
    {
        Init();
        this.gameObject.SetActive(true);
        // Clearing DoHide first stops a trigger left over from an earlier Hide from closing the
        // popup again as soon as it opens.
        _animator.ResetTrigger("DoHide");
        _animator.PlayInFixedTime("Ani_PopupShow");
    }
    [Obfuscator.Attribute.DoNotRename]
    public void SetActiveFalse()
    {
        this.gameObject.SetActive(false);
    }
    public void Hide()
    {
        _animator.SetTrigger("DoHide");
    }

    [Obfuscator.Attribute.DoNotRename]
    public void Open_Terms()
    {
        // Opens the address through Application.OpenURL, leaving the popup as it is.
        Application.OpenURL(GameConfig.TermsOfServiceUrl);
    }
    [Obfuscator.Attribute.DoNotRename]
    public void Open_PrivacyPolicy()
    {
        Application.OpenURL(GameConfig.PrivacyPolicyUrl);
    }

    [Obfuscator.Attribute.DoNotRename]
    public void CheckBox_Terms()
    {
        // Each press flips the flag and keeps the check-mark object in step with it.
        if(agree_Terms)
        {
            agree_Terms = false;
            object_Check_Terms.SetActive(false);
        }
        else
        {
            agree_Terms = true;
            object_Check_Terms.SetActive(true);
        }
    }
    [Obfuscator.Attribute.DoNotRename]
    public void CheckBox_PrivacyPolicy()
    {
        if(agree_PrivacyPolicy)
        {
            agree_PrivacyPolicy = false;
            object_Check_PrivacyPolicy.SetActive(false);
        }
        else
        {
            agree_PrivacyPolicy = true;
            object_Check_PrivacyPolicy.SetActive(true);
        }
    }

    public bool AreAllAgreed()
    {
        if(agree_Terms && agree_PrivacyPolicy)
            return true;
        else
            return false;
    }
}
