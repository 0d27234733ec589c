/*
 * Drives a balloon-type map item that drifts cell by cell across the grid and pops when something
 * reaches it. The first Initialize picks a random open direction and a score, then hands off to
 * the second Initialize, which resets state, places the object and starts movement.
 * ProcessItemLogic uses Time.deltaTime, so it expects one call per frame. Each call it moves
 * between cells, claims and releases cells in colliderMaps by writing extraOn, and runs
 * CheckCollider. A hit goes through PopByUser, PopByBox or a destroy, and PlayBalloonEat applies
 * the reward by item type; IsConsumed lets TriggerItem, PopByUser and PopByBox act only once.
 */
using UnityEngine;
using System.Collections.Generic;

public class MoveItem_Controller : Item_Controller {

	public ScorePointManager scorePointManager;
	private MapSaveUnit nextUnit;
	private MapSaveUnit previousUnit;
	private MapSaveUnit collidUnit;
	private Box_Controller tmpWoodBox;
	/// <summary>
	/// World-space endpoints of the current one-cell step, both already shifted by cellOffset;
	/// ProcessItemLogic lerps between them.
	/// </summary>
	private Vector3 nextPosition;
	private Vector3 previousPosition;
	private Direction currentDirection;
	private Direction nextDirection;
	private List<Direction> nextDirectionArray;
	/// <summary>
	/// Distance in cells, 4 to 6, passed to the map's shift calls when testing which directions
	/// have room.
	/// </summary>
	private int roomNeeded;
	/// <summary>
	/// Cells left before the balloon tries to turn; decremented once per completed step.
	/// </summary>
	private int currentMoveCount;
	private readonly string AnimatorBlend = "Blend";
	/// <summary>
	/// Shifts every position taken from a map unit by half a cell on x and z.
	/// </summary>
	private Vector3 cellOffset = new Vector3(-0.5f, 0.0f, -0.5f);

	/// <summary>
	/// Spawns the balloon at toCreateUnit. Every direction except the one passed in is tested, and
	/// it counts as open when the map's shift by roomNeeded returns a different unit. TriggeredUnit
	/// is left holding the result of the last test made.
	/// </summary>
	public override void Initialize(MapSaveUnit toCreateUnit, Direction direction, int combo)
	{
		IsArmed = false;
		IsConsumed = false;
		roomNeeded = UnityEngine.Random.Range (4, 7);
		nextDirectionArray = new List<Direction> ();

		if (direction != Direction.Right) {
			TriggeredUnit = MapData_Controller.Instance.ShiftUnitRight (toCreateUnit, roomNeeded);
			if (TriggeredUnit != toCreateUnit) {
				nextDirectionArray.Add (Direction.Right);
			}
		}
		if (direction != Direction.Left) {
			TriggeredUnit = MapData_Controller.Instance.ShiftUnitLeft (toCreateUnit, roomNeeded);
			if (TriggeredUnit != toCreateUnit) {
				nextDirectionArray.Add (Direction.Left);
			}
		}
		if (direction != Direction.Up) {
			TriggeredUnit = MapData_Controller.Instance.ShiftUnitUp (toCreateUnit, roomNeeded);
			if (TriggeredUnit != toCreateUnit) {
				nextDirectionArray.Add (Direction.Up);
			}
		}
		if (direction != Direction.Down) {
			TriggeredUnit = MapData_Controller.Instance.ShiftUnitDown (toCreateUnit, roomNeeded);
			if (TriggeredUnit != toCreateUnit) {
				nextDirectionArray.Add (Direction.Down);
			}
		}

		// Random.Range with ints excludes the maximum, so any index can be picked; e.g. three open
		// directions give 0, 1 or 2.
		nextDirection = nextDirectionArray [Random.Range (0, nextDirectionArray.Count)];
		// The spawn cell is both the first target and the start position, so the first step starts
		// and ends on the same cell before real movement begins.
		Initialize (toCreateUnit, nextDirection, toCreateUnit.position);

		if (combo <= 5) {
			// Score grows with combo and caps at 15000, e.g. combo 2 gives 2000, combo 3 gives
			// 5000, combo 5 gives 11000.
			_score = 2000 + (combo - 2) * 3000;
		} else {
			_score = 15000;
		}
		scorePointManager.ShowScore (_score, 0);
	}

	/// <summary>
	/// Resets the balloon for a fresh run: it clears flags and the claimed-cell list, caches
	/// Transform and Animator, and sets the first step from startPosition to toColMap. It must run
	/// before ProcessItemLogic, which reads the cached components and positions.
	/// </summary>
	public override void Initialize(MapSaveUnit toColMap, Direction nextD, Vector3 startPosition)
	{
		IsArmed = false;
		IsConsumed = false;
		collidUnit = null;
		gameObject.SetActive (true);
		cachedTransform = this.GetComponent<Transform> ();
		anim = this.GetComponent<Animator> ();
		anim.SetInteger (StringKeys.State, 0);
		State = 0;
		colliderMaps = new List<MapSaveUnit> ();
		previousUnit = null;
		nextUnit = toColMap;
		previousPosition = startPosition + cellOffset;
		nextPosition = nextUnit.position + cellOffset;
		currentDirection = nextD;
		this.gameObject.transform.position = previousPosition;
		// Blend selects the animation axis: 1 for horizontal travel, 0 for vertical.
		if (currentDirection == Direction.Left) {
			anim.SetFloat (AnimatorBlend, 1);
		} else if (currentDirection == Direction.Right) {
			anim.SetFloat (AnimatorBlend, 1);
		} else if (currentDirection == Direction.Up) {
			anim.SetFloat (AnimatorBlend, 0);
		} else if (currentDirection == Direction.Down) {
			anim.SetFloat (AnimatorBlend, 0);
		}

		cachedTransform.localScale = Vector3.one;
		LifeTimer = 0.0f;
		currentMoveCount = CharacterUnlockRules.PickRandomValue (5, 25);
        IsArmed = true;

        // Coin balloons roll how many coins they give: up to 70 gives 1, 71 to 90 gives 2,
        // anything above gives 3. For example, a roll of 85 yields 2 coins.
        if (_type == ItemType.Item_Balloon_Coin)
        {
            int rand = CharacterUnlockRules.PickRandomValue(0, 100);
            if (rand <= 70)
            {
                _score = 1;
            }
            else if (rand <=90)
            {
                _score = 2;
            }
            else
            {
                _score = 3;
            }
        }
    }

	/// <summary>
	/// Each time the step timer reaches 1, the balloon snaps onto its target cell, picks the next
	/// cell, and the timer restarts. Between snaps the position is lerped by the timer.
	/// </summary>
	public override void ProcessItemLogic() {
		if (IsArmed) {
            if (_type == ItemType.Item_Balloon_Score)
            {
                // Score balloons move 1.5 times as fast, so a step takes about 0.67 seconds
                // instead of 1.
                LifeTimer += Time.deltaTime * 1.5f;
            }
            else
            {
                LifeTimer += Time.deltaTime;
            }
			
			if (LifeTimer >= 1.0f) {
				LifeTimer = 0.0f;
				currentMoveCount -= 1;
				cachedTransform.position = nextPosition;

				// With no target cell, the next one is looked up from the previous cell. A lookup
				// that returns the same cell means there is no neighbour, so the balloon pops and
				// disarms.
				if (nextUnit == null) {
					nextUnit = CharacterUnlockRules.GetNeighborUnit (previousUnit, currentDirection);
					if (nextUnit == previousUnit) {
						PlayBalloonDestroy();
						nextUnit = null;
						IsArmed = false;
					} else {
						nextPosition = nextUnit.position + cellOffset;
					}
				} else {
					// The reached cell becomes the origin of the next step.
					previousUnit = nextUnit;
					previousPosition = previousUnit.position + cellOffset;
					if (currentMoveCount <= 0) {
						// Int Random.Range gives -2 to 2. Direction.None is rejected, and so is
						// any value whose sum with the current direction is zero, which keeps the
						// balloon from reversing. If the new direction is blocked, the old one is
						// kept and the count stays at or below zero, so a turn is tried again at
						// the next cell.
						nextDirection = (Direction)UnityEngine.Random.Range (-2, 3);
						if (nextDirection != Direction.None && nextDirection + (int)currentDirection != 0) {
							if (CharacterUnlockRules.GetNeighborUnit (previousUnit, nextDirection) != previousUnit) {
								currentDirection = nextDirection;
								currentMoveCount = CharacterUnlockRules.PickRandomValue(5, 25);
								if (currentDirection == Direction.Left) {
									anim.SetFloat (AnimatorBlend, 1);
								} else if (currentDirection == Direction.Right) {
									anim.SetFloat (AnimatorBlend, 1);
								} else if (currentDirection == Direction.Up) {
									anim.SetFloat (AnimatorBlend, 0);
								} else if (currentDirection == Direction.Down) {
									anim.SetFloat (AnimatorBlend, 0);
								}
							}
						}
					}
					// A neighbour equal to the current cell means the way ahead is blocked, so the
					// balloon pops where it is.
					nextUnit = CharacterUnlockRules.GetNeighborUnit (previousUnit, currentDirection);
					if (nextUnit == previousUnit) {
						PlayBalloonDestroy();
						nextUnit = null;
						IsArmed = false;
					} else {
						nextPosition = nextUnit.position + cellOffset;
					}
				}
			} else {
				cachedTransform.position = Vector3.Lerp (previousPosition, nextPosition, LifeTimer);
			}

			// Cells are claimed from 0.35 of a step and released from 0.65, so around mid-step
			// both cells are claimed and collisions on either are caught. AddUnit and RemoveUnit
			// ignore repeats, so calling them every frame is harmless.
			if (LifeTimer >= 0.65f && previousUnit != null) {
				RemoveUnit(previousUnit);
			}

			if (LifeTimer >= 0.35f && nextUnit != null) {
				AddUnit(nextUnit);
			}

			// A hit disarms the balloon, so no further movement or checks run.
			if (CheckCollider ()) {
				IsArmed = false;
			}
		}
	}

	/// <summary>
	/// Scans the claimed cells in order and acts on the first hit only. On each cell it checks
	/// userOn, a pushed box, bulletOn, bulletUserOn, then stagbeetleAttackOn. It returns true when
	/// the balloon was popped or destroyed.
	/// </summary>
	private bool CheckCollider() {
		for (int i = 0; i < colliderMaps.Count; ++i) {
			// A user on the cell is ignored only while doing the Hide skill; otherwise the balloon pops for that user.
			if (colliderMaps[i].userOn > 0) {
				if (MapData_Controller.Instance.userCharacter._skillType != UserSkillType.Hide
				    || MapData_Controller.Instance.userCharacter.State != CharacterState.DoingSkill) {
					collidUnit = colliderMaps[i];
					PopByUser (colliderMaps[i].userOn);
					return true;
				}
			}
			// A box pops the balloon only while its pushUserIndex is above zero, and the pusher
			// gets the credit.
			if (colliderMaps [i].mapBox > 0) {
				tmpWoodBox = MapData_Controller.Instance.FindBoxAt (colliderMaps [i]);
				if (tmpWoodBox != null && tmpWoodBox.pushUserIndex > 0) {
					collidUnit = colliderMaps [i];
					PopByBox (tmpWoodBox.pushUserIndex);
					tmpWoodBox = null;
					return true;
				}
			}
			// A bullet ends its flight and destroys the balloon without a reward.
			if (colliderMaps [i].bulletOn > 0) {
				TargetBullet = MapData_Controller.Instance.FindBulletAt (colliderMaps [i]);
				if (TargetBullet != null) {
					TargetBullet.EndFlight (false);
					collidUnit = colliderMaps [i];
					PlayBalloonDestroy ();
					TargetBullet = null;
					return true;
				}
			}
			// bulletUserOn always credits user 1.
			if (colliderMaps [i].bulletUserOn > 0) {
				collidUnit = colliderMaps [i];
				PopByUser (1);
				return true;
			}
			if (colliderMaps [i].stagbeetleAttackOn > 0) {
				collidUnit = colliderMaps [i];
				PlayBalloonDestroy ();
				TargetBullet = null;
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Pops the balloon for userOnIndex when it is triggered from outside. collidUnit must be read
	/// before ClearUnits, which empties colliderMaps.
	/// </summary>
	public override void TriggerItem(int userOnIndex) {
		if (IsConsumed) {
			return;
		}
		IsConsumed = true;
		anim.SetInteger (StringKeys.State, 1);
		State = 1;
		collidUnit = colliderMaps [0];
		ClearUnits ();
		PlayBalloonEat (userOnIndex);
	}

	private void PopByUser(int userIndex) {
		if (IsConsumed) {
			return;
		}
		IsConsumed = true;
		anim.SetInteger (StringKeys.State, 1);
		State = 1;
		ClearUnits ();
		PlayBalloonEat (userIndex);
	}

	/// <summary>
	/// A pushUserIndex of 3 is treated like 0, so the balloon is destroyed with no reward.
	/// </summary>
	private void PopByBox(int pushUserIndex) {
		if (IsConsumed) {
			return;
		}
		IsConsumed = true;
		if (pushUserIndex == 3) {
			pushUserIndex = 0;
		}
		if (pushUserIndex == 0) {
			PlayBalloonDestroy ();
		} else {
			anim.SetInteger (StringKeys.State, 1);
			State = 1;
			ClearUnits ();
			PlayBalloonEat (pushUserIndex);
		}
	}

	/// <summary>
	/// Plays the eat effect and applies the reward by item type. An index of 3 or more is replaced
	/// by 1 or 2 at random, because int Random.Range excludes 3. An index of 0 gives nothing.
	/// </summary>
	private void PlayBalloonEat(int userIndex) {
		if (userIndex >= 3) {
			userIndex = UnityEngine.Random.Range(1, 3);
		}
		if (userIndex > 0) {
            if (_type == ItemType.Item_Balloon_Coin)
            {
                EffectObject = GameResources.SpawnFromPool("Effect_EatCoin");
                EffectObject.transform.position = transform.position + new Vector3(0, 5, 0.5F);
            }
            else
            {
                EffectObject = GameResources.SpawnFromPool("Effect_Eat");
                EffectObject.transform.position = transform.position + new Vector3(0, 5, 0);
            }
			
			if (_type == ItemType.Item_Extra_E
			    || _type == ItemType.Item_Extra_X
			    || _type == ItemType.Item_Extra_T
			    || _type == ItemType.Item_Extra_R
			    || _type == ItemType.Item_Extra_A
            )
            {
                // when balloon up eat item
                GamePlayManager.Instance.CollectExtraItem(userIndex, _type);
				// Saved statistics are counted only for user 1.
				if (userIndex == 1) {
					SaveData.AddExtraBalloonEats (1);
				}
				ShowScorePoint (userIndex);
				SoundManager.Instance.PlayEffect (List_EffectSound.ExtraEat);
			}
			else if (_type == ItemType.Item_Balloon_Water || _type == ItemType.Item_Balloon_Mud)
			{
				// Water balloon reaction
				if (userIndex == 1) {
					if (_type == ItemType.Item_Balloon_Water) {
						SaveData.AddWaterBalloonUses (1);
					} else {
						SaveData.AddMudBalloonUses (1);
					}
				}
				// Leaves a ground obstacle of the balloon's type on the cell where the hit
				// happened.
				MapData_Controller.Instance.SpawnGroundObstacle (collidUnit, _type);
				ShowScorePoint (userIndex);
				SoundManager.Instance.PlayEffect (List_EffectSound.ExtraEat);
			}
			else if (_type == ItemType.Item_Balloon_Score)
			{
				// Items that increased Score
				ShowScorePoint (userIndex);
				SoundManager.Instance.PlayEffect (List_EffectSound.ExtraEat);
			}
            else if (_type == ItemType.Item_Balloon_Coin)
            {
                // Add Coin
                for (int i = 0; i < _score; i++)
                {
                    Invoke("CreateCoinEffect", (0.2f * i));
                }
                SoundManager.Instance.PlayEffect(List_EffectSound.EffectStart);
            }
		}
	}

    /// <summary>
    /// Grants one coin to the save data and the UI, and plays an effect. It is called by name
    /// through Invoke, so its name must match that string.
    /// </summary>
    void CreateCoinEffect()
    {
        SaveData.coin += 1;
        GamePlayManager.Instance.AddUiCoins(1);

        EffectObject = GameResources.SpawnFromPool("Effect_EatCoin_2");
        EffectObject.transform.position = transform.position + new Vector3(0, 5, 0.5F);
        SoundManager.Instance.PlayUniqueEffect(List_EffectSound.CoinEffect);
    }

	/// <summary>
	/// Claims a cell by writing the item type into extraOn, and returns false if the cell is
	/// already claimed.
	/// </summary>
	protected override bool AddUnit(MapSaveUnit checkerUnit) {
		if (!colliderMaps.Contains (checkerUnit)) {
			checkerUnit.extraOn = (int)_type;
			colliderMaps.Add (checkerUnit);
			return true;
		}
		return false;
	}

	/// <summary>
	/// Releasing a cell resets its extraOn to 0.
	/// </summary>
	protected override void RemoveUnit(MapSaveUnit checkerUnit) {
		if (colliderMaps.Contains (checkerUnit)) {
			checkerUnit.extraOn = 0;
			colliderMaps.Remove (checkerUnit);
		}
	}

	/// <summary>
	/// Releases every claimed cell before emptying the list, so no cell keeps a stale extraOn.
	/// </summary>
	protected override void ClearUnits() {
		for (int i = 0; i < colliderMaps.Count; ++i) {
			colliderMaps [i].extraOn = 0;
		}
		colliderMaps.Clear ();
	}
}
