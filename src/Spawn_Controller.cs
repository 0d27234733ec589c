/*
 * Spawns a limited batch of balloon items of one type from random map edges. StartSpawning sets
 * the batch size and the first delay. LateUpdate adds up elapsed time and calls Spawn whenever the
 * delay is reached. Spawn takes an object from the pool, sets its path across the map and
 * registers it with the map.
 */
using UnityEngine;

public class Spawn_Controller : MonoBehaviour
{
	
	public SpawnItemType spawnType;
	bool isSpawning = false;
	float time = 0;
	float spawnTime = 0;
	int amount = 0;
	Direction edge = Direction.None;
	Direction moveDirection = Direction.None;
	MoveItem_Controller _move_obj;
	MapSaveUnit spawnUnit;
	GameObject tmp_obj;
	Vector3 target;
	private readonly string EXTRA_BALLOON_HIT_NAME = "Extra_Balloon";
	private readonly string EXTRA_BALLOON_WATER_NAME = "Item_Balloon_Water";
	private readonly string EXTRA_BALLOON_MUD_NAME = "Item_Balloon_Mud";
    private readonly string EXTRA_BALLOON_COIN_NAME = "Item_Balloon_Coin";

	// Update is called once per frame
	void LateUpdate ()
	{
		if (isSpawning) {
			time += Time.deltaTime;
			// At most one spawn happens per frame, and resetting time to 0 drops any overshoot.
			// The next delay is drawn before spawning: a non-infinity SpawnExtra batch of 2 spawns
			// after 5–7 s, again 5–7 s later, and then stops.
			if (time >= spawnTime) {
				// These later delays differ from the first ones: a coin balloon waits 5–7 s here
				// in both modes.
				if(GamePlayManager.Instance._gameMode == GameMode.InfinityMode)
				{
					if(spawnType == SpawnItemType.SpawnExtra)
						spawnTime = Random.Range (8f, 10f);
					else if(spawnType == SpawnItemType.SpawnCoinBalloon)
					    spawnTime = Random.Range (5f, 7f);   
					else
						spawnTime = Random.Range (10f,15f);
				}
				else
				{
					if(spawnType == SpawnItemType.SpawnExtra)
						spawnTime = Random.Range (5f, 7f);
					else if(spawnType == SpawnItemType.SpawnCoinBalloon)
					    spawnTime = Random.Range (5f, 7f);   
					else
						spawnTime = Random.Range (7f,9f);
				}
				Spawn ();
				amount--;
				if (amount <= 0)
					isSpawning = false;
				time = 0;
			}	
		}
		
	}
	/// <summary>
	/// Restarts the batch from scratch, resetting amount, delay and elapsed time.
	/// </summary>
	public void Restart()
	{
		StartSpawning();
	}
	public void StopSpawning(){
		isSpawning = false;
	}
	/// <summary>
	/// リスポーン開始
	/// </summary>
	public void StartSpawning ()
	{
		// SpawnExtra (the letter balloon) spawns two, coin one to three (the integer Range excludes 4), others three.
		if(spawnType == SpawnItemType.SpawnExtra)
			amount = 2;
		else if(spawnType == SpawnItemType.SpawnCoinBalloon)
		    amount = UnityEngine.Random.Range(1,4);
		else
			amount = 3;
		if(GamePlayManager.Instance._gameMode == GameMode.InfinityMode)
		{
			if(spawnType == SpawnItemType.SpawnExtra)
				spawnTime = Random.Range (8f, 10f);
			else if(spawnType == SpawnItemType.SpawnCoinBalloon)
			    spawnTime = Random.Range (9.5f, 10.5f);
			else
				spawnTime = Random.Range (10f,15f);
		}
		else
		{
			if(spawnType == SpawnItemType.SpawnExtra)
				spawnTime = Random.Range (5f, 7f);
			else if(spawnType == SpawnItemType.SpawnCoinBalloon)
			{
				// Outside InfinityMode, coin balloons first appear sooner on stages up to 5.
				if(GamePlayManager.Instance._gameStage <= 5)
			    	spawnTime = Random.Range (4.5f, 5.5f);  
				else
					spawnTime = Random.Range (9.5f, 10.5f);
			}
			else
				spawnTime = Random.Range (7f,9f);
		}
		time = 0;
		isSpawning = true;
	}
	/// <summary>
	/// 出現【アイテム出現】
	/// </summary>
	private void Spawn()
	{
		// The integer Range yields -2 to 2, cast to Direction; a None result is replaced by Down.
		edge = (Direction)(Random.Range (-2, 3));
		if (edge == Direction.None)
			edge = Direction.Down;
		spawnUnit = MapData_Controller.Instance.PickEdgeUnit (edge);
		// The item moves opposite to its edge; its target is one unit off the edge unit along x
		// (left/right) or z (up/down) and one unit up.
		if (edge == Direction.Left) {
			moveDirection = Direction.Right;
			target = spawnUnit.position +new Vector3(-1,1,0);
		} else if (edge == Direction.Right) {
			moveDirection = Direction.Left;
			target = spawnUnit.position +new Vector3(1,1,0);
		} else if (edge == Direction.Up) {
			moveDirection = Direction.Down;
			target = spawnUnit.position +new Vector3(0,1,1);
		} else {
			moveDirection = Direction.Up;
			target = spawnUnit.position + new Vector3(0,1,-1);
		}
		if (spawnType == SpawnItemType.SpawnExtra) {
			tmp_obj = GameResources.SpawnFromPool (EXTRA_BALLOON_HIT_NAME);
			_move_obj = tmp_obj.GetComponent<MoveItem_Controller> ();
			_move_obj.Initialize (spawnUnit, moveDirection, target);
			// Range(1, 6) excludes 6, so the type is one of the ItemType values 1 to 5, and the
			// sprite is refreshed to match it.
			_move_obj._type = (ItemType)Random.Range (1, 6);//1~5
			_move_obj.RefreshSprite();
        } else if(spawnType == SpawnItemType.SpawnCoinBalloon)
        {
			tmp_obj = GameResources.SpawnFromPool (EXTRA_BALLOON_COIN_NAME);
			_move_obj = tmp_obj.GetComponent<MoveItem_Controller> ();
			_move_obj.Initialize (spawnUnit, moveDirection, target);
        }
		else {
			// Range(7, 9) gives 7 or 8; Item_Balloon_Water picks the water prefab and any other
			// result picks the mud prefab.
			ItemType _type = (ItemType)Random.Range (7, 9);
			if (_type == ItemType.Item_Balloon_Water)
				tmp_obj = GameResources.SpawnFromPool (EXTRA_BALLOON_WATER_NAME);
			else
				tmp_obj = GameResources.SpawnFromPool (EXTRA_BALLOON_MUD_NAME);
			_move_obj = tmp_obj.GetComponent<MoveItem_Controller> ();
			_move_obj.Initialize (spawnUnit, moveDirection, target);
		}
        SoundManager.Instance.PlayEffect(List_EffectSound.BalloonSpawn);
        MapData_Controller.Instance.items.Add(_move_obj);
		
	}
	
}
