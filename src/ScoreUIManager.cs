/*
 * Drives one player's score panel: the score digits, the remaining-life number, the row of extra
 * letters and the character icon with its life-up ceremony. SetVisible prepares the panel for a
 * round and must run first, since it creates the extra-hit flags and, when needed, spawns the
 * character animator the ceremony uses. Letter and ceremony effects run as coroutines started by
 * name, so the matching StopCoroutine calls can cancel them, and StopAllEffects cancels all of
 * them at once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using QuaneLor;
public class ScoreUIManager : MonoBehaviour
{
    public bool is1P;
    public Image _icon;
    public LifeCharacterManager _characterManager;
    public Animator _animator;
	public GameObject ui_Extra_Parent;
	public GameObject ui_rect_score;
	public Image[] ui_sprites_score;
	public ScorePointUIManager_ChangeEffect ui_score;
	public Image ui_sprite_LifeCount;
    public UIEffect_NumberChange ui_LifeCount;
	public Image[] ui_sprites_Extra;
	/// <summary>
	/// Layout widths for ShowScore: each digit past the first moves the score rect right by
	/// digitWidth, and each thousands boundary (at 4, 7 and 10 digits) adds commaWidth.
	/// </summary>
	float digitWidth=13;
	float commaWidth=17;
	float baseX=-294;
	/// <summary>
	/// One flag per extra letter, created with five entries by SetVisible; it stays null until
	/// then, so the extra-hit methods need SetVisible first.
	/// </summary>
	bool[] extraHits;
		List<int> scoreDigits;
	int digitCount;
	Vector3 extraScale=new Vector3(1.3f,1.3f,1);
	Color iconColor;
	readonly string effectExtraForEffectRoutine="DoEffectExtra_ForEffect";
	readonly string effectExtraRoutine="DoEffectExtra";
	readonly string ceremonyState="Ceremony";
	public void SetVisible(bool visible,int characterIndex)
	{
		if(visible==false)
		{
			gameObject.SetActive(false);
			return;
		}	
		extraHits=new bool[5];
		gameObject.SetActive(true);
		if(is1P)
		{
			ChangeLifeCount(GamePlayManager.Instance.GetLife(1),false);
		}	
		if(GamePlayManager.Instance._gameMode==GameMode.PracticeMode)
		{
			ui_Extra_Parent.SetActive(false);
		}
		else
		{
			// Clearing the flags before refreshing dims every letter to 40% alpha at normal scale,
			// so no pulse starts here.
			ResetExtraHits();
			RefreshExtraSprites();
			ui_Extra_Parent.SetActive(true);	
		}
		ShowScore(0);
		StopCoroutine(ceremonyRoutine);
		_icon.sprite=GameResources.GetCharacterIcon(characterIndex);
		_icon.color=Color.white;
		if(_animator==null)
		{
			_animator=_characterManager.SpawnCharacter(characterIndex);
		}	
		_animator.gameObject.SetActive(false);
	}
	public void ResetExtraHits()	
	{
		for(int i=0;i<ui_sprites_Extra.Length;i++)
		{
			extraHits[i]=false;
		}
	}
	public void MarkExtraHit(int extraNumber)
	{
		// extraNumber is 1-based: 1 sets the first flag. Only the flag changes; the sprite updates
		// on the next RefreshExtraSprites.
		if(extraHits[extraNumber-1]==false)
		{
			extraHits[extraNumber-1]=true;
		}
	}
	public void RefreshExtraSprites()
	{
		for(int i=0;i<ui_sprites_Extra.Length;i++)
		{
			if(extraHits[i])
			{
				ui_sprites_Extra[i].color=Color.white;
				StartExtraEffect(i);
			}
			else
			{
				ui_sprites_Extra[i].rectTransform.localScale=Vector3.one;
				ui_sprites_Extra[i].color=new Color(1,1,1,0.4f);
			}	
		}
	}
	public void ResetExtraSprites()
	{
		for(int i=0;i<ui_sprites_Extra.Length;i++)
		{
			ui_sprites_Extra[i].color=new Color(1,1,1,0.4f);
			ui_sprites_Extra[i].rectTransform.localScale=Vector3.one;
		}
	}
	public void LightUpExtra(int extraNumber)
	{
		ui_sprites_Extra[extraNumber-1].color=Color.white;
		StartExtraEffect(extraNumber-1);
	}
		public void LightUpExtraForEffect(int extraNumber)
		{
			ui_sprites_Extra[extraNumber-1].color=Color.white;
			StartExtraForEffect(extraNumber-1);
		}
	public void StopAllEffects()
	{
		StopAllCoroutines();
	}	
	public void StartExtraEffect(int index)
	{
		StartCoroutine(effectExtraRoutine,index);
	}	
	public void StartExtraForEffect(int index)
	{
		StartCoroutine(effectExtraForEffectRoutine,index);
	}
	// Each letter routine keeps its own timer and step, so two letters animating at once do not
	// disturb each other's timing.
	IEnumerator DoEffectExtra_ForEffect(int index)
	{
		float effectTimer=0;
		while(true)
		{
			effectTimer+=Time.deltaTime*8;
			if(effectTimer<1)
			{
				ui_sprites_Extra[index].rectTransform.localScale=Vector3.Lerp(Vector3.one,extraScale,effectTimer);
			}
			else
			{
				ui_sprites_Extra[index].rectTransform.localScale=extraScale;
				break;
			}
			yield return null;
		}
	}
	IEnumerator DoEffectExtra(int index)
	{
		float effectTimer=0;
		int effectStep=0;
		float effectSpeed=8;
		// Steps: 0 grows to 1.3 in about 0.125 s; 1 holds 0.05 s at 1.3, then shrinks to 1 in
		// about 0.1 s at speed 10; 2 snaps to 1 and grows again at speed 8; 3 holds 0.05 s at 1.3,
		// and the next frame exits through the step-3 break, leaving the letter enlarged.
		while(true)
		{
			effectTimer+=Time.deltaTime*effectSpeed;
			if(effectTimer<1)
			{
				if(effectStep==0||effectStep==2)
				{
					ui_sprites_Extra[index].rectTransform.localScale=Vector3.Lerp(Vector3.one,extraScale,effectTimer);	
				}
				else if(effectStep==1)
				{
					ui_sprites_Extra[index].rectTransform.localScale=Vector3.Lerp(extraScale,Vector3.one,effectTimer);
				}
				else
				{
					break;
				}
			}
			else
			{
				effectTimer=0;
				effectStep++;
				if(effectStep==1||effectStep==3)
				{
					effectSpeed=10;
					ui_sprites_Extra[index].rectTransform.localScale=extraScale;
					yield return new WaitForSeconds(0.05f);
				}
				else if(effectStep==2)
				{
					effectSpeed=8;
					ui_sprites_Extra[index].rectTransform.localScale=Vector3.one;
				}
				else
				{
					break;
				}
			}
			yield return null;
		}
	}
	public void ShowScore(int score)
	{
		scoreDigits=new List<int>();
		digitCount=score.ToString().Length;
		if(is1P)
		{
			float xpos=0;
			// Worked example: 12345 has 5 digits and takes the 4-6 branch, giving -294 + 39 + 17 +
			// 13 = -225; a score of 0 stays at -294.
			if(digitCount==10)
			{
				xpos=baseX+digitWidth*9+commaWidth*3+digitWidth*(digitCount-10);
			}
			else if(digitCount>=7)
			{
				xpos=baseX+digitWidth*6+commaWidth*2+digitWidth*(digitCount-7);
			}
			else if(digitCount>=4)
			{
				xpos=baseX+digitWidth*3+commaWidth+digitWidth*(digitCount-4);
			}
			else
			{
				xpos=baseX+digitWidth*(digitCount-1);
			}	
			ui_rect_score.transform.localPosition=new Vector3(xpos,0,0);
		}	
		scoreDigits=CharacterUnlockRules.GetDigits(score,digitCount);
		for(int i=0;i<ui_sprites_score.Length;i++)
		{
			if(i<digitCount)
			{
				ui_sprites_score[i].gameObject.SetActive(true);
				ui_sprites_score[i].sprite=GamePlaySceneResources.Instance.sprites_Number_Score[scoreDigits[i]];
			}
			else
			{
				ui_sprites_score[i].gameObject.SetActive(false);
			}
		}
	}
	public void ChangeLifeCount(int life,bool isLifeUp)
	{
		// The shown number is one less than life, with 0 kept at 0; life 3 shows 2.
		if(life!=0)
		{
			life--;
		}
		if(isLifeUp)
		{
			ui_LifeCount.SetNumber(life,1,FontKind.White_120px);
		}
		else
		{
			ui_LifeCount.SetNumber(life,-1,FontKind.White_120px);
		}
		// A life-up restarts the ceremony: any running one is stopped and the icon made opaque
		// before the new one fades it out.
		if(isLifeUp)
		{
			StopCoroutine(ceremonyRoutine);
			_icon.color=Color.white;
			StartCoroutine(ceremonyRoutine);
		}
	}
	readonly string ceremonyRoutine="DoCeremonyLifeUp";
	/// <summary>
	/// Hides the icon, plays the Ceremony state on the character for 4 s, hides it again, then
	/// raises icon alpha by deltaTime each frame, so it is opaque again after about 1 s. Needs
	/// _animator set by SetVisible.
	/// </summary>
	IEnumerator DoCeremonyLifeUp()
	{
		iconColor=_icon.color;
		iconColor.a=0;
		_icon.color=iconColor;
		_animator.gameObject.SetActive(true);
		_animator.Play(ceremonyState);
		yield return new WaitForSeconds(4);
		_animator.gameObject.SetActive(false);
		while(true)
		{
			iconColor.a+=Time.deltaTime;
			_icon.color=iconColor;
			if(iconColor.a>=1)
			{
				iconColor.a=1;
				_icon.color=iconColor;
				yield break;
			}
			yield return null;
		}
	}
}
