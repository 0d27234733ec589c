/*
 * Shows a non-negative integer on a row of UIEffect_NumberChange digits. It lays out, zero-fills
 * or hides slots the same way as the plain UI score display, but hands each digit a type and font.
 * A negative type also plays the bug-death animation and particle effect.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class ScorePointUIManager_ChangeEffect : MonoBehaviour {
  	public FontKind font;
	public UIEffect_NumberChange[] ui_Number;
	public GameObject sprites_Parent;
	public float xposition_interval;

	public bool isShowNoUseNumber;
	public bool isMiddle;
	public bool isMiddle_Object;

	public ParticleSystem effect_BugDead;
	public Animator _animator_BugsCount;

	private List<int> list_number;
	private int numberKeta;
	private float posMove;

    public void Reset()
    {
        for (int i=0; i< ui_Number.Length; i++) {
            ui_Number[i].Reset();
        }
    }

    public void PlayBugDeadAnimation()
    {
        _animator_BugsCount.PlayInFixedTime("Ani_Bug_Dead");
    }


    public void ShowNumber(int num , int type)
    {
        if (num < 0)
        {
            num = 0;
        }

        // Only a negative type triggers the death effect; _animator_BugsCount is not checked here,
        // so it must be assigned wherever effect_BugDead is.
        if (effect_BugDead != null && type < 0)
        {
            PlayBugDeadAnimation();
            effect_BugDead.Play();
        }

        list_number = new List<int>();
        numberKeta = num.ToString().Length;
        posMove = 0;

        if (isMiddle)
        {
            // A number with more digits than slots makes this offset positive, and only the first
            // ui_Number.Length digits are drawn.
            posMove = -xposition_interval * (ui_Number.Length - numberKeta) * 0.5f;
        }
        else
        {
            posMove = -xposition_interval * (ui_Number.Length - numberKeta);
        }

        // When unused slots show zeros the row is full, so the parent stays put.
        if (!isShowNoUseNumber)
        {
            sprites_Parent.transform.localPosition = new Vector3(posMove, 0.0f, 0.0f);
        }
        if (isMiddle_Object)
        {
            gameObject.transform.localPosition = new Vector3(-(posMove / 2.0f), 0.0f, 0.0f);
        }


        list_number = CharacterUnlockRules.GetDigits(num, numberKeta);


        for (int i = 0; i < ui_Number.Length; i++)
        {
            if (i < numberKeta)
            {
                // Every drawn digit, zero-filled slots included, receives the same type and font.
                ui_Number[i].SetNumber(list_number[i], type , font);
                ui_Number[i].gameObject.SetActive(true);
            }
            else
            {
                if (isShowNoUseNumber)
                {
                    ui_Number[i].SetNumber(0, type, font);
                    ui_Number[i].gameObject.SetActive(true);
                }
                else
                {
                    ui_Number[i].gameObject.SetActive(false);
                }
            }
        }
    }

    public void ReturnToPool(){
    	GameResources.ReturnToPool(gameObject.name,gameObject);
    }
}
