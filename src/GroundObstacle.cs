/*
 * Marks map tiles as blocked for as long as an obstacle lives. Spawn stores the tiles, plays the
 * create animation and adds to each tile's obstacle count. After lifeTime seconds, or when Despawn
 * is called, the counts are taken back, the object leaves MapData_Controller's obstacles list and
 * it returns to the pool named objectName. Spawn itself does not add to that list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GroundObstacle : MonoBehaviour {
    public ItemType _type;
    /// <summary>
    /// 객체 이름
    /// </summary>
    public String objectName;
    /// <summary>
    /// 객체 지속시간
    /// </summary>
    public float lifeTime = 10.0f;
    /// <summary>
    /// 객체 현재 실행길이
    /// </summary>
    private float currentTime;
    /// <summary>
    /// transform
    /// </summary>
    private Transform _transform;
    /// <summary>
    /// Animation
    /// </summary>
    private Animator _animator;
    /// <summary>
    /// 현재 객체 실행여부
    /// </summary>
    private Boolean isPlaying;
    /// <summary>
    /// The tiles this obstacle occupies; Spawn must run before MarkUnits, which uses it.
    /// </summary>
    private List<MapSaveUnit> occupiedUnits;

    void Awake() {
        _transform = transform;
        _animator = GetComponent<Animator>();
        isPlaying = false;
    }

	public void Spawn(MapSaveUnit unit,List<MapSaveUnit> units)
    {
        occupiedUnits = units;
		// Covers Spawn being called before Awake has cached the transform.
		if (_transform == null) {
			_transform = transform;
		}
		if (_animator != null) {
			_animator.PlayInFixedTime ("Ground_Create");
		}
        MarkUnits(true);
		currentTime = 0.0f;
		isPlaying = true;
	}

    void Update() {
        if (isPlaying) {
            currentTime += Time.deltaTime;
            if (currentTime >= lifeTime) {
                Despawn();
            }
        }
    }

    public void Despawn(Boolean listErase=true) {
        // 동작 중지
        isPlaying = false;
        // 리스트에서 삭제
        if (listErase)
        {
            // Passing false leaves the list entry in place for the caller to handle.
            MapData_Controller.Instance.obstacles.Remove(this);
        }
        MarkUnits(false);

        // pool에 집어 넣음
        GameResources.ReturnToPool(objectName, gameObject);
    }

    private void MarkUnits(Boolean add)
    {
        for (int i = 0; i < occupiedUnits.Count; i++)
        {
            // Only tiles whose ground value is 0 are counted, on both add and remove.
            if (occupiedUnits[i].ground == 0)
            {
                // A water balloon weighs 1 and other types 5, so counts from overlapping obstacles
                // add up: 5 plus a balloon gives 6, and removing the balloon leaves 5.
                if (_type == ItemType.Item_Balloon_Water)
                {
                    if (add)
                    {
                        occupiedUnits[i].obstacle += 1;
                    }
                    else
                    {
                        occupiedUnits[i].obstacle -= 1;
                    }
                }
                else
                {
                    if (add)
                    {
                        occupiedUnits[i].obstacle += 5;
                    }
                    else
                    {
                        occupiedUnits[i].obstacle -= 5;
                    }
                }
                // Clamps at zero: removing 5 from 3 leaves 0, not −2.
                if (occupiedUnits[i].obstacle < 0)
                {
                    occupiedUnits[i].obstacle = 0;
                }
            }
        }
    }

}
