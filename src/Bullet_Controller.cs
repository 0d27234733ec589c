/*
 * Moves a pooled bullet from map unit to map unit in one direction, sliding between unit positions
 * each frame. Fire must run first: it sets speed and direction, creates the list of occupied units
 * and picks the first target. LateUpdate then advances the slide and chains to the next neighbour.
 * The flight ends when the next unit is blocked, or when an occupied unit has mapBox above zero.
 * EndFlight releases the occupied units, then either lets the bullet coast a little or stops the
 * light at once. Once the particles have died, the bullet returns to the pool.
 */
using UnityEngine;
using System.Collections.Generic;

public class Bullet_Controller : MonoBehaviour {
	public ParticleSystem particle_Light;
	float speed;
	List<MapSaveUnit> mapSaveUnits;
	MapSaveUnit start_mapSaveUnit;
	MapSaveUnit mapSaveUnit;
	Direction direction;
	Vector3 endPos;

	Transform _transform;
	float lerpValue;
	bool isOn;
	bool isEnd;
	bool isFinish;

	#region Save Bullet 
	/// <summary>
	/// Counts this bullet on a unit at most once, so each bulletOn increment is matched by a single
	/// later decrement.
	/// </summary>
	public void AddBulletOn(MapSaveUnit saveUnit)
	{
		if(!mapSaveUnits.Contains(saveUnit)){
			saveUnit.bulletOn += 1;
			mapSaveUnits.Add(saveUnit);
		}
	}

	public void RemoveBulletOn(MapSaveUnit saveUnit)
	{
		if(mapSaveUnits.Contains(saveUnit)){
			saveUnit.bulletOn -= 1;
			mapSaveUnits.Remove(saveUnit);
		}
	}

	/// <summary>
	/// Decrements every tracked unit, clamping at zero, then forgets them all.
	/// </summary>
	public void ClearBulletOn()
	{
		for (int i = 0; i < mapSaveUnits.Count; i++) {
			mapSaveUnits[i].bulletOn -= 1;
			if(mapSaveUnits[i].bulletOn < 0 ){
				mapSaveUnits[i].bulletOn = 0;
			}
		}

		mapSaveUnits.Clear();
	}

	public bool IsTrackingUnit(MapSaveUnit saveUnit)
	{
		return mapSaveUnits.Contains(saveUnit);
	}
	#endregion

	/// <summary>
	/// 설정 값
	/// </summary>
	/// <param name="speed">Speed.</param>
	/// <param name="direction">Direction.</param>
	/// <param name="saveUnit">Save unit.</param>
	public void Fire( float speed, Direction direction, MapSaveUnit saveUnit)
	{
		if (_transform == null) {
			_transform = this.transform;
		}

		this.speed = speed;
		this.direction = direction;
		this.start_mapSaveUnit = saveUnit;

		mapSaveUnits = new List<MapSaveUnit> ();
		AddBulletOn (this.start_mapSaveUnit);
		particle_Light.Play ();

		ResolveTarget ();

		// If the first neighbour is blocked, ResolveTarget returns the start unit, so the bullet
		// never travels and ends at once.
		if (start_mapSaveUnit == mapSaveUnit) {
			lerpValue = 0.0f;
			EndFlight (false);
		} else {
			lerpValue = 0.0f;
			isOn = true;
		}

	}

	void LateUpdate()
	{
		if (isOn) {
			
			lerpValue += Time.deltaTime * speed;

			// Reaching 1 snaps the bullet onto the target and chains to the next cell; for
			// example, speed 4 crosses one cell in 0.25 s.
			if (lerpValue >= 1.0f) {
			
				lerpValue = 0.0f;
				_transform.position = mapSaveUnit.position;

				start_mapSaveUnit = mapSaveUnit;
				ResolveTarget ();
				if (start_mapSaveUnit == mapSaveUnit) {
					EndFlight (false);
					return;
				}

			} else {
				_transform.position = Vector3.Lerp (start_mapSaveUnit.position, mapSaveUnit.position, lerpValue);
			}

			// Checked before updating occupancy; between lerp 0.45 and 0.6, both the cell being
			// left and the cell being entered are tracked.
			if(mapSaveUnits.Find (x=>x.mapBox > 0) != null){
				EndFlight (true);
				return;
			}

			// 앞 블록 클리어
			if(lerpValue >= 0.6f)
				RemoveBulletOn (start_mapSaveUnit);

			//뒤에 블록 추가
			if(lerpValue >= 0.45f)
				AddBulletOn (mapSaveUnit);
		}

		// The coast runs lerp from 0 to 0.5, which carries the bullet half way to endPos.
		if (isEnd) {
			lerpValue += Time.deltaTime * speed;
			if (lerpValue < 0.5f) {
				_transform.position = Vector3.Lerp (start_mapSaveUnit.position, endPos, lerpValue);
			} else {
				particle_Light.Stop ();
				isFinish = true;
				isEnd = false;
			}
		}

		// Returns the bullet to the pool only after the light has no live particles.
		if (isFinish) {
			if (particle_Light != null) {
				if (particle_Light.IsAlive () == false) {
					isFinish = false;
					GameResources.ReturnToPool (StringKeys.Bullet, this.gameObject);
				}
			} else {
				isFinish = false;
				GameResources.ReturnToPool (StringKeys.Bullet, this.gameObject);
			}
		}

	}

	public void EndFlight(bool isHit)
	{
		isOn = false;
		ClearBulletOn ();
		MapData_Controller.Instance.bullets.Remove (this);
		if (isHit) {
			particle_Light.Stop ();
			isFinish = true;

		}
		else{
			// endPos is one unit beyond the blocked spot; Up and Down move along z.
			if (start_mapSaveUnit == mapSaveUnit) {
				if (direction == Direction.Left) {
					endPos = start_mapSaveUnit.position + new Vector3 (-1, 0, 0);
				} else if (direction == Direction.Right) {
					endPos = start_mapSaveUnit.position + new Vector3 (1, 0, 0);
				} else if (direction == Direction.Up) {
					endPos = start_mapSaveUnit.position + new Vector3 (0, 0, 1);
				} else if (direction == Direction.Down) {
					endPos = start_mapSaveUnit.position + new Vector3 (0, 0, -1);
				}
			}

			isEnd = true;
				
		}
	}

	public void ResolveTarget()
	{
		// A blocked neighbour collapses the target onto the current unit, and callers treat that
		// as meaning the bullet cannot move.
		mapSaveUnit = CharacterUnlockRules.GetNeighborUnit (start_mapSaveUnit, direction);
		if (mapSaveUnit.mapBox > 0 || mapSaveUnit.ground == 1) {
			mapSaveUnit = start_mapSaveUnit;
		}
	}

	/// <summary>
	/// Tears the bullet down without a coast; passing false leaves the map's bullets list
	/// untouched.
	/// </summary>
	public void Recycle( bool removeFromList = true)
	{
		ClearBulletOn ();
		GameResources.ReturnToPool(StringKeys.Bullet, this.gameObject);
		gameObject.SetActive (false);
		if (removeFromList) {
			MapData_Controller.Instance.bullets.Remove (this);
		}
	}

}
