/*
 * Plays one-shot text animations on a UI object through its Animator and shows a combo count built
 * from digit sprites. Each play method switches the object off and back on before calling
 * Animator.Play, so an effect that is already showing starts again. StopAni hides the object and,
 * when isReleaseObject is set, returns it to the pool under objectName.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using Obfuscator.Attribute;

public class UI_TextEffect_Controller : MonoBehaviour
{
	Animator ani;

	/// <summary>
	/// Finds the Animator on first use and caches it.
	/// </summary>
	Animator _ANI
	{
		get
		{
			if(ani == null)
			{
				ani = this.GetComponent<Animator> ();
			}
			return ani;
		}
	}
    public Image[] comboNumbers;
    public RectTransform rect_ComboText;
	public bool isReleaseObject;
	public string objectName;
	[DoNotRename]
	public void StopAni()
	{
		this.gameObject.SetActive (false);
		if (isReleaseObject) {
			GameResources.ReturnToPool (objectName, this.gameObject);
		}

	}
	public void PlayHurryUpEffect()
	{
		if (this.gameObject.activeSelf)
			this.gameObject.SetActive (false);
		
		this.gameObject.SetActive (true);
		this._ANI.Play (StringKeys.EffectTextHurryup);
	}
    public void PlayBoomEffect()
    {
        if (this.gameObject.activeSelf)
            this.gameObject.SetActive(false);

        this.gameObject.SetActive(true);
        this._ANI.Play(StringKeys.EffectTextBoomName); 
    }
    public void PlayExtraEffect()
    {
        if (this.gameObject.activeSelf)
            this.gameObject.SetActive(false);

        this.gameObject.SetActive(true);
        this._ANI.Play(StringKeys.EffectTextBoomSpaced);
    }
    /// <summary>
    /// コンボ表示【コンボ再生】
    /// </summary>
	public void PlayPopCombo(int amount)
	{
        // The digit count comes from the decimal string, so 12 gives 2.
        int _digitCount = amount.ToString().Length;

        List<int> _listnumber = CharacterUnlockRules.GetDigits(amount, _digitCount);

        for (int i = 0; i < comboNumbers.Length; i++)
        {
            if (i < _digitCount)
            {
                // Images are filled from the end of the digit list: for 12, comboNumbers[0] gets
                // _listnumber[1] and comboNumbers[1] gets _listnumber[0]. Any extra images are
                // cleared and hidden.
                comboNumbers[i].sprite = GamePlaySceneResources.Instance.sprites_number_combo[_listnumber[_digitCount - i - 1]];
                comboNumbers[i].enabled = true;
            }
            else
            {
                comboNumbers[i].sprite = null;
                comboNumbers[i].enabled = false;
            }
        }
		// A combo of 0 hides the combo label, a single digit moves the label to x = 38, and longer
		// counts place it at 0.
		if(_digitCount == 0 || amount == 0)
        {
            rect_ComboText.gameObject.SetActive(false);
        }
		else if(_digitCount == 1)
        {
            rect_ComboText.gameObject.SetActive(true);
            rect_ComboText.localPosition = new Vector3(38, 0,0);
        }else{
            rect_ComboText.gameObject.SetActive(true);
            rect_ComboText.localPosition = new Vector3(0, 0,0);
        }

        if (this.gameObject.activeSelf)
            this.gameObject.SetActive(false);

        this.gameObject.SetActive(true);
        this._ANI.Play(StringKeys.EffectTextComboSolo);
        SoundManager.Instance.PlayEffect(List_EffectSound.LastKill);
        SoundManager.Instance.Vibrate();
    }
    
}
