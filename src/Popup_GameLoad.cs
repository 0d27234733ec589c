/*
 * Offers the choice to continue from the saved stage, start from the beginning, or close. Show
 * stores three callbacks, displays the saved stage number and marks a popup as open. The
 * isButtoned flag lets only one button act per Show. The start buttons clear the popup flag right
 * away but leave the object active. Close instead plays the hide animation, and SetActiveFalse
 * deactivates the object and clears the flag.
 */
using Obfuscator.Attribute;
using UnityEngine;
using UnityEngine.UI;

public class Popup_GameLoad : MonoBehaviour {


    bool isButtoned = false;

    public Animator _animator;
    private VoidDelegate saveStageEvent;
    private VoidDelegate startEvent;
    private VoidDelegate closeEvent;

    public ScorePointUIManager _stage_Save;

    public void Show(VoidDelegate onSaveStage, VoidDelegate onBeginning ,VoidDelegate onClose)
    {
        PopUpManager.Instance.isPopup = true;
        isButtoned = false;
        saveStageEvent = onSaveStage;
        startEvent = onBeginning;
        closeEvent = onClose;

        // The number shown is whatever stage Button_Save in the continue popup stored last.
        _stage_Save.ShowNumber(SaveData.SavedStage);

        gameObject.SetActive(true);
    }

    [DoNotRename]
    public void Button_StartSaveStage () {
        if(!isButtoned)
        {
            if (saveStageEvent != null)
            {
                saveStageEvent();
            }
            isButtoned = true;
            PopUpManager.Instance.isPopup = false;

        }
    }

    [DoNotRename]
    public void Button_StartBeginning()
    {
        if (!isButtoned)
        {

            if (startEvent != null)
            {
                startEvent();
            }
            isButtoned = true;
            PopUpManager.Instance.isPopup = false;

        }
    }

    [DoNotRename]
    public void Button_Close()
    {
        if (!isButtoned)
        {
            if (closeEvent != null)
            {
                closeEvent();
            }
            isButtoned = true;
            // The popup stays visible until the hide animation; isPopup remains true until
            // SetActiveFalse runs.
            _animator.SetTrigger("DoHide");
        }
    }

    [DoNotRename]
    public void SetActiveFalse()
    {
        gameObject.SetActive(false);
        PopUpManager.Instance.isPopup = false;
    }


}
