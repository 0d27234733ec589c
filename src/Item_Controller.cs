/*
 * Runs a pickup item that sits on one or more map cells. Initialize marks the cells and arms it,
 * and from then on Update checks each frame whether a player, pushed box, bullet, player bullet or
 * stag beetle attack has reached one of those cells. A player, or a box pushed by player 1 or 2,
 * consumes the item and applies its effect by type, while the other triggers only play the destroy
 * animation. Bonus items also scale in, drift and can shrink out through coroutines started by
 * name. Each of these endings leads to ReleaseObject, which clears the cells' item marks and
 * returns the object to the pool.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Item_Controller : MonoBehaviour {

	/// <summary>
	/// Cells this item occupies; each listed cell's itemOn holds the item type, and the first entry
	/// anchors the bonus drift.
	/// </summary>
	public List<MapSaveUnit> colliderMaps;

	public ItemType _type;
	public int _score;
	public SpriteRenderer _sprite;

	protected Transform cachedTransform;
	protected Animator anim;
	protected Box_Controller boxController;
	protected GameObject EffectObject;
	protected MapSaveUnit TriggeredUnit;
	/// <summary>
	/// 0 while waiting, 1 once consumed, 2 when expiring or destroyed; the same value drives the
	/// Animator.
	/// </summary>
	protected int State = 0;
	protected float LifeTimer = 0;
	protected float LifeLimit;

	/// <summary>
	/// Set on the first consume or box explosion, so those paths apply the effect at most once.
	/// </summary>
	protected bool IsConsumed = false;
	protected bool IsArmed = false;
	protected Bullet_Controller TargetBullet;

	private readonly string EFFECT_POP = "Effect_DestroyBalloon";

	public virtual void Initialize (MapSaveUnit colliderMap, Direction dir, Vector3 colliderPos) {

	}

	public virtual void Initialize (MapSaveUnit colliderMap, Direction dir, int combo) {

	}

	/// <summary>
	/// Resets a pooled object for reuse, so the flags, timer and cell list are rebuilt here rather
	/// than kept from an earlier use.
	/// </summary>
	public void Initialize (MapSaveUnit colliderMap) {

		if(cachedTransform == null) {
			cachedTransform = gameObject.transform;
		}
		
		IsArmed = false;
		IsConsumed = false;
		gameObject.SetActive(true);

		if(anim == null) {
			anim = GetComponent<Animator>();
		}

		State = 0;

		if(anim != null) {
			anim.SetInteger(StringKeys.State, State);
		}

		colliderMaps = new List<MapSaveUnit>();
		AddUnit(colliderMap);

		LifeTimer = 0;
		LifeLimit = 10;
		IsArmed = true;

		if(_type == ItemType.Item_Bonus) {
			// Stops a leftover shrink from an earlier use, which would otherwise end by releasing
			// the item just placed.
			StopCoroutine("HideEffectBonusItem");
			ShowEffect();
			StartMoveEffect();
		}
	}

	public void StartMoveEffect() {
		StopCoroutine("DoMoveEffectBonusItem");
		StartCoroutine("DoMoveEffectBonusItem");
	}

	/// <summary>
	/// Loops until stopped, each pass easing from the current position to a random point near the
	/// first cell. Needs colliderMaps to hold at least one cell.
	/// </summary>
	private IEnumerator DoMoveEffectBonusItem() {
		if(cachedTransform == null) {
			cachedTransform = gameObject.transform;
		}

		Vector3 startPos = cachedTransform.position;
		// For a cell at (4, y, 7), x falls in 3.47 to 3.53, y is -0.5 and z falls in 6.47 to 6.53.
		Vector3 endPos = new Vector3(Random.Range(colliderMaps[0].position.x - effectRange.x, colliderMaps[0].position.x + effectRange.x), 0, Random.Range(colliderMaps[0].position.z - effectRange.y, colliderMaps[0].position.z + effectRange.y)) - new Vector3(0.5f, 0.5f, 0.5f);
		
		// Local, so it shadows the lerpTime field used by the scale coroutines and both effects
		// can run at once.
		float lerpTime = 0;
		float movingDuration = Random.Range(3f, 5f);

		while(true) {
			
			lerpTime += Time.deltaTime * movingDuration;
			// Speed shrinks by a factor of 1 - 3·deltaTime each frame, giving an ease-out; the
			// summed steps approach about a third of the starting speed, about 1 to 1.67 for a
			// start of 3 to 5.
			movingDuration -= Time.deltaTime * movingDuration * 3f;

			// Reached only when a frame lasts at least a third of a second, since the factor then
			// drops to zero or below.
			if(movingDuration <= 0f) {
				movingDuration = 0.5f;
			}
			if(lerpTime > 1f) {
				lerpTime = 1f;
			}

			cachedTransform.position = Vector3.Lerp(startPos, endPos, lerpTime);
			
			if(lerpTime >= 1f) {
				
				lerpTime = 0;
				movingDuration = Random.Range(3f, 5f);

				startPos = cachedTransform.position;
				endPos = new Vector3(Random.Range(colliderMaps[0].position.x - effectRange.x, colliderMaps[0].position.x + effectRange.x), 0, Random.Range(colliderMaps[0].position.z - effectRange.y, colliderMaps[0].position.z + effectRange.y)) - new Vector3(0.5f, 0.5f, 0.5f);
			}

			yield return null;
		}
	}

	public void ShowEffect() {
		StopCoroutine("ShowEffectBonusItem");
		StartCoroutine("ShowEffectBonusItem");
	}

	private readonly Vector3 effectRange = new Vector3(0.03f, 0.03f, 0.03f);
	private float lerpTime;

	/// <summary>
	/// Scale starts at 0 and waits a random 0 to 0.6 s, so items started together pop at different
	/// moments. It then grows at 7.5 per second to 1.25 (about 0.17 s) and settles back to 1 at 4
	/// per second. cachedTransform is used unchecked, so Initialize must already have set it.
	/// </summary>
	private IEnumerator ShowEffectBonusItem() {
		
		lerpTime = 0f;
		cachedTransform.localScale = new Vector3(lerpTime, lerpTime, lerpTime);

		yield return new WaitForSeconds(Random.Range(0f, 0.6f));
		
		while(lerpTime < 1.25f) {
			
			lerpTime += Time.deltaTime * 7.5f;

			if(lerpTime > 1.25f) {
				lerpTime = 1.25f;
			}

			cachedTransform.localScale = new Vector3(lerpTime, lerpTime, lerpTime);
			
			yield return null;
		}

		while(lerpTime > 1f) {

			lerpTime -= Time.deltaTime * 4f;

			if(lerpTime < 1f) {
				lerpTime = 1f;
			}
			
			cachedTransform.localScale = new Vector3(lerpTime, lerpTime, lerpTime);
			
			yield return null;
		}
	}

	public void StartHideEffect() {
		// Unity cannot start a coroutine on an inactive object, so an item that is already
		// released is skipped.
		if(gameObject.activeSelf) {
			StartCoroutine("HideEffectBonusItem");
		}
	}

	/// <summary>
	/// Shrinks from 1 to 0 at 5 per second (0.2 s) after a random delay, then releases the item.
	/// Shares the lerpTime field with the pop-in.
	/// </summary>
	private IEnumerator HideEffectBonusItem() {
		
		if(cachedTransform == null) {
			cachedTransform = gameObject.transform;
		}
		
		lerpTime = 1f;
		
		SetEffectScale(lerpTime);
		
		yield return new WaitForSeconds(Random.Range(0f, 0.6f));
		
		while(lerpTime > 0f) {
			
			lerpTime -= Time.deltaTime * 5f;
			
			if(lerpTime < 0f) {
				lerpTime = 0f;
			}
			
			SetEffectScale(lerpTime);
			
			yield return null;
		}
		
		ReleaseObject();
	}

	/// <summary>
	/// Stops the drift and ends a pop or shrink that was cut short, leaving the item at full size.
	/// </summary>
	public void StopMove() {
		StopCoroutine("DoMoveEffectBonusItem");
		lerpTime = 1f;
		SetEffectScale(lerpTime);
	}

	public void SetEffectScale(float lerpScale) {
		cachedTransform.localScale = new Vector3(lerpScale, lerpScale, lerpScale);
	}

	public bool HasUnit(MapSaveUnit colliderMap) {
		return colliderMaps.Contains(colliderMap);
	}

	public void RefreshSprite() {
		if(_sprite != null) {
			// Index is the type's value minus one, so type 1 uses entry 0; the type must be at
			// least 1.
			_sprite.sprite = GamePlaySceneResources.Instance.textures_Extra[(int)_type - 1];
		}
	}

	public void SetSpriteColor(Color color) {
		if(_sprite != null) {
			_sprite.color = color;
		}
	}

	void Update () {
		if(IsArmed) {
			ProcessItemLogic();
		}
	}

	/// <summary>
	/// Runs each frame while armed. The checks do not return early, so one frame can run several
	/// branches; IsConsumed holds back the consume and box paths but not the destroy animation.
	/// </summary>
	public virtual void ProcessItemLogic() {

		// Bonus items have no lifetime. Any other waiting item expires after LifeLimit seconds,
		// animating state 2 if it has an Animator or releasing at once.
		if(State == 0 && _type != ItemType.Item_Bonus) {
			LifeTimer += Time.deltaTime;
			if(LifeTimer >= LifeLimit) {
				if(anim != null) {
					anim.SetInteger(StringKeys.State, 2);
				}
				else {
					ReleaseObject();
				}
				State = 2;
				IsArmed = false;
			}
		}

		TriggeredUnit = colliderMaps.Find(x => x.userOn > 0);
		if(TriggeredUnit != null) {
			// The cell's userOn value becomes the player index that gets the effect and score.
			ConsumeByUser(TriggeredUnit.userOn);
			IsArmed = false;
		}
		
		TriggeredUnit = colliderMaps.Find(x => x.mapBox > 0);
		if(TriggeredUnit != null) {
			// The box is acted on only once the map controller finds it; the pushing player's
			// index then decides the outcome.
			boxController = MapData_Controller.Instance.FindBoxAt(TriggeredUnit);
			if(boxController != null) {
				ExplodeByBox(boxController.pushUserIndex);
				boxController = null;
				IsArmed = false;
			}
		}

		TriggeredUnit = colliderMaps.Find(x => x.bulletOn > 0);
		if(TriggeredUnit != null) {
			TargetBullet = MapData_Controller.Instance.FindBulletAt(TriggeredUnit);
			if(TargetBullet != null) {
				PlayDestroyAnimation();
				boxController = null;
				IsArmed = false;
				TargetBullet = null;
			}
		}
		
		TriggeredUnit = colliderMaps.Find(x => x.bulletUserOn > 0);
		if(TriggeredUnit != null) {
			// A player bullet always credits player 1.
			ConsumeByUser(1);
			boxController = null;
			IsArmed = false;
		}
		
		TriggeredUnit = colliderMaps.Find(x => x.stagbeetleAttackOn > 0);
		if(TriggeredUnit != null) {
			PlayDestroyAnimation();
			boxController = null;
			IsArmed = false;
		}
	}

	/// <summary>
	/// German and every language other than Korean and Japanese share one score pool key.
	/// </summary>
	public void ShowScorePoint(int userIndex) {
		
		GamePlayManager.Instance.AddScore(userIndex, _score);

		if(CharacterUnlockRules.defaultLanguage == SystemLanguage.Korean) {
			EffectObject = GameResources.SpawnFromPool(StringKeys.ScorePointKor);
		}
		else if(CharacterUnlockRules.defaultLanguage == SystemLanguage.Japanese) {
			EffectObject = GameResources.SpawnFromPool(StringKeys.ScorePointJp);
		}
		else if(CharacterUnlockRules.defaultLanguage == SystemLanguage.German) {
			EffectObject = GameResources.SpawnFromPool(StringKeys.ScorePoint);
		}
		else {
			EffectObject = GameResources.SpawnFromPool(StringKeys.ScorePoint);
		}

		EffectObject.transform.position = transform.position;
		EffectObject.GetComponent<ScorePointManager>().ShowPoint(_score, 0);
		EffectObject = null;
	}

	/// <summary>
	/// _score is the coin amount, added both to the on-screen count and to the saved coin total.
	/// </summary>
	public void CollectCoin() {

		GamePlayManager.Instance.AddUiCoins(_score);

		SaveData.coin += _score;
	}

	public void PlayDestroyAnimation() {
		State = 2;
		if(anim != null) {
			anim.SetInteger(StringKeys.State, 2);
		} else {
			ReleaseObject();
		}
	}

	/// <summary>
	/// Lets callers outside the cell checks consume the item, with the same once-only rule as
	/// ConsumeByUser.
	/// </summary>
	public virtual void TriggerItem(int index) {

		if(IsConsumed) {
			return;
		}

		IsConsumed = true;
		State = 1;

		ApplyItemEffect(index);

		if(anim != null) {
			anim.SetInteger(StringKeys.State, 1);
		} else {
			ReleaseObject();
		}
	}

	private void ConsumeByUser(int index) {
		
		if(IsConsumed) {
			return;
		}

		IsConsumed = true;
		State = 1;

		ApplyItemEffect(index);

		if(anim != null) {
			anim.SetInteger(StringKeys.State, 1);
		} else {
			ReleaseObject();
		}
	}


	private void ExplodeByBox(int index) {
		
		if(IsConsumed) {
			return;
		}
		
		IsConsumed = true;

		// Only players 1 and 2 get the effect from a pushed box; any other index just destroys the
		// item.
		if(index == 1 || index == 2) {
			State = 1;
			ApplyItemEffect(index);
			if(anim != null) {
				anim.SetInteger(StringKeys.State, 1);
			} else {
				ReleaseObject();
			}
		} else {
			PlayDestroyAnimation();
		}
	}

	/// <summary>
	/// Does nothing unless index is 1 or 2. Otherwise it picks a voice line, spawns an eat effect 5
	/// units above the item and runs the type's effect.
	/// </summary>
	private void ApplyItemEffect(int index) {

		if(index == 1 || index == 2) {
			if(_type == ItemType.Item_Power && CharacterUnlockRules.defaultLanguage == SystemLanguage.Japanese) {
				SoundManager.Instance.QueueVoiceEffect(List_EffectSound.japanese_PowerUp);
			}
			else if(_type == ItemType.Item_Bonus) {
				SoundManager.Instance.QueueVoiceEffect(List_EffectSound.EatBonus);
			}
			else {
				SoundManager.Instance.QueueVoiceEffect(List_EffectSound.ItemEat);
			}

			if(_type == ItemType.Item_Bonus) {
				EffectObject = GameResources.SpawnFromPool(StringKeys.EffectEatBonus);
			} else {
				EffectObject = GameResources.SpawnFromPool(StringKeys.EffectEat);
			}

			EffectObject.transform.position = transform.position + new Vector3(0f, 5f, 0f);
			
			if(_type == ItemType.Item_Stun) {
				GamePlayManager.Instance.ShakeCamera();
				GamePlayManager.Instance.StunAllMobs(3f);
				ShowScorePoint(index);
				SoundManager.Instance.Vibrate();

				// Stun uses are counted only for player 1.
				if(index == 1) {
					SaveData.AddStunUses(1);
				}
			}
			else if(_type == ItemType.Item_Power) {

				ShowScorePoint(index);

				if(MapData_Controller.Instance.userCharacter != null) {
					MapData_Controller.Instance.userCharacter.SetPowerMode(true);
				}
			}
			else if(_type == ItemType.Item_Honey) {
				// Ground honey goes on the first cell; score is awarded even when no cell remains.
				if(colliderMaps.Count > 0) {
					EffectObject = GameResources.SpawnFromPool("GroundObject");
					if(EffectObject != null) {
						GroundHoney groundObject = EffectObject.GetComponent<GroundHoney>();
						groundObject.Activate(GroundObejctType.GroundHoney, colliderMaps[0], 10f);
						EffectObject = null;
					}
				}
				ShowScorePoint(index);
			}
			else if(_type == ItemType.Item_BonusMaker) {
				ShowScorePoint(index);
				GamePlayManager.Instance.StartBonusTime();
			}
			else if(_type == ItemType.Item_Bonus) {
				ShowScorePoint(index);
			}
		}
	}

	[Obfuscator.Attribute.DoNotRename]
	public void AnimationEnd() {
		ReleaseObject();
	}

	/// <summary>
	/// Cell marks are cleared before the object returns to the pool, which is keyed by the object's
	/// name, so the map stops reporting an item there.
	/// </summary>
	[Obfuscator.Attribute.DoNotRename]
	public void ReleaseObject() {
		ClearUnits();
		GameResources.ReturnToPool(gameObject.name, gameObject);
		gameObject.SetActive(false);
		MapData_Controller.Instance.items.Remove(this);
	}
	
	/// <summary>
	/// Returns false and leaves an already listed cell untouched, so no cell is listed twice.
	/// </summary>
	protected virtual bool AddUnit(MapSaveUnit colliderMap) {
		if(!colliderMaps.Contains(colliderMap)) {
			colliderMap.itemOn = (int)_type;
			colliderMaps.Add(colliderMap);
			return true;
		}
		return false;
	}
	
	protected virtual void RemoveUnit(MapSaveUnit colliderMap) {
		if(colliderMaps.Contains(colliderMap)) {
			colliderMap.itemOn = 0;
			colliderMaps.Remove(colliderMap);
		}
	}

	/// <summary>
	/// Resets each listed cell's itemOn to 0 before emptying the list, keeping the map and the list
	/// in step.
	/// </summary>
	protected virtual void ClearUnits() {
		
		for(int i = 0; i < colliderMaps.Count; i++) {
			colliderMaps[i].itemOn = 0;
		}
		
		colliderMaps.Clear();
	}

	/// <summary>
	/// Spawns a pop effect tinted by item type and plays its sound, then releases the item; the
	/// steps after ReleaseObject act on the already pooled object.
	/// </summary>
	public void PlayBalloonDestroy () {
		EffectObject = GameResources.SpawnFromPool(EFFECT_POP);
		EffectObject.transform.position = transform.position;
		EffectObject.GetComponent<SpriteAnimation>().SetBalloonColor(_type);
		EffectObject = null;
		
		SoundManager.Instance.PlayEffect(List_EffectSound.BalloonDestroy);
		
		ReleaseObject();
		
		State = 1;
		ApplyItemEffect(0);
		ClearUnits();
	}
}
