/*
 * Shows an integer on a row of UI Image digits, taking sprites from one of three sources chosen by
 * font, and shifts the row so the used digits line up. ShowNumber counts the digits, offsets the
 * parent objects and builds the digit list. It then fills, zero-fills or hides each slot. Negative
 * values go to ShowPlaceholder instead.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class ScorePointUIManager : MonoBehaviour {
  	public FontKind font;
	public Image[] ui_sprites;
	public GameObject sprites_Parent;
	public GameObject sprites_Parent2;
	public float xposition_interval;

	public bool isShowNoUseNumber;
	public bool isMiddle;
	public bool isMiddle_Object;

	public bool isRightAlignment;

	private List<int> list_number;
	private int numberKeta;
	private float posMove;
	private bool isOverNumber;

	//UIオブジェクトを隠すために関数つくった。それだけ。
	public void Hide(){
		gameObject.SetActive(false);
	}


	//数字ではないものを入れる関数
	public void ShowPlaceholder(int num) {
	    // Only a negative num fills the three entries the loop reads, and ShowNumber calls this
	    // only then; at least three ui_sprites are required, and fonts other than White_120px keep
	    // their current sprites.
	    list_number=new List<int>();
	    if (num < 0) {
		    list_number.Add(9);
		    list_number.Add(9);
		    list_number.Add(0);
	    }
	    
	    for(int i=0; i<3; i++){
	    	if(font == FontKind.White_120px){
			    ui_sprites [i].sprite = GameResources.NumberSprites [list_number [i]];
		    }
		    ui_sprites[i].gameObject.SetActive (true);
	    }
	}

    //数字表示関数
    public void ShowNumber(int num) {
		if(num < 0){
			ShowPlaceholder(num);
			return;
		}

	    list_number=new List<int>();
	    numberKeta = num.ToString().Length;		
	    posMove = 0;

		isOverNumber = numberKeta > ui_sprites.Length;

		// Right alignment skips every position change, so the parents and this object stay where
		// they are.
		if(isRightAlignment == false)
	    {
		    //表示オブジェクト数で中央位置揃える
		    if(isMiddle){
			    // Shifts left by the width of the unused slots, halved when centring: 5 slots, 3
			    // digits and interval 0.5 give -1.0, or -0.5 with isMiddle.
			    posMove = -xposition_interval * (ui_sprites.Length - numberKeta)*0.5f;
		    }else{
			    posMove = -xposition_interval * (ui_sprites.Length - numberKeta);
		    }
		    // When unused slots are shown as zeros the whole row is filled, so no shift is
		    // applied; the second parent moves the opposite way.
		    if(!isShowNoUseNumber){
	    	    		sprites_Parent.transform.localPosition= new Vector3(posMove,0.0f,0.0f);
	    	    		if(sprites_Parent2 != null){
				        sprites_Parent2.transform.localPosition= new Vector3(-posMove,0.0f,0.0f);
			        }
		    }
		    if(isMiddle_Object){
			    gameObject.transform.localPosition = new Vector3(- (posMove / 2.0f),0.0f,0.0f);
		    }
		}

		// A number with more digits than slots shows as all nines; the loop below reads only the
		// first ui_sprites.Length of them.
		if(isOverNumber){
			for(int i=0;i<numberKeta;i++){
				list_number.Add(9);
			}
		}
		else{
			list_number = CharacterUnlockRules.GetDigits(num,numberKeta);
		}

	    
		for(int i=0;i<ui_sprites.Length;i++){
	    	if(i<numberKeta){
	    		if(font == FontKind.White_120px){
			    	ui_sprites [i].sprite = GameResources.NumberSprites [list_number [i]];
		    	}
                else if(font == FontKind.pink_Font0){
                    ui_sprites[i].sprite = GameResources.GetNumberSprite(list_number[i]);
                }
                else{
                    ui_sprites[i].sprite = GamePlaySceneResources.Instance.sprites_Number_Score[list_number[i]];
                }
		    	ui_sprites[i].gameObject.SetActive (true);
    		}else{
    			if(isShowNoUseNumber){
				    ui_sprites[i].gameObject.SetActive(true);
				    if(font == FontKind.White_120px){
					    ui_sprites[i].sprite = GameResources.NumberSprites[0];
				    }
                    else if (font == FontKind.pink_Font0){
                        ui_sprites[i].sprite = GameResources.GetNumberSprite(0);
                    }
                    else{
                        ui_sprites[i].sprite = GamePlaySceneResources.Instance.sprites_Number_Score[0];
                    }
			    }else{
		    		ui_sprites[i].gameObject.SetActive(false);
		    	}
    		}
	    }
    }

    //アニメーション終わり判定
    public void ReturnToPool(){
    	GameResources.ReturnToPool(gameObject.name,gameObject);
    }
}
