/*
 * Drives a settings popup. On enable it replays the show animation and sets each On/Off indicator
 * pair from SoundManager's music, effect and vibration volumes. Each press handler toggles one
 * setting between 0 and 1 and flips its pair to match; turning sounds or vibration on also gives a
 * sample. ClosePopup only fires the hide trigger. SetActiveFalse deactivates the object and clears
 * PopUpManager's popup flag.
 */
using UnityEngine;
using UnityEngine.UI;
using Obfuscator.Attribute;

public class Setting_Controller : MonoBehaviour 
{
	public Animator _animator;

	public Text _text_FB;

	public GameObject checking_Music_On;
	public GameObject checking_Music_Off;
	
	public GameObject checking_Sounds_On;
	public GameObject checking_Sounds_Off;
	
	public GameObject checking_Vibrate_On;
	public GameObject checking_Vibrate_Off;

	void OnEnable()
	{
		// A DoHide trigger left over from an earlier close would stay set until consumed, so it is
		// cleared before the show animation restarts.
		_animator.ResetTrigger("DoHide");
		_animator.PlayInFixedTime("Ani_PopupShow");

		// Any volume above zero counts as on, so a volume of 0.3 shows the On indicator.
		if( SoundManager.Instance.BgmVolume > 0f ) {
			checking_Music_On.SetActive(true);
			checking_Music_Off.SetActive(false);
		} else {
			checking_Music_On.SetActive(false);
			checking_Music_Off.SetActive(true);
		}
		if( SoundManager.Instance.EffectVolume > 0f ) {
			checking_Sounds_On.SetActive(true);
			checking_Sounds_Off.SetActive(false);
		} else {
			checking_Sounds_On.SetActive(false);
			checking_Sounds_Off.SetActive(true);
		}
		if( SoundManager.Instance.VibrationVolume > 0f ) {
			checking_Vibrate_On.SetActive(true);
			checking_Vibrate_Off.SetActive(false);
		} else {
			checking_Vibrate_On.SetActive(false);
			checking_Vibrate_Off.SetActive(true);
		}
	}

	[DoNotRename]
	public void FacebookLogin()
	{
		// Permissions are requested only when no user is logged in. Otherwise the method just
		// appends a note to GameManager's logTest text.
		if(FacebookManager.Instance.IsUserLoggedIn() == false)
		{
			FacebookManager.Instance.RequestReadPermissions();
		}
		else
		{
			GameManager.Instance.logTest += "\n FacebookLogin Is Already Login";
		}
	}
	
	[DoNotRename]
	public void ClosePopup()
	{
		_animator.SetTrigger("DoHide");
	}
	
	[DoNotRename]
	public void PressMusicButton()
	{
		if( SoundManager.Instance.BgmVolume > 0f ) {
			checking_Music_On.SetActive(false);
			checking_Music_Off.SetActive(true);
			// Turning music back on always restores full volume 1.0, not any earlier level.
			SoundManager.Instance.SetBgmVolume(0.0f);
		} else {
			checking_Music_On.SetActive(true);
			checking_Music_Off.SetActive(false);
			SoundManager.Instance.SetBgmVolume(1.0f);
		}
	}
	
	[DoNotRename]
	public void PressSoundsButton()
	{
		if( SoundManager.Instance.EffectVolume > 0f ) {
			SoundManager.Instance.SetEffectVolume(0.0f);
			checking_Sounds_On.SetActive(false);
			checking_Sounds_Off.SetActive(true);
		} else {
			SoundManager.Instance.SetEffectVolume(1.0f);

			checking_Sounds_On.SetActive(true);
			checking_Sounds_Off.SetActive(false);

			// The sample button sound plays after effects volume is raised to 1.
			SoundManager.Instance.PlayUniqueEffect(List_EffectSound.Button_00);
		}
	}
	
	[DoNotRename]
	public void PressVibrateButton()
	{
		if( SoundManager.Instance.VibrationVolume > 0f ) {
			SoundManager.Instance.SetVibrationVolume(0.0f);
			checking_Vibrate_On.SetActive(false);
			checking_Vibrate_Off.SetActive(true);
		} else {
			SoundManager.Instance.SetVibrationVolume(1.0f);
			
			checking_Vibrate_On.SetActive(true);
			checking_Vibrate_Off.SetActive(false);
			
			SoundManager.Instance.Vibrate();
		}
	}
	
	[DoNotRename]
	public void SetActiveFalse()
	{
		this.gameObject.SetActive(false);
		// Deactivation and clearing the popup flag happen together, so PopUpManager does not keep
		// treating the popup as open.
		PopUpManager.Instance.isPopup = false;
	}
	
	[DoNotRename]
	public void PressPrivacyButton()
	{
		Application.OpenURL(GameConfig.PrivacyPolicyUrl);
	}

	[DoNotRename]
	public void PressFacebookPageButton()
	{
		GooglePluginManager.Instance.OpenFacebookPage();
	}
}
