/*
 * A single On/Off toggle for the setting chosen by optionKind. Awake shows the indicator that
 * matches SoundManager's current volume for that setting. The three press handlers toggle their
 * own setting regardless of optionKind. So the click event must call the handler that matches the
 * kind, or the indicator will show the wrong setting.
 */
using UnityEngine;
using Obfuscator.Attribute;

public class SoundButton : MonoBehaviour
{
	public Kind optionKind;
	public GameObject object_On;
	public GameObject object_Off;

	public enum Kind {
		Music, Sounds, Vibrate
	}

	/// <summary>
	/// This runs once at wake-up, so volume changes made elsewhere afterwards are not reflected in
	/// the indicators.
	/// </summary>
	void Awake ()
	{
		switch(optionKind)
		{
		case Kind.Music:
			if( SoundManager.Instance.BgmVolume > 0f ) {
				object_On.SetActive(true);
				object_Off.SetActive(false);
			} else {
				object_On.SetActive(false);
				object_Off.SetActive(true);
			}
			break;
		case Kind.Sounds:
			if( SoundManager.Instance.EffectVolume > 0f ) {
				object_On.SetActive(true);
				object_Off.SetActive(false);
			} else {
				object_On.SetActive(false);
				object_Off.SetActive(true);
			}
			break;
		case Kind.Vibrate:
			if( SoundManager.Instance.VibrationVolume > 0f ) {
				object_On.SetActive(true);
				object_Off.SetActive(false);
			} else {
				object_On.SetActive(false);
				object_Off.SetActive(true);
			}
			break;
		}
	}

	[DoNotRename]
	public void PressMusicButton()
	{
		if( SoundManager.Instance.BgmVolume > 0f ) {
			SoundManager.Instance.SetBgmVolume(0.0f);
			object_On.SetActive(false);
			object_Off.SetActive(true);
		} else {
			// Music always comes back at 1.0, and any volume above zero reads as on.
			SoundManager.Instance.SetBgmVolume(1.0f);
			object_On.SetActive(true);
			object_Off.SetActive(false);
		}
	}

	[DoNotRename]
	public void PressSoundsButton()
	{
		if( SoundManager.Instance.EffectVolume > 0f ) {
			SoundManager.Instance.SetEffectVolume(0.0f);
			object_On.SetActive(false);
			object_Off.SetActive(true);
		} else {
			SoundManager.Instance.SetEffectVolume(1.0f);
			object_On.SetActive(true);
			object_Off.SetActive(false);
			
			// The button sound plays only when effects are switched on, after the volume is raised
			// to 1.
			SoundManager.Instance.PlayUniqueEffect(List_EffectSound.Button_00);
		}
	}
	
	[DoNotRename]
	public void PressVibrateButton()
	{
		if( SoundManager.Instance.VibrationVolume > 0f ) {
			SoundManager.Instance.SetVibrationVolume(0.0f);
			object_On.SetActive(false);
			object_Off.SetActive(true);
		} else {
			SoundManager.Instance.SetVibrationVolume(1.0f);
			object_On.SetActive(true);
			object_Off.SetActive(false);
			
			// A sample vibration is given only when vibration is switched on.
			SoundManager.Instance.Vibrate();
		}
	}
}
