/*
 * Runs one pushable box on a tile grid as a state machine (Spawn, Idle, Move, Stop, Broken) that
 * Update advances every frame and PushBox starts. While sliding, the box marks the map units it
 * covers through colliderMapUnits and mapBox, gathers crushed mobs into killMobs, and scores them
 * on the combo stored in comboKill. What happens when it hits something depends on its type: candy
 * stays, jelly bounces back once, item boxes drop a pickup, and bombs light a one-second fuse,
 * then explode and hit mobs, items and other bombs nearby. PlaceOnMap or RespawnOnMap must run
 * first, because they create the lists the other methods use.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Box_Controller : MonoBehaviour
{
	/// <summary>
	/// Multiplies deltaTime in the Move state, where t_move runs from 0 to 1 per cell, so one cell
	/// takes about 1/13 s (0.077 s).
	/// </summary>
	const float _speed = 13f;

	/// <summary>
	/// Animator state name passed to Animator.Play.
	/// </summary>
	private readonly string STRING_AniBoxJump 				 = "Ani_BoxJump";

	/// <summary>
	/// Pool keys passed to GameResources.SpawnFromPool; each must match a pool's registered name.
	/// </summary>
	private readonly string STRING_ItemBalloonScore 		 = "Item_Balloon_Score";
	private readonly string STRING_EffectDust			 	 = "Effect_Dust";
	private readonly string STRING_ItemPower 			 	 = "Item_Power";
	private readonly string STRING_ItemStun			 		 = "Item_Stun";
	private readonly string STRING_ItemHoney	        	 = "Item_Honey";
	private readonly string STRING_ItemBonusMaker            = "Item_BonusMaker";

	private readonly string STRING_EffectBomb			 	 = "Effect_Bomb";
	private readonly string STRING_EffectBomb_Small			 = "Effect_Bomb_Small";
	private readonly string STRING_TextEffectBomb			 = "TextEffect_Bomb";
	private readonly string STRING_EffectBoxBroken			 = "Effect_BoxBroken";
	private readonly string STRING_DieAniBox_12				 = "DieAni_Box_12";
	private readonly string STRING_DieAniBox_7				 = "DieAni_Box_7";
	private readonly string STRING_DieAniBox_Jelly			 = "DieAni_Box_Jelly";

	/// <summary>
	/// Passed to Invoke, StartCoroutine and StopCoroutine by name, so they must match the method
	/// names ShakeBoxRe and DoFireOnBomb exactly.
	/// </summary>
	private readonly string	 STRING_ShakeBoxRe				 = "ShakeBoxRe";
	private readonly string	 STRING_DoFireOnBomb			 = "DoFireOnBomb";

	/// <summary>
	/// Cast to int and written into mapBox of every unit the box covers. Its ToString name is also
	/// the pool key when the box is returned in RemoveFromMap.
	/// </summary>
	public BoxType _type;

	/// <summary>
	/// Index of the player credited for this box's kills; 0 means none. Score, combo balloons and
	/// kill statistics are only recorded when it is 1.
	/// </summary>
	public int   pushUserIndex;

	#region animation Data
	public Animator 	 _animator;
	public Transform 	 _transformChildOject;
	#endregion

	public Transform GetTransform
	{
			get{ return _transform; }
	}
	private Transform _transform;

	/// <summary>
	/// currentMapUnit is the cell the box sits on or is leaving. nextMapUnit is the cell it is
	/// sliding into, and equals currentMapUnit when the way is blocked.
	/// </summary>
	public MapSaveUnit currentMapUnit;
	public MapSaveUnit nextMapUnit;

	/// <summary>
	/// Every unit the box currently occupies. During a slide it briefly holds both the current and
	/// the next unit.
	/// </summary>
	public List<MapSaveUnit> colliderMapUnits;

	public ParticleEffect_Controller effect_CandyCircle;
	public GameObject 				 effect_CandyStar;

	public GameObject				 effect_FireonBomb;

	public JiggleBoneMax[] 			 childJiggleBones;

	public bool IsAttackMob
	{
			get
			{
					return attackMob;
			}
	}

	/// <summary>
	/// Running kill count for one push chain; it is passed on to boxes pushed in a chain and raised
	/// per bomb kill. A kill's multiplier comes from its place in this count.
	/// </summary>
	public int comboKill;

	private Vector3   currentPosition;
	private Vector3   nextPosition;

	/// <summary>
	/// Reversed in the Stop state by negating its integer value, which sends a bouncing box back
	/// the way it came.
	/// </summary>
	private Direction moveDirection;

	[SerializeField]
	private BoxState  state;

	/// <summary>
	/// _bounce is how many times the box bounces back after stopping (1 for jelly, 0 otherwise).
	/// _bounceCount is reset on each push and raised after each stop that had no power.
	/// </summary>
	private int       _bounce;
	private int       _bounceCount;

	private bool 	  attackMob;

	/// <summary>
	/// Set while the box covers a ground-2 unit on Forest/Desert maps (isObstacleMove) or Snow maps
	/// (isOnIceGround). Cleared once no covered unit has ground 2.
	/// </summary>
	private bool 	  isObstacleMove;
	private bool 	  isOnIceGround;
	private bool	  onHeartBox;
	/// <summary>
	/// One-shot flag from PushBox: at the next stop the box pushes the box in front of it, then
	/// clears the flag.
	/// </summary>
	private bool	  power;

	/// <summary>
	/// True while the fuse coroutine is running; it keeps pushUserIndex from being reset in Idle,
	/// so the igniter gets credit for the explosion.
	/// </summary>
	private bool 	  isFireonBomb;

	/// <summary>
	/// t_move is slide progress while moving and the elapsed kill window while idle. t_wait and
	/// waitTime time the pause before a bounce. fuseTime counts the bomb fuse.
	/// </summary>
	private float     t_move;
	private float     t_wait;
	private float 	  waitTime;
	private float  	  fuseTime;

	private Direction shakeDirection;

	/// <summary>
	/// The temp* fields below are scratch slots shared between methods, and they are set back to
	/// null after use.
	/// </summary>
	private GameObject tempGameObject;

	private List<MapSaveUnit> tempMaps;
	private List<Mob_Controller> tempMobs;

	private List<Mob_Controller> killMobs;

	private MapSaveUnit pushUserMap;

	private MapSaveUnit tempMap;
	private Box_Controller tempBox;
	private List<Box_Controller> tempBoxes;

	private AudioSource sound_EffectFireOn;
	private ParticleEffect_Controller effect_Dust;

	private List<MapSaveUnit> bombRangeMaps;
    private List<Mob_Controller> mobs_BombDamageToMob;
    private List<Mob_Controller> tempMobs_BombDamageToMob;
    private List<Item_Controller> tempExtras_BombDamageToMob;

	private Character_Controller tempUser;

	private int   tempScore;
	private int[] tempScores;
	private int   tempCheckScore;
	private int[] tempCheckScores;

    private MoveItem_Controller tempMoveItem;

	private int itemRoll;

	private Item_Controller tempItem;
	private UI_TextEffect_Controller temp_UITextEffect;

	/// <summary>
	/// An invincible player caught in front of the sliding box. If the unit behind that player is
	/// blocked, the box stops and stuns them.
	/// </summary>
	private Character_Controller push_user;

	#region Animation
	public void PlayJumpAnimation ()
	{
		// The animator is turned on again here because ResetChildTransform turns it off.
		if(_animator != null)
		{
			_animator.enabled = true;

			_animator.Play(this.STRING_AniBoxJump);
		}
	}
	/// <summary>
	/// Turns the animator off so it stops moving the child, then puts the child's local offset and
	/// scale back to rest after a jump.
	/// </summary>
	public void ResetChildTransform()
	{
		_animator.enabled = false;
		_transformChildOject.localPosition = Vector3.zero;
		_transformChildOject.localScale = Vector3.one;
	}
	#endregion

	#region AddMobToKill
	/// <summary>
	/// killMobs is only created by PlaceOnMap or RespawnOnMap, so one of them must have run first.
	/// </summary>
	public void AddKillMob(Mob_Controller mob)
	{
		killMobs.Add(mob);
	}

	public void SetOnHeartBox(bool value)
	{
		this.onHeartBox = value;
	}
	#endregion

	public Direction MoveDirection
	{
		get{ return moveDirection; }
	}

	public BoxState GetState
	{
		get{ return state; }
	}

	void Awake () 
	{
		// Caches the transform and gives jelly boxes their single bounce; other types stop without
		// bouncing.
		_transform = gameObject.transform;

		if(_type == BoxType.Box_Jelly)
		{
			_bounce = 1;
		}
		else
		{
			_bounce = 0;
		}
	}

	/// <summary>
	/// Prepares a pooled box that is already in position: its position is read from the transform,
	/// not from mapUnit. It ends in Idle without the Spawn-state sweep that kills mobs under the
	/// box.
	/// </summary>
	public void PlaceOnMap (MapSaveUnit mapUnit)
	{
		this.sound_EffectFireOn = null;

		this.isOnIceGround = false;
		this.isObstacleMove = false;

		ResetChildTransform();

		if(this.effect_FireonBomb != null)
		{
			this.effect_FireonBomb.SetActive(false);
		}

		// Fresh lists drop any kills and occupied units left over from the box's last use in the
		// pool.
		killMobs = new List<Mob_Controller>();

		currentMapUnit = mapUnit;
		colliderMapUnits = new List<MapSaveUnit>();
		RegisterColliderMap (currentMapUnit);

		currentPosition = _transform.localPosition;
		this.onHeartBox = false;

		t_move = 0f;
		comboKill = 0;
		pushUserIndex = 0;

		// A candy box shows its star, releases any circle effect and joins heart groups with candy
		// boxes next to it.
		if(_type == BoxType.Box_Candy)
		{
			this.SetCandyStarActive(true);
			this.effect_CandyCircle.ReleaseToPool();
			this.CheckAdjacentCandyBoxes();
		}

		// Turning each jiggle bone off and on runs its OnDisable and OnEnable, which restarts it
		// for the new placement. This is skipped when the first bone is already disabled.
		if(this.childJiggleBones.Length != 0 && this.childJiggleBones[0].enabled)
		{
			for(int i = 0; i < this.childJiggleBones.Length; ++i)
			{
				this.childJiggleBones[i].enabled=false;
				this.childJiggleBones[i].enabled=true;
			}
		}

		// Entering Idle sets t_move to 0, which restarts the 0.2 s window in which mobs under the
		// box are scored.
		ChangeState (BoxState.Idle);
	}

	/// <summary>
	/// Unlike PlaceOnMap, this snaps the box to the unit's position. It enters Spawn, which kills
	/// mobs standing there before switching to Idle.
	/// </summary>
	public void RespawnOnMap (MapSaveUnit mapUnit)
	{
		this.isOnIceGround = false;
		this.isObstacleMove = false;

		ResetChildTransform();

		this.sound_EffectFireOn = null;

		if(this.effect_FireonBomb!=null)
		{
			this.effect_FireonBomb.SetActive(false);
		}

		killMobs = new List<Mob_Controller>();

		currentMapUnit = mapUnit;
		colliderMapUnits = new List<MapSaveUnit>();
		RegisterColliderMap (currentMapUnit);
		this.onHeartBox = false;

		if(_type == BoxType.Box_Candy)
		{
			this.SetCandyStarActive(true);
			this.effect_CandyCircle.ReleaseToPool();
			this.CheckAdjacentCandyBoxes();
		}

		_transform.localPosition = currentMapUnit.position;
		currentPosition = _transform.localPosition;

		t_move = 0f;
		comboKill = 0;
		pushUserIndex = 0;

		if(this.childJiggleBones.Length != 0 && this.childJiggleBones[0].enabled)
		{
			for(int i = 0; i < this.childJiggleBones.Length; ++i)
			{
				this.childJiggleBones[i].enabled=false;
				this.childJiggleBones[i].enabled=true;
			}
		}

		ChangeState (BoxState.Spawn);
	}
	void Update ()
	{
		UpdateState ();
	}

	/// <summary>
	/// Does nothing if the unit is already listed. Otherwise it stamps the box type into mapBox,
	/// which the rest of the code reads as "occupied". Ground type 2 sets the map-dependent flags.
	/// </summary>
	public void RegisterColliderMap (MapSaveUnit mapUnit)
	{
		if(!colliderMapUnits.Contains(mapUnit))
		{
			mapUnit.mapBox = (int)_type;
			colliderMapUnits.Add(mapUnit);

			if(mapUnit.ground == 2)
			{
				if(MapData_Controller.Instance._mapKind == MapKind.Forest_001 || MapData_Controller.Instance._mapKind == MapKind.Desert_001)
				{
					this.isObstacleMove = true;
				}
				else if(MapData_Controller.Instance._mapKind == MapKind.Snow_001)
				{
					this.isOnIceGround = true;
				}
			}
		}
	}
	
	/// <summary>
	/// mapBox is only cleared for a unit the box actually held. The ground-2 flags are then checked
	/// again against the units that remain.
	/// </summary>
	public void UnregisterColliderMap (MapSaveUnit mapUnit)
	{
		if(colliderMapUnits.Contains(mapUnit))
		{
			mapUnit.mapBox = 0;
			colliderMapUnits.Remove(mapUnit);
		}

		if(this.isOnIceGround)
		{
			if(this.colliderMapUnits.Find(x => x.ground == 2) == null)
			{
				this.isOnIceGround = false;
			}
		}

		if(this.isObstacleMove)
		{
			if(this.colliderMapUnits.Find(x => x.ground == 2) == null)
			{
				this.isObstacleMove = false;
			}
		}
	}
	
	/// <summary>
	/// Releases every unit the box covers and clears both ground flags.
	/// </summary>
	public void ClearColliderMaps ()
	{
		for(int i = 0 ; i < colliderMapUnits.Count; i++)
		{
			colliderMapUnits[i].mapBox = 0;
		}

		colliderMapUnits.Clear();

		this.isOnIceGround = false;
		this.isObstacleMove = false;
	}

	/// <summary>
	/// The i-- after each removal makes up for the shift of later items. Example: with [A,B,C]
	/// keeping C, A is removed ([B,C], i back to 0), then B ([C], i back to 0), and C is kept.
	/// </summary>
	public void KeepOnlyColliderMap(MapSaveUnit mapUnit)
	{
		for(int i = 0 ; i < colliderMapUnits.Count; i++)
		{
			if(colliderMapUnits[i] != mapUnit)
			{
				colliderMapUnits[i].mapBox = 0;
				colliderMapUnits.Remove(colliderMapUnits[i]);

				i--;
			}
		}

		if(this.isOnIceGround)
		{
			if(this.colliderMapUnits.Find(x => x.ground == 2) == null)
			{
				this.isOnIceGround = false;
			}
		}

		if(this.isObstacleMove)
		{
			if(this.colliderMapUnits.Find(x => x.ground == 2) == null)
			{
				this.isObstacleMove = false;
			}
		}
	}
	
	public bool HasColliderMap (MapSaveUnit mapUnit)
	{
		return colliderMapUnits.Contains(mapUnit);
	}

	/// <summary>
	/// Checks the four neighbours in turn: i = -2 down, -1 left, 1 right, 2 up. i = 0 is skipped by
	/// the i != 0 test.
	/// </summary>
	void CheckAdjacentCandyBoxes()
	{
		this.tempMap = currentMapUnit;
		this.tempBoxes = new List<Box_Controller>();

		for(int i = -2 ; i <= 2 ; i++)
		{
			if(i == 1)
			{
				this.tempMap = MapData_Controller.Instance.ShiftUnitRight(currentMapUnit, 1);
			}
			else if(i == -1)
			{
				this.tempMap = MapData_Controller.Instance.ShiftUnitLeft(currentMapUnit, 1);
			}
			else if(i == 2)
			{
				this.tempMap = MapData_Controller.Instance.ShiftUnitUp(currentMapUnit, 1);
			}
			else if(i == -2)
			{
				this.tempMap = MapData_Controller.Instance.ShiftUnitDown(currentMapUnit, 1);
			}

			// tempMap is null at i = 0 because it was cleared at the end of the previous pass; the
			// i != 0 test stops before tempMap.mapBox is read. A shift that returns the box's own
			// unit also counts as no neighbour.
			if(this.tempMap != this.currentMapUnit && i != 0 && this.tempMap.mapBox == (int)BoxType.Box_Candy)
			{
				this.tempBox = MapData_Controller.Instance.FindBoxAt(this.tempMap);

				if(tempBox != null && this.tempBox.onHeartBox == false)
				{
					this.tempBoxes.Add(this.tempBox);
				}

				// This box is added once for each candy neighbour it matches, so it can appear
				// more than once in the list.
				if(!this.onHeartBox)
				{
					this.tempBoxes.Add(this);
				}
			}

			this.tempMap = null;
		}

		if(this.tempBoxes.Count > 0)
		{
			GamePlayManager.Instance.RegisterHeartBoxes(this.tempBoxes);
		}

		this.tempBoxes.Clear();
	}

	/// <summary>
	/// Scores killMobs with increasing multipliers. Kill i of n gets (comboKill - n + i + 1).
	/// Example: comboKill 3 with scores 10 and 20 gives 10*2 + 20*3 = 80, shown from step 2.
	/// Passing false keeps the list, so a following DamageInRange will not hit those mobs again.
	/// </summary>
	void ScoreKilledMobs(bool clearKillMobs)
	{
		this.tempCheckScore = 0;
		this.tempCheckScores = new int[this.killMobs.Count];

		for(int i = 0 ; i < this.killMobs.Count ; ++i)
		{
			this.tempCheckScores[i] = this.killMobs[i]._info.score;
			this.tempCheckScore += this.killMobs[i]._info.score * (this.comboKill-this.killMobs.Count+i+1);

			// Every listed mob finishes its death here, even when no player gets credit.
			this.killMobs[i].FinishDeath();
		}

		if(pushUserIndex == 1)
		{
			if(CharacterUnlockRules.defaultLanguage == SystemLanguage.Korean)
			{
				this.tempGameObject = GameResources.SpawnFromPool(StringKeys.ScorePointKor);
			}
			else if(CharacterUnlockRules.defaultLanguage == SystemLanguage.Japanese)
			{
				this.tempGameObject = GameResources.SpawnFromPool(StringKeys.ScorePointJp);
			}
			else if(CharacterUnlockRules.defaultLanguage == SystemLanguage.German)
			{
				this.tempGameObject = GameResources.SpawnFromPool(StringKeys.ScorePoint);
			}
			else
			{
				this.tempGameObject = GameResources.SpawnFromPool(StringKeys.ScorePoint);
			}

			// Every caller checks that killMobs is not empty first, which the killMobs[0] lookup
			// needs.
			this.tempGameObject.transform.position = this.killMobs[0].SelfTransform.position;
			this.tempGameObject.GetComponent<ScorePointManager>().ShowScoreSequence(this.tempCheckScores, 1 + this.comboKill - this.killMobs.Count);
			this.tempGameObject = null;

			GamePlayManager.Instance.AddScore(pushUserIndex, this.tempCheckScore);
			SaveData.AddKillMobs(killMobs.Count);

			for(int i = 0 ; i < this.killMobs.Count ; ++i)
			{
				if(this.killMobs[i]._info.attackType == MobAttackType.Normal)
				{
					SaveData.AddLadyBugKills(1);
				}

				if(this.killMobs[i]._info.attackType == MobAttackType.PushBox)
				{
					SaveData.AddStagbeetleKills(1);
				}

				if(this.killMobs[i]._info.attackType == MobAttackType.Shoot)
				{
					SaveData.AddFireFlyKills(1);
				}

				if(this.killMobs[i]._info.attackType == MobAttackType.MoveAndPushBox)
				{
					SaveData.AddFireAntKills(1);
				}
			}

			// The combo voice, text and score balloon need two or more kills, and only fire when
			// the list is being cleared.
			if(this.comboKill >= 2 && clearKillMobs == true)
			{
				SoundManager.Instance.QueueVoiceEffect(List_EffectSound.Combo);
				GamePlayManager.Instance.ShowComboText(this.comboKill, pushUserIndex);

				this.tempGameObject = GameResources.SpawnFromPool(STRING_ItemBalloonScore);
				this.tempMoveItem = this.tempGameObject.GetComponent<MoveItem_Controller>();
				MapData_Controller.Instance.items.Add(this.tempMoveItem);
				this.tempMoveItem.Initialize(currentMapUnit, moveDirection, this.comboKill);

				this.tempGameObject = null;
				this.tempMoveItem = null;
			}
			
			if(this.comboKill == 3)
			{
				SaveData.AddThreeCombo(1);
			}
		}

		if(clearKillMobs == true)
		{
			killMobs.Clear();
		}
	}

	/// <summary>
	/// Sets the state and runs its entry logic. Several branches call ChangeState again, so one
	/// call can pass through Stop into Idle or Broken.
	/// </summary>
	void ChangeState (BoxState newState)
	{
		state = newState;

		if(state == BoxState.Spawn)
		{
			pushUserIndex = 0;
			MapData_Controller.Instance.KillMobsOnBox(this);
			comboKill = 0;

			ChangeState (BoxState.Idle);
		}
		else if(state == BoxState.Idle)
		{
			this.t_move = 0f;
		}

		if(state == BoxState.Move)
		{
			this.t_move = 0f;

			// The dust effect is taken from the pool once per slide, parented to the box, and
			// released on Stop.
			if(this.effect_Dust == null)
			{
				this.tempGameObject = GameResources.SpawnFromPool(this.STRING_EffectDust);
				this.tempGameObject.transform.parent = this.gameObject.transform;
				this.tempGameObject.transform.localPosition = Vector3.zero;
				this.effect_Dust = this.tempGameObject.GetComponent<ParticleEffect_Controller>();
			}

			this.effect_Dust.PlayEffect();
		}
		else if(state == BoxState.Stop)
		{
			if(this.effect_Dust!=null)
			{
				this.effect_Dust.StopAndRelease();
				this.effect_Dust = null;
			}

			// In each type branch, _bounceCount < _bounce means a bounce: the box stays in Stop
			// for 0.15 s and UpdateState then sends it back. For jelly, the first stop bounces (0
			// < 1) and the second settles.
			if(_type == BoxType.Box_Candy)
			{
				if(_bounceCount < _bounce)
				{
					this.t_wait = 0f;
					this.waitTime = 0.15f;

					// Kills are scored at every stop and bounce so the combo balloon appears right
					// away.
					if(this.killMobs != null && killMobs.Count > 0)
					{
						ScoreKilledMobs(true);
					}
				}
				else
				{
					// A candy box that has settled looks again for candy neighbours to form a
					// heart group. The stop sound plays only if no group is formed.
					this.CheckAdjacentCandyBoxes();

					if(!this.onHeartBox)
					{
						if(this.killMobs != null && killMobs.Count > 0)
						{
							SoundManager.Instance.PlayEffect(List_EffectSound.BoxStop_Kill);
						}
						else
						{
							SoundManager.Instance.PlayEffect(List_EffectSound.BoxStop);
						}
					}

					ChangeState (BoxState.Idle);
				}
			}
			else if(_type == BoxType.Box_Item)
			{
				if(_bounceCount < _bounce)
				{
					this.t_wait = 0f;
					this.waitTime = 0.15f;

					if(this.killMobs != null && killMobs.Count > 0)
					{
						ScoreKilledMobs(true);
					}
				}
				else
				{
					if(this.killMobs != null && killMobs.Count > 0)
					{
						ScoreKilledMobs(true);
					}

					ChangeState (BoxState.Broken);
				}
			}
			else if(_type == BoxType.Box_Bomb)
			{
				if(_bounceCount < _bounce)
				{
					this.t_wait = 0f;
					this.waitTime = 0.15f;

					if(this.killMobs != null && killMobs.Count > 0)
					{
						ScoreKilledMobs(true);
					}
				}
				else
				{
					// The fuse is stopped first, so the coroutine cannot send Broken a second time
					// after this box has already been sent to Broken.
					if(isFireonBomb == true)
					{
						StopFireOnBomb();
					}

					if(this.killMobs != null && killMobs.Count > 0)
					{
						// The kill list is kept so that DamageInRange, run during Broken, skips
						// these mobs.
						ScoreKilledMobs(false);
					}

					ChangeState (BoxState.Broken);
				}
			}
			else if(_type == BoxType.Box_Jelly)
			{
				if(this.killMobs != null && killMobs.Count > 0)
				{
					this.ScoreKilledMobs(true);
				}

				if(_bounceCount < _bounce)
				{
					SoundManager.Instance.PlayEffect(List_EffectSound.Box_Jelly);

					this.t_wait = 0f;
					this.waitTime = 0.15f;
				}
				else
				{
					SoundManager.Instance.PlayEffect(List_EffectSound.Box_Jelly);
					ChangeState (BoxState.Idle);
				}
			}
			else
			{
				if(_bounceCount < _bounce)
				{
					this.t_wait = 0f;
					this.waitTime = 0.15f;

					if(this.killMobs != null && killMobs.Count > 0)
					{
						ScoreKilledMobs(true);
					}
				}
				else
				{
					if(this.killMobs != null && killMobs.Count > 0)
					{
						SoundManager.Instance.PlayEffect(List_EffectSound.BoxStop_Kill);
					}
					else{
							SoundManager.Instance.PlayEffect(List_EffectSound.BoxStop);
					}
					
					ChangeState (BoxState.Idle);			
				}
			}

			// Runs after the type branch, so a power push passes its direction, player and combo
			// to the box in front. Two candy boxes do not chain, and a neighbour equal to the
			// current unit counts as none.
			if(power == true)
			{
				this.tempMap = CharacterUnlockRules.GetNeighborUnit(currentMapUnit, moveDirection);

				if(tempMap.mapBox > 0 )
				{
					if(tempMap != currentMapUnit)
					{
						this.tempBox = MapData_Controller.Instance.FindBoxAt(this.tempMap);

						if(_type == BoxType.Box_Candy && this.tempBox._type == BoxType.Box_Candy)
						{
							power = false;
						}
						else
						{
							this.tempBox.PushBox(moveDirection, attackMob, pushUserIndex, false, comboKill, false);
							power = false;
						}
					}
					else
					{
						power = false;
					}
				}

				this.tempMap = null;
				this.tempBox = null;
			}
			else
			{
				// Only stops without power count toward the bounce limit.
				_bounceCount++;
			}
		}
		else if(state == BoxState.Broken)
		{
			// Candy boxes are never destroyed; "breaking" only snaps them back onto their unit and
			// returns them to Idle.
			if(_type == BoxType.Box_Candy)
			{
				_transform.localPosition = this.currentMapUnit.position;
				ChangeState (BoxState.Idle);
			}
			else
			{
				SpawnBreakEffects();
				// RemoveFromMap returns the box to the pool, but the code below still reads
				// currentMapUnit for the explosion and the item drop.
				this.RemoveFromMap ();

				if(_type == BoxType.Box_Bomb)
				{
					SoundManager.Instance.PlayEffect(List_EffectSound.BoxBomb);
					DamageInRange (2);
				}
				else if(_type == BoxType.Box_Item)
				{
					SoundManager.Instance.PlayEffect(List_EffectSound.BoxBroken);
					SpawnRandomItem ();
				}
				else if(_type == BoxType.Box_Jelly)
				{
					SoundManager.Instance.PlayEffect(List_EffectSound.BoxBroken);

					if(pushUserIndex == 1)
					{
						SaveData.AddJellyBoxBreaks(1);
					}
				}
				else
				{
					if(pushUserIndex == 1)
					{
						SaveData.AddNormalBoxBreaks(1);
					}

					SoundManager.Instance.PlayEffect(List_EffectSound.BoxBroken);
				}

				// When no non-candy box is left, infinity mode starts party time and the next
				// wave; other modes clear the stage.
				if(MapData_Controller.Instance.CountNonCandyBoxes() == 0)
				{
					if(GamePlayManager.Instance._gameMode == GameMode.InfinityMode)
					{
						GamePlayManager.Instance.SetPartyTime(CharacterUnlockRules.partyTimeLength);
						GamePlayManager.Instance.SpawnNextWaveOrReview();

					}
					else{
						GamePlayManager.Instance.Do_Clear_ThisStage_AllBonusBox();
					}

					SaveData.AddAllBoxBreaks(1);
				}

				this.comboKill = 0;
			}
		}
	}

	/// <summary>
	/// The fuse is stopped first so the coroutine cannot break a box that is already back in the
	/// pool. Then the box's units are released and it is removed from the map's box list.
	/// </summary>
	public void RemoveFromMap()
	{
		if(isFireonBomb == true)
		{
			StopFireOnBomb();
		}

		ClearColliderMaps ();
		MapData_Controller.Instance.boxes.Remove(this);
		GameResources.ReturnToPool(this._type.ToString(), this.gameObject);
	}

	/// <summary>
	/// Explosion centred on currentMapUnit. Mobs already in killMobs start in the hit set, so each
	/// mob is killed once. Every new kill raises comboKill, items in range are triggered, and bombs
	/// in range are lit.
	/// </summary>
	void DamageInRange(int range)
	{
		SaveData.AddBombUses(1);

		this.bombRangeMaps = MapData_Controller.Instance.GetSurroundingUnits (currentMapUnit, range);
		SoundManager.Instance.Vibrate ();

		this.mobs_BombDamageToMob = new List<Mob_Controller>();
		this.mobs_BombDamageToMob.AddRange(this.killMobs);

		this.killMobs.Clear();

		for(int i = 0 ; i < this.bombRangeMaps.Count; ++i)
		{
			if(this.bombRangeMaps[i].mobOn > 0)
			{
				this.tempMobs_BombDamageToMob = MapData_Controller.Instance.FindMobsAt(this.bombRangeMaps[i]);
				for(int j = 0 ; j < this.tempMobs_BombDamageToMob.Count; ++j)
				{
					if(this.tempMobs_BombDamageToMob[j] != null && !this.mobs_BombDamageToMob.Contains(this.tempMobs_BombDamageToMob[j]))
					{
						this.comboKill++;

						this.mobs_BombDamageToMob.Add(this.tempMobs_BombDamageToMob[j]);

						this.tempMobs_BombDamageToMob[j].OnKilled(this.pushUserIndex, this.comboKill);

						if(this.comboKill == 3)
						{
							SaveData.AddThreeCombo(1);
						}
					}
				}
			}

			if(this.bombRangeMaps[i].extraOn > 0)
			{
				this.tempExtras_BombDamageToMob = MapData_Controller.Instance.FindBalloonItemsAt(this.bombRangeMaps[i]);

				for(int k = 0 ; k < this.tempExtras_BombDamageToMob.Count; ++k)
				{
					this.tempExtras_BombDamageToMob[k].TriggerItem(this.pushUserIndex);
				}
			}

			if(this.bombRangeMaps[i].itemOn > 0)
			{
				this.tempExtras_BombDamageToMob = MapData_Controller.Instance.FindItemsAt(this.bombRangeMaps[i]);
				for(int k = 0 ; k < this.tempExtras_BombDamageToMob.Count; ++k)
				{
					this.tempExtras_BombDamageToMob[k].TriggerItem(this.pushUserIndex);
				}
			}

			// When this runs from the Broken state, RemoveFromMap has already cleared this box's
			// mapBox, so the box does not find itself among the bombs to light.
			if(this.bombRangeMaps[i].mapBox == (int)BoxType.Box_Bomb)
			{
				this.tempBox = MapData_Controller.Instance.FindBoxAt(this.bombRangeMaps[i]);

				if(this.tempBox != null && this.tempBox._type == BoxType.Box_Bomb)
				{
					this.tempBox.IgniteBomb(this.pushUserIndex);
				}

				this.tempBox = null;
			}
		}

		// The count includes mobs carried over from killMobs. The combo only pays out a balloon
		// when comboKill is two or more, and is then reset.
		if(this.mobs_BombDamageToMob.Count > 0 && this.comboKill >= 2)
		{
			SoundManager.Instance.QueueVoiceEffect(List_EffectSound.Combo);
			GamePlayManager.Instance.ShowComboText(this.comboKill, this.pushUserIndex);

			this.tempGameObject = GameResources.SpawnFromPool(STRING_ItemBalloonScore);
			this.tempMoveItem = this.tempGameObject.GetComponent<MoveItem_Controller>();

			MapData_Controller.Instance.items.Add(this.tempMoveItem);
			this.tempMoveItem.Initialize(currentMapUnit, this.moveDirection, this.comboKill);

			this.tempGameObject = null;
			this.tempMoveItem = null;

			this.comboKill = 0;
			this.killMobs.Clear();
		}

		this.bombRangeMaps = null;
		this.mobs_BombDamageToMob = null;
		this.tempMobs_BombDamageToMob = null;
		this.tempExtras_BombDamageToMob = null;
	}

	/// <summary>
	/// Picks a pickup from thresholds: a roll up to 45 gives power, 46-65 bonus maker, 66-90 stun,
	/// and higher rolls honey. Example: a roll of 70 spawns a stun item.
	/// </summary>
	void SpawnRandomItem()
	{
		itemRoll = CharacterUnlockRules.PickRandomValue(0, 100);

		if(itemRoll <= 45)
		{
			this.tempGameObject = GameResources.SpawnFromPool(STRING_ItemPower);
			this.tempGameObject.transform.position = currentMapUnit.position + new Vector3(-0.5f,-0.5f,-0.5f);
		}
		else if(itemRoll <= 65)
		{
			this.tempGameObject = GameResources.SpawnFromPool(STRING_ItemBonusMaker);
			this.tempGameObject.transform.position = currentMapUnit.position + new Vector3(-0.5f,-0.5f,-0.5f);
		}
		else if(itemRoll <= 90)
		{
			this.tempGameObject = GameResources.SpawnFromPool(STRING_ItemStun);
			this.tempGameObject.transform.position = currentMapUnit.position + new Vector3(-0.5f,-0.5f,-0.5f);
		}
		else
		{
			this.tempGameObject = GameResources.SpawnFromPool(STRING_ItemHoney);
			this.tempGameObject.transform.position = currentMapUnit.position + new Vector3(-0.5f,-0.5f,-0.5f);
		}

		this.tempItem = this.tempGameObject.GetComponent<Item_Controller>();
		if(this.tempItem != null)
		{
			this.tempItem.Initialize(currentMapUnit);
			MapData_Controller.Instance.items.Add(this.tempItem);
		}

		this.tempGameObject = null;
	}

	/// <summary>
	/// Bombs get an explosion and a "boom" text 1 unit above the box. Other types get a broken-box
	/// burst, plus a break animation for normal boxes and for jelly boxes.
	/// </summary>
	void SpawnBreakEffects()
	{
		if(_type == BoxType.Box_Bomb)
		{
			this.tempGameObject = GameResources.SpawnFromPool(STRING_EffectBomb);
			if(this.tempGameObject != null)
			{
				this.tempGameObject.transform.position = this._transform.position + new Vector3(0f, 1f, 0f);
			}

			this.tempGameObject = GameResources.SpawnFromPool(STRING_TextEffectBomb);
			if(this.tempGameObject != null)
			{
				this.tempGameObject.transform.localScale = Vector3.one;
				this.tempGameObject.transform.position = this._transform.position + new Vector3(0f, 1f, 0f);

				this.temp_UITextEffect = this.tempGameObject.GetComponent<UI_TextEffect_Controller>();
				if(this.temp_UITextEffect != null)
				{
					this.temp_UITextEffect.PlayBoomEffect();
					this.temp_UITextEffect = null;
				}
			}

			this.tempGameObject = null;
		}
		else
		{
			this.tempGameObject = GameResources.SpawnFromPool(STRING_EffectBoxBroken);
			if(this.tempGameObject != null)
			{
				this.tempGameObject.transform.position = this._transform.localPosition + new Vector3(-0.5f, 0.25f, -0.5f);
			}

			if(_type == BoxType.Box_Normal)
			{
				// Random.Range with int bounds leaves out the upper bound, so this picks the
				// 12-piece animation one time in five.
				if(Random.Range(0, 5) == 0)
				{
					this.tempGameObject = GameResources.SpawnFromPool(STRING_DieAniBox_12);
				}
				else
				{
					this.tempGameObject = GameResources.SpawnFromPool(STRING_DieAniBox_7);
				}

				if(this.tempGameObject != null)
				{
					this.tempGameObject.transform.position = this._transform.localPosition + new Vector3(-0.5f, 0, -0.5f);
				}
			}
			else if(_type == BoxType.Box_Jelly)
			{
				this.tempGameObject = GameResources.SpawnFromPool(STRING_DieAniBox_Jelly);
				if(this.tempGameObject != null)
				{
					this.tempGameObject.transform.position = this._transform.localPosition + new Vector3(-0.5f, 0, -0.5f);
				}
			}

			this.tempGameObject = null;
		}
	}

	/// <summary>
	/// Nudges the box 0.1 in the push direction as a hit reaction (Up and Down move along z), then
	/// snaps it back after 0.1 s. Direction None gives a silent 0.01 nudge.
	/// </summary>
	public void ShakeBox(Direction direction)
	{
		this.shakeDirection = direction;
		if(this.shakeDirection == Direction.Left)
		{
			_transform.localPosition = new Vector3(_transform.localPosition.x - 0.1f, _transform.localPosition.y, _transform.localPosition.z);
			SoundManager.Instance.PlayEffect(List_EffectSound.Box_Jelly);
		}
		else if(this.shakeDirection == Direction.Right)
		{
			_transform.localPosition = new Vector3(_transform.localPosition.x + 0.1f, _transform.localPosition.y, _transform.localPosition.z);
			SoundManager.Instance.PlayEffect(List_EffectSound.Box_Jelly);
		}
		else if(this.shakeDirection == Direction.Up)
		{
			_transform.localPosition = new Vector3(_transform.localPosition.x, _transform.localPosition.y, _transform.localPosition.z + 0.1f);
			SoundManager.Instance.PlayEffect(List_EffectSound.Box_Jelly);
		}
		else if(this.shakeDirection == Direction.Down)
		{
			_transform.localPosition = new Vector3(_transform.localPosition.x, _transform.localPosition.y, _transform.localPosition.z - 0.1f);
			SoundManager.Instance.PlayEffect(List_EffectSound.Box_Jelly);
		}
		else
		{
			_transform.localPosition = new Vector3(_transform.localPosition.x + 0.01f, _transform.localPosition.y, _transform.localPosition.z);
		}

		Invoke(STRING_ShakeBoxRe, 0.1f);
	}
	void ShakeBoxRe()
	{
		// A box that is sliding is left alone, since snapping it to currentMapUnit would break its
		// movement.
		if(this.state == BoxState.Move)
		{
			return;
		}

		_transform.localPosition = this.currentMapUnit.position;
	}
	/// <summary>
	/// Advances the current state by one frame. Move does the sliding, occupying units and
	/// collisions; Stop handles the bounce pause; Idle handles kills and breaking on contact.
	/// </summary>
	void UpdateState ()
	{
		if(state == BoxState.Idle)
		{
			// For 0.2 s after entering Idle, mobs that walk under the box are crushed and scored
			// with the same multiplier as ScoreKilledMobs.
			if(t_move < 0.2f)
			{
				t_move += Time.deltaTime;

				if(this.currentMapUnit.mobOn > 0)
				{
					this.tempMobs = MapData_Controller.Instance.KillMobsOnBox(this);
					
					for(int i = 0 ; i < this.tempMobs.Count ; ++i)
					{
						if(!this.killMobs.Contains(this.tempMobs[i]))
						{
							this.killMobs.Add(this.tempMobs[i]);
						}
					}
				}

				if(this.killMobs != null && killMobs.Count > 0)
				{
					if(pushUserIndex == 1)
					{
						this.tempScore = 0;
						this.tempScores = new int[this.killMobs.Count];

						for(int i = 0 ; i < this.killMobs.Count ; ++i)
						{
							this.tempScores[i] = this.killMobs[i]._info.score;
							this.tempScore += this.killMobs[i]._info.score * (this.comboKill-this.killMobs.Count+i+1);
						}

						if(CharacterUnlockRules.defaultLanguage == SystemLanguage.Korean)
						{
							this.tempGameObject = GameResources.SpawnFromPool(StringKeys.ScorePointKor);
						}
						else if(CharacterUnlockRules.defaultLanguage == SystemLanguage.Japanese)
						{
							this.tempGameObject = GameResources.SpawnFromPool(StringKeys.ScorePointJp);
						}
						else
						{
							this.tempGameObject = GameResources.SpawnFromPool(StringKeys.ScorePoint);
						}

						this.tempGameObject.transform.position = this.killMobs[0].SelfTransform.position;
						this.tempGameObject.GetComponent<ScorePointManager>().ShowScoreSequence(this.tempScores, 1 + this.comboKill - this.killMobs.Count);
						this.tempGameObject = null;

						GamePlayManager.Instance.AddScore(pushUserIndex, this.tempScore);				
						SaveData.AddKillMobs(killMobs.Count);

						for(int i = 0 ; i < this.killMobs.Count ; ++i)
						{
							if(this.killMobs[i]._info.attackType == MobAttackType.Normal)
							{
								SaveData.AddLadyBugKills(1);
							}
							
							if(this.killMobs[i]._info.attackType == MobAttackType.PushBox)
							{
								SaveData.AddStagbeetleKills(1);
							}
							
							if(this.killMobs[i]._info.attackType == MobAttackType.Shoot)
							{
								SaveData.AddFireFlyKills(1);
							}
							
							if(this.killMobs[i]._info.attackType == MobAttackType.MoveAndPushBox)
							{
								SaveData.AddFireAntKills(1);
							}
						}

						if(this.comboKill >= 2)
						{
							SoundManager.Instance.QueueVoiceEffect(List_EffectSound.Combo);
							GamePlayManager.Instance.ShowComboText(this.comboKill, pushUserIndex);

							this.tempGameObject = GameResources.SpawnFromPool(STRING_ItemBalloonScore);

							if(this.tempGameObject != null)
							{
								this.tempMoveItem = this.tempGameObject.GetComponent<MoveItem_Controller>();

								if(this.tempMoveItem!=null)
								{
									MapData_Controller.Instance.items.Add(this.tempMoveItem);
									this.tempMoveItem.Initialize(currentMapUnit, moveDirection, this.comboKill);
								}

								this.tempGameObject = null;
								this.tempMoveItem = null;
							}
						}

						if(this.comboKill == 3)
						{
							SaveData.AddThreeCombo(1);
						}
					}

					// The list is cleared even when no player gets credit, so kills do not carry
					// over.
					this.killMobs.Clear();
				}
			}
			else{
				// After the window the push chain is over: credit, direction and combo are reset.
				// A lit bomb keeps its igniter so the explosion is still credited.
				if(pushUserIndex != 0 && isFireonBomb == false)
				{
					pushUserIndex = 0;
				}

				moveDirection = Direction.None;

				if(comboKill != 0)
				{
					comboKill = 0;
				}
			}

			// A player on the box's unit breaks it at once. Five or more bullet hits break
			// non-candy boxes, and a bomb goes through Broken so it explodes.
			if(currentMapUnit.userOn > 0)
			{
				BreakBox();
			}

			if(_type != BoxType.Box_Candy && currentMapUnit.bulletUserOn >= 5)
			{
				if(_type == BoxType.Box_Bomb)
				{
					ChangeState(BoxState.Broken);
				}
				else{
					BreakBox();
				}
			}
		}
		else if(state == BoxState.Move)
		{
			// Mobs on any unit the box covers, or spawning there, are crushed as it passes over
			// them.
			tempMaps = colliderMapUnits.FindAll(x => x.mobOn > 0 || x.mobSpawn > 0);

			if(tempMaps != null && tempMaps.Count > 0)
			{
				tempMobs = new List<Mob_Controller>();
				tempMobs = MapData_Controller.Instance.KillMobsOnBox(this);				

				for(int i = 0 ; i < tempMobs.Count ; ++i)
				{
					if(!killMobs.Contains(tempMobs[i]))
					{
						killMobs.Add(tempMobs[i]);
					}
				}

				tempMobs = null;
				tempMaps = null;
			}

			tempMaps = colliderMapUnits.FindAll(x => x.userOn > 0);
			if(tempMaps.Count > 0)
			{
				tempUser = MapData_Controller.Instance.userCharacter;
				if(tempUser != null)
				{
				// Players in a skill, or hiding, let the box pass; any other player is pushed, and
				// an invincible one is tracked as push_user.
				if(!(((tempUser.State == CharacterState.DoingSkill)) || ((tempUser._skillType == UserSkillType.Hide) && (tempUser.State == CharacterState.SkillAction)) || ((tempUser._skillType == UserSkillType.Hide) && (tempUser.State == CharacterState.SkillStop))))
					{
						tempUser.OnBoxPushed(this);

						if(tempUser.isInvincible)
						{
								push_user = tempUser;
						}
					}
				}

				tempMaps = null;
				tempUser = null;
			}

			if(_type != BoxType.Box_Candy)
			{
				tempMaps = colliderMapUnits.FindAll(x => x.bulletUserOn >= 5);
				
				if(tempMaps.Count > 0)
				{
					BreakBox();
					return;
				}
			}			

			// If the unit past the pushed player is off the edge, holds a box, or is ground 1, the
			// player is pinned. The box snaps back, stuns them, crushes mobs on its own unit and
			// stops.
			if(push_user != null)
			{
				this.pushUserMap = CharacterUnlockRules.GetNeighborUnit(nextMapUnit, moveDirection);

				if(this.pushUserMap == nextMapUnit || this.pushUserMap.mapBox > 0 || this.pushUserMap.ground == 1)
				{
					_transform.localPosition = currentMapUnit.position;
					currentPosition = currentMapUnit.position;

					StunPushUser (nextMapUnit);
					push_user = null;

					KeepOnlyColliderMap (currentMapUnit);
					nextMapUnit = currentMapUnit;

					if(nextMapUnit.mobOn > 0 || nextMapUnit.mobSpawn > 0)
					{
						tempMobs = new List<Mob_Controller>();
						tempMobs = MapData_Controller.Instance.KillMobsOnBox(this);

						for(int i = 0 ; i < tempMobs.Count ; ++i)
						{
							if(!killMobs.Contains(tempMobs[i]))
							{
								killMobs.Add(tempMobs[i]);
							}
						}

						tempMobs = null;
						tempMaps = null;
					}

					ChangeState(BoxState.Stop);
					this.pushUserMap = null;

					return;
				}

				this.pushUserMap = null;
			}

			// The next unit is claimed at t_move 0.3 and the current one released at 0.6. Example
			// at 60 fps (+0.217 per frame): next claimed on frame 2 (0.43), current released on
			// frame 3 (0.65), arrival on frame 5 (1.08).
			t_move += Time.deltaTime * _speed;

			if(colliderMapUnits.Contains(currentMapUnit) && t_move >= 0.6f)
			{
				UnregisterColliderMap(currentMapUnit);
			}

			if(!colliderMapUnits.Contains(nextMapUnit))
			{
				// Another box already holds the next unit. The box snaps back to its current unit,
				// which it claims again. The blocked unit is not cleared, since it was never in
				// colliderMapUnits.
				if(nextMapUnit.mapBox > 0)
				{
					this.tempBox = MapData_Controller.Instance.FindBoxAt(nextMapUnit);
					_transform.localPosition = currentMapUnit.position;
					currentPosition = currentMapUnit.position;

					RegisterColliderMap (currentMapUnit);
					UnregisterColliderMap (nextMapUnit);

					nextMapUnit = currentMapUnit;
					t_move = 0f;

					// Both boxes were moving, so this is a head-on hit. The other box resolves
					// itself first. A candy box just stops; any other type explodes (radius 2 for
					// bombs, 1 otherwise) and breaks.
					if(this.tempBox != null && this.tempBox.state == BoxState.Move)
					{
						this.tempBox.ResolveMoveCollision ();

						if(_type == BoxType.Box_Candy)
						{
							if(push_user != null)
							{
								StunPushUser (currentMapUnit);
							}

							if(this.killMobs != null && killMobs.Count > 0)
							{
								ScoreKilledMobs(true);
							}

							ChangeState(BoxState.Stop);
						}
						else
						{
							if(_type == BoxType.Box_Bomb)
							{
								this.tempGameObject = GameResources.SpawnFromPool(STRING_EffectBomb);
							}
							else{
								this.tempGameObject = GameResources.SpawnFromPool(STRING_EffectBomb_Small);
							}

							if(this.tempGameObject!=null)
							{
								this.tempGameObject.transform.position = _transform.localPosition + new Vector3(-0.5f , 1f , -0.5f);
								this.tempGameObject = null;
							}

							if(push_user != null)
							{
								StunPushUser (currentMapUnit);
							}

							if(this.killMobs != null && killMobs.Count > 0)
							{
								ScoreKilledMobs(false);
							}

							if(_type == BoxType.Box_Bomb)
							{
								DamageInRange (2);
							}
							else
							{
								DamageInRange(1);
							}

							BreakBox();
						}
					}
					else if(this.tempBox != null && this.tempBox._type == BoxType.Box_Jelly)
					{
						this.tempBox.ShakeBox(moveDirection);
						ChangeState(BoxState.Stop);
					}
					else{
						ChangeState(BoxState.Stop);
					}
					
					tempBox = null;

					return;
				}

				if(t_move >= 0.3f)
				{
					RegisterColliderMap (nextMapUnit);
				}
			}

			// On arrival the box snaps into place and works out the next unit. If that unit is
			// free it keeps sliding; if it is blocked, the collision check below runs.
			if(t_move >= 1f)
			{
				t_move = 0f;

				_transform.localPosition = nextPosition;
				currentPosition = nextPosition;

				currentMapUnit = nextMapUnit;

				UpdateNextMapUnit();

				if(currentMapUnit == this.nextMapUnit)
				{
					this.tempMap = CharacterUnlockRules.GetNeighborUnit(currentMapUnit, moveDirection);
					this.tempBox = null;
					if(this.tempMap != null && tempMap != currentMapUnit)
					{
						this.tempBox = MapData_Controller.Instance.FindBoxAt(this.tempMap);
					}

					if(this.tempBox != null && this.tempBox.state == BoxState.Move)
					{
						this.tempBox.ResolveMoveCollision ();

						if(_type == BoxType.Box_Candy)
						{
							ChangeState(BoxState.Stop);
						}
						else
						{
							if(_type == BoxType.Box_Bomb)
							{
								this.tempGameObject = GameResources.SpawnFromPool(STRING_EffectBomb);
							}
							else{
								this.tempGameObject = GameResources.SpawnFromPool(STRING_EffectBomb_Small);
							}

							if(this.tempGameObject!=null)
							{
								this.tempGameObject.transform.position = _transform.localPosition + new Vector3(-0.5f , 1f , -0.5f);
								this.tempGameObject = null;
							}

							DamageInRange(1);
							BreakBox();
						}
					}
					else if(this.tempBox != null && this.tempBox._type == BoxType.Box_Jelly)
					{
						this.tempBox.ShakeBox(moveDirection);
						ChangeState(BoxState.Stop);
					}
					else{
						ChangeState(BoxState.Stop);
					}

					this.tempMap = null;
					this.tempBox = null;
				}
			}
			else
			{
				_transform.localPosition = Vector3.Lerp(currentPosition, nextPosition, t_move);
			}
		}
		else if(state == BoxState.Stop)
		{
			t_wait += Time.deltaTime;

			if(t_wait >= waitTime)
			{
				// Only a bounce leaves the box in Stop; other stops have already moved on to Idle
				// or Broken. After waitTime the direction is reversed and the slide starts again.
				moveDirection = (Direction)(-(int)moveDirection);
				UpdateNextMapUnit();
				ChangeState(BoxState.Move);
			}
		}
	}

	/// <summary>
	/// Called by another box that ran head-on into this one while both were moving. A candy box
	/// either keeps the unit it already claimed or snaps back, then stops. Any other type explodes
	/// with radius 1 and breaks.
	/// </summary>
	public void ResolveMoveCollision()
	{
		if(state == BoxState.Move)
		{
			if(_type == BoxType.Box_Candy)
			{
				if(HasColliderMap(this.nextMapUnit))
				{
					UnregisterColliderMap(currentMapUnit);
					
					this._transform.localPosition = this.nextMapUnit.position;
					this.currentMapUnit = this.nextMapUnit;
					this.currentPosition = this.nextMapUnit.position;
				}
				else
				{
					this._transform.localPosition = this.currentMapUnit.position;
					this.nextMapUnit = this.currentMapUnit;
					this.nextPosition = this.nextMapUnit.position;
				}
				
				ChangeState(BoxState.Stop);
			}
			else{
				this.tempGameObject = GameResources.SpawnFromPool(STRING_EffectBomb_Small);
				if(this.tempGameObject!=null)
				{
					this.tempGameObject.transform.position = _transform.localPosition + new Vector3(-0.5f , 1f , -0.5f);
					this.tempGameObject = null;
				}

				if(push_user != null)
				{
					StunPushUser (currentMapUnit);
				}
				
				if(this.killMobs != null && killMobs.Count > 0)
				{
					ScoreKilledMobs(true);
				}
				
				DamageInRange(1);
				BreakBox();
			}
		}
	}

	void StunPushUser (MapSaveUnit mapUnit)
	{
		if(push_user != null)
		{
			push_user.StunAtUnit(mapUnit);
		}
	}

    public void PlayCandyCircleEffect()
	{
		this.effect_CandyCircle.SpawnFromPool();
	}

    public void SetCandyStarActive(bool active)
	{
		this.effect_CandyStar.SetActive(active);
	}
	public void IgniteBomb(int userIndex)
	{
		// Lighting only works once per fuse. The igniter's index is stored so kills from the
		// explosion are credited to them.
		if(isFireonBomb == false)
		{
			this.pushUserIndex = userIndex;
			this.isFireonBomb = true;
			this.effect_FireonBomb.SetActive(true);

			this.sound_EffectFireOn = SoundManager.Instance.PlayUniqueEffect(List_EffectSound.Bomb_Fire);

			// Stopping first makes sure only one fuse coroutine runs.
			StopCoroutine(STRING_DoFireOnBomb);
			StartCoroutine(STRING_DoFireOnBomb);
		}
	}

    /// <summary>
    /// Cancels a lit fuse: hides the flame, stops the coroutine and silences the fire sound.
    /// </summary>
    public void StopFireOnBomb()
	{
		if(isFireonBomb == true)
		{
			isFireonBomb = false;
			this.effect_FireonBomb.SetActive(false);
			StopCoroutine(STRING_DoFireOnBomb);

			if(this.sound_EffectFireOn != null)
			{
				this.sound_EffectFireOn.Stop();
				this.sound_EffectFireOn = null;
			}
		}
	}

	/// <summary>
	/// Counts about one second of frame time, restarting the fire sound if it ends, then puts the
	/// bomb into Broken, which explodes it.
	/// </summary>
	IEnumerator DoFireOnBomb()
	{
		this.fuseTime = 0f;

		while(this.fuseTime < 1f)
		{
			this.fuseTime += Time.deltaTime;
			if(this.sound_EffectFireOn != null && !this.sound_EffectFireOn.isPlaying)
			{
				this.sound_EffectFireOn = SoundManager.Instance.PlayUniqueEffect(List_EffectSound.Bomb_Fire);
			}
			yield return new WaitForEndOfFrame();
		}

		if(this.sound_EffectFireOn != null)
		{
			this.sound_EffectFireOn.Stop();
			this.sound_EffectFireOn = null;
		}

		this.effect_FireonBomb.SetActive(false);
		isFireonBomb = false;
		ChangeState (BoxState.Broken);
	}

	/// <summary>
	/// Starts a push; a box that is already moving ignores it. Any userIndex other than 1 (for
	/// example, chain pushes started by a bomb) gives no player credit or push sound.
	/// </summary>
	public void PushBox (Direction direction, bool isAttackMob, int userIndex, bool isPower, int combo, bool playPushSound)
	{
		if(state == BoxState.Move)
		{
			return;
		}

		power = isPower;

		comboKill = combo;

		_bounceCount = 0;

		moveDirection = direction;
		attackMob = isAttackMob;
		pushUserIndex = userIndex;
		push_user = null;

		currentPosition = _transform.localPosition;
		UpdateNextMapUnit();
		// The box cannot move. A power push passes on to the box in front. Candy stays put, an
		// unlit bomb lights its fuse, and other boxes (including a lit bomb) break at once.
		if(currentMapUnit == nextMapUnit)
		{
			if(isPower)
			{
				this.tempMap = CharacterUnlockRules.GetNeighborUnit(currentMapUnit, direction);
				if(tempMap != null && tempMap != currentMapUnit)
				{
					tempBox = MapData_Controller.Instance.FindBoxAt(this.tempMap);

					if(tempBox != null)
					{
						tempBox.PushBox (direction, isAttackMob, userIndex, false, combo, false);
					}
				}
			}

			if(_type == BoxType.Box_Candy)
			{
				ChangeState (BoxState.Idle);
				SoundManager.Instance.PlayEffect(List_EffectSound.CandyDontMove);
			}
			else if(_type == BoxType.Box_Bomb && isFireonBomb == false)
			{
				IgniteBomb(userIndex);
			}
			else
			{
				ChangeState (BoxState.Broken);
			}
		}
		else
		{
			// Leaving its cell takes a candy box out of its heart group.
			if(onHeartBox)
			{
				GamePlayManager.Instance.RemoveHeartBox(this);
			}

			if(_type == BoxType.Box_Bomb)
			{
				if(userIndex > 0 && userIndex <= 1 && playPushSound)
				{
					SoundManager.Instance.QueueVoiceEffect(List_EffectSound.Push_Bomb);
				}

				if(isFireonBomb == false)
				{
					IgniteBomb (userIndex);
				}
			}

			// A player stands on the target unit. A player in a skill or hiding is slid over;
			// anyone else is pushed ahead, and if the unit past them is blocked they are pinned,
			// stunned and the box breaks (candy idles).
			if(nextMapUnit.userOn > 0)
			{
				tempUser = MapData_Controller.Instance.userCharacter;
				if(tempUser != null)
				{
					if(((tempUser.State == CharacterState.DoingSkill)) || ((tempUser._skillType == UserSkillType.Hide) && (tempUser.State == CharacterState.SkillAction)) || ((tempUser._skillType == UserSkillType.Hide) && (tempUser.State == CharacterState.SkillStop)))
					{
						if(userIndex > 0 && userIndex <= 1 && playPushSound)
						{
							SoundManager.Instance.PlayEffect(List_EffectSound.UserPush);
						}

						ChangeState(BoxState.Move);
					}
					else{
						tempUser.OnBoxPushed(this);
						if(tempUser.isInvincible)
						{
							push_user = tempUser;
						}

						this.pushUserMap = CharacterUnlockRules.GetNeighborUnit(nextMapUnit, moveDirection);

						if(this.pushUserMap == nextMapUnit || this.pushUserMap.mapBox > 0 || this.pushUserMap.ground == 1)
						{
							if(nextMapUnit.mobOn > 0)
							{
								this.RegisterColliderMap(nextMapUnit);

								tempMobs = MapData_Controller.Instance.KillMobsOnBox(this);

								for(int i = 0 ; i < tempMobs.Count ; ++i)
								{
									if(!killMobs.Contains(tempMobs[i]))
									{
										killMobs.Add(tempMobs[i]);
									}
								}

								if(killMobs != null && killMobs.Count > 0)
								{
									ScoreKilledMobs(true);
									SoundManager.Instance.PlayEffect(List_EffectSound.MobDie);
								}

								UnregisterColliderMap (nextMapUnit);
							}

							StunPushUser (nextMapUnit);
							
							if(_type == BoxType.Box_Candy)
							{
								ChangeState(BoxState.Idle);
							}
							else
							{
								ChangeState (BoxState.Broken);
							}
						}
						else{
							if(userIndex > 0 && userIndex <= 1 && playPushSound)
							{
								SoundManager.Instance.PlayEffect(List_EffectSound.UserPush);
							}

							ChangeState(BoxState.Move);
						}

						this.pushUserMap = null;
					}
				}
			}
			else{
				
				if(userIndex > 0 && userIndex <= 1 && playPushSound)
				{
					SoundManager.Instance.PlayEffect(List_EffectSound.UserPush);
				}

				ChangeState (BoxState.Move);
			}
		}
	}

	/// <summary>
	/// A neighbour that holds a box or has ground 1 blocks the move, leaving nextMapUnit equal to
	/// currentMapUnit; that equality is how callers detect a blocked move.
	/// </summary>
	void UpdateNextMapUnit ()
	{
		nextMapUnit = CharacterUnlockRules.GetNeighborUnit (currentMapUnit, moveDirection);
		if(nextMapUnit.mapBox > 0 || nextMapUnit.ground == 1)
		{
			nextMapUnit = currentMapUnit;
		}
		nextPosition = nextMapUnit.position;
	}

	/// <summary>
	/// Sets the state directly instead of through ChangeState, so the Broken entry's sounds, bomb
	/// explosion, break statistics and all-boxes-cleared check do not run here. Kills are scored,
	/// item boxes still drop a pickup, and the box is removed.
	/// </summary>
	public void BreakBox()
	{
		this.state = BoxState.Broken;

		if(killMobs != null && killMobs.Count > 0)
		{
			this.ScoreKilledMobs(true);
		}

		if(_type == BoxType.Box_Item)
		{
			SpawnRandomItem ();
		}

		SpawnBreakEffects();
		this.RemoveFromMap ();
	}
}
