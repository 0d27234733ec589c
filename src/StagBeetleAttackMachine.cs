/*
 * Plays a line attack. StartAttack stores a count, a direction and a starting map cell, then runs
 * the DoAttackFront coroutine. The coroutine first walks neighbour cells in that direction,
 * collecting up to count cells with a hidden ground-piece effect for each. It then visits the
 * cells one per 0.2 s, breaking any box, killing a mob on a box cell, playing a sound and
 * revealing that cell's effect. Finally it returns the effects to the pool one every 0.1 s, then
 * returns this machine's own pooled object.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class StagBeetleAttackMachine : MonoBehaviour 
{
	public PoolObject_Controller _poolObjectController;
	[SerializeField]
	List<MapSaveUnit> tempMaps;
	MapSaveUnit tempMap;
	[SerializeField]
	MapSaveUnit _pushMap;
	Box_Controller tempBox;
	Mob_Controller tempMob;
	GameObject tempObj;

	Direction _direction;

	List<PoolObject_Controller> attackGroundPieceObjs;

	int _count;

	readonly string STRING_Effect_GroundPiece = "Effect_GroundPiece";
	readonly string STRING_DieAni_Box_12 = "DieAni_Box_12";
	readonly string STRING_DieAni_Box_7  = "DieAni_Box_7";

	readonly string STRING_DoAttackFront = "DoAttackFront";



	public void StartAttack(int count, Direction direction, MapSaveUnit pushMap)
	{
		_count = count;
		_direction = direction;
		_pushMap = pushMap;

		// The coroutine is started by its name string. Calling StartAttack again during a run
		// starts a second coroutine that shares these same fields.
		StartCoroutine( STRING_DoAttackFront);
	}

	IEnumerator DoAttackFront()
	{
		tempMaps = new List<MapSaveUnit>();

		attackGroundPieceObjs = new List<PoolObject_Controller>();

		tempMap = _pushMap;
		int startCount = _count;

		for(int i = 0; i < _count; i++)
		{
			tempMaps.Add(tempMap);

			tempObj = GameResources.SpawnFromPool(STRING_Effect_GroundPiece);
			tempObj.SetActive(false);
			// The effect sits half a unit back on x and z and 0.1 up from the cell position. Its
			// rotation follows the direction, and any direction other than Left, Right or Up faces
			// 180 degrees.
			tempObj.transform.position = tempMap.position + new Vector3(-0.5f, 0.1f, -0.5f);
			if(_direction == Direction.Left)
			{
				tempObj.transform.localRotation = Quaternion.Euler(new Vector3(0.0f, -90f, 0f));
			}
			else if(_direction == Direction.Right)
			{
				tempObj.transform.localRotation = Quaternion.Euler(new Vector3(0.0f, 90.0f, 0f));
			}
			else if(_direction == Direction.Up)
			{
				tempObj.transform.localRotation = Quaternion.Euler(new Vector3(0.0f, 0.0f, 0f));
			}
			else
			{
				tempObj.transform.localRotation = Quaternion.Euler(new Vector3(0.0f, 180f, 0f));
			}

			attackGroundPieceObjs.Add(tempObj.GetComponent<PoolObject_Controller>());

			// The walk stops early if the lookup returns the same cell or a cell with ground 1,
			// and that cell is not added. For example, with count 4, if the second neighbour has
			// ground 1, only 2 cells are collected.
			if(i < _count-1)
			{
				tempMap = CharacterUnlockRules.GetNeighborUnit(tempMap, _direction);

				if(tempMap == tempMaps[i] || tempMap.ground == 1)
					break;
			}
		}

		while(true)
		{

			if(_pushMap.mapBox > 0)
			{
				tempBox = MapData_Controller.Instance.FindBoxAt(_pushMap);
				if(tempBox != null)
				{
					tempBox.PlayJumpAnimation();
					tempBox = null;
				}
				// Random.Range over ints excludes 5, so the Box_12 animation has a one-in-five
				// chance and Box_7 gets the rest.
				if(Random.Range(0,5) == 0)
					tempObj = GameResources.SpawnFromPool(STRING_DieAni_Box_12);
				else
					tempObj = GameResources.SpawnFromPool(STRING_DieAni_Box_7);

				if(tempObj != null)
				{
					tempObj.transform.position = _pushMap.position + new Vector3(-1f, 2f, -0.5f);
					tempObj.GetComponent<DieAnimation_Controller>().SetTexture(MapData_Controller.Instance.material_GroundInside.mainTexture);
					tempObj = null;
				}

				// Mobs are looked up only on cells that also hold a box.
				if(_pushMap.mobOn > 0)
				{
					tempMob = MapData_Controller.Instance.FindMobAt(_pushMap);
					if(tempMob != null)
					{
						tempMob.OnKilled(0, 0);
					}
				}
			}

			SoundManager.Instance.PlayEffect(List_EffectSound.BoxBroken);

			// The index startCount-_count gives 0, 1, 2, ... as _count falls.
			attackGroundPieceObjs[startCount-_count].gameObject.SetActive(true);
			// The counter stays raised during the 0.2 s wait, so other code can see the cell under
			// attack. Because it is a counter, overlapping attacks add up.
			_pushMap.stagbeetleAttackOn++;
			_count--;
			yield return new WaitForSeconds(0.2f);
			_pushMap.stagbeetleAttackOn--;
			if(_count <= 0) break;
			// The loop ends when fewer cells were collected than count. With count 4 and 2 cells,
			// after two steps startCount minus _count is 2, which equals tempMaps.Count.
			if(tempMaps.Count <= startCount - _count) break;
			tempMap = tempMaps[startCount - _count];
			_pushMap = tempMap;
		}

		yield return new WaitForSeconds(1f);
		for(int i = 0; i < attackGroundPieceObjs.Count; i++)
		{
			attackGroundPieceObjs[i].ReturnToPool();
			yield return new WaitForSeconds(0.1f);
		}

		attackGroundPieceObjs.Clear();

		tempMaps.Clear();
		tempMap = null;
		tempObj = null;

		// This machine's own pooled object is released last, after every effect has been returned.
		_poolObjectController.ReturnToPool();
	}
}
