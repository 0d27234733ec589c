/*
 * Shows a score as digit sprites, multiplied by a combo count when one is given, and plays a combo
 * run by chaining pooled copies of itself. Both public entry points draw through ShowScore. The
 * sequence path keeps the score array and starts a coroutine. Some 0.2 seconds later, that
 * coroutine spawns a language-specific copy at this position and passes it the array, the next
 * index and a combo one higher through ShowScoreFrom, which may repeat the hop.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ScorePointManager : MonoBehaviour {
  	public Animator _animator;
	public GameObject scoreParent; //消費ポイント、hODポイント表示 数表示親
	public SpriteRenderer[] sprites;  //上と同じ
	public SpriteRenderer[] sprites_Glow;  //上と同じ
	public SpriteRenderer sprite_combo;    //hODポイント時のcombo表示
	public bool _isScore;

	private GameObject _comboObj;   //combo用obj
	private int _score=0;
	private int[] comboScores;
	private int idx=0;
	private int _combo;
	private int comboCount;
	/// <summary>
	/// Must match the coroutine method's name, since the coroutine is started and stopped by this
	/// string.
	/// </summary>
	private readonly string DoShowScoresC = "DoShowScoresCombo";

		//単発表示
		public void ShowPoint(int num,int combo) {
		ShowScore(num,combo);
	}

		//コンボ時は配列で送る
	public void ShowScoreSequence(int[] nums,int comboscount) {
		idx=0;
		_combo = comboscount;
		ShowScore(nums[idx],comboscount);
		
		comboScores=nums;
		comboCount=comboscount;         

		if(comboCount<0){
			comboCount=0;
		}
		// With _combo just set to comboscount, this test means more than one score; stopping first
		// keeps one chain per instance.
		if(comboScores.Length > comboscount - _combo + 1){
			StopCoroutine(DoShowScoresC);
			StartCoroutine(DoShowScoresC);
		}
	}

		//何個目の計算されるスコアか送る
	public void ShowScoreFrom(int[] nums, int num,int comboscount) {
		idx=num;
		if(nums.Length > idx){
			ShowScore(nums[idx],comboscount);
			comboScores=nums;
			comboCount=comboscount;
			// Three scores starting at combo 1 show nums[0]×1 on the first object, then nums[1]×2
			// and nums[2]×3 on two pooled copies, where 3 > 3 ends the chain.
			if(comboScores.Length > comboscount){
				StopCoroutine(DoShowScoresC);
				StartCoroutine(DoShowScoresC);
			}
		}
	}

	private IEnumerator DoShowScoresCombo(){
		yield return new WaitForSeconds(0.2f);
		comboCount++;
		idx++;
		//指定のプレハブ読み込み
		if(CharacterUnlockRules.defaultLanguage == SystemLanguage.Korean) {
			_comboObj = GameResources.SpawnFromPool(StringKeys.ScorePointKor);
		} else if(CharacterUnlockRules.defaultLanguage == SystemLanguage.Japanese) {
			_comboObj = GameResources.SpawnFromPool(StringKeys.ScorePointJp);
		} else {
			_comboObj = GameResources.SpawnFromPool(StringKeys.ScorePoint);
		}
		_comboObj.transform.position = transform.position; //生成位置で上書きした方が良い動きになったため
		_comboObj.GetComponent<ScorePointManager>().ShowScoreFrom(comboScores,idx,comboCount);
		_comboObj=null;
	}
		//消費ポイント、hODポイント数値変更
	public void ShowScore(int num,int combo){
		if(combo > 0){
	    	_score = num * combo;
	    }else{
	    	_score = num;
	    }
	    //値変更アニメーション
	    if(_animator!=null){
	    	if(_score>=1000){
	    		_animator.SetFloat(StringKeys.SpeedKey,0.5f);
	    	}else{
	    		_animator.SetFloat(StringKeys.SpeedKey,1f);
	    	}
	    }
	    //スコア座標移動
	    if(_isScore){
	    	scoreParent.transform.localPosition=new Vector3(0.0f,0.0f,0.0f);
	    }else if(_score<10000){
	    	scoreParent.transform.localPosition=new Vector3(-0.1f,0.0f,0.0f);
	    }else{
	    	scoreParent.transform.localPosition=new Vector3(0.0f,0.0f,0.0f);
	    }
	    List<int> numList = new List<int>();
	    
	    comboCount=combo;
	    // Clamped to 9 because it indexes GameResources.NumberSprites for the combo digit.
	    if(comboCount>9){
	    	comboCount=9;
	    }
	    int numKeta = _score.ToString().Length;		
		numList = CharacterUnlockRules.GetDigits(_score,numKeta);
		// Pads with zeros so every sprite slot, hidden ones included, has an entry; sprites_Glow
		// needs at least as many slots as sprites.
		for(int i=numKeta;i<sprites.Length;i++){
			numList.Add(0);
		}
	    for(int i=0;i<sprites.Length;i++){
	    	if(i>=numKeta){
	    		sprites[i].gameObject.SetActive(false);
    		}else{
                sprites[i].gameObject.SetActive(true);
            }
	    	sprites[i].sprite= GamePlaySceneResources.Instance.GetKillNumberSprite(numList[i]);
	    	sprites_Glow[i].sprite = GamePlaySceneResources.Instance.GetKillNumberSpriteFromTen(numList[i]);
	    	//0の時の座標がずれるのでずらす
	    	if(_isScore){
	    		// Spaces digits 0.3 apart and centres them on the digit count: with 3 digits,
	    		// indices 0, 1 and 2 land at x 0.3, 0 and -0.3, each a little further along z.
	    		sprites[i].transform.localPosition=new Vector3(0.6f-(0.3f*i),0.0f,-0.04f+(0.01f*i)) + new Vector3(-0.15f*(5-numKeta),0f,0f);
	    	}
	    }
	    //コンボ表記
	    if(sprite_combo!=null){
	    	if(comboCount<=1){
	    		sprite_combo.gameObject.SetActive(false);
	    	}else{
	    		sprite_combo.sprite = GameResources.NumberSprites[comboCount];
	    		sprite_combo.gameObject.SetActive(true);
	    	}
	    }
	}
    //アニメーション終わり判定
    public void ReturnToPool(){
    	// Uses the object's name as the pool key, so the name must match the key it was spawned
    	// from.
    	GameResources.ReturnToPool(gameObject.name,gameObject);
    }
}
