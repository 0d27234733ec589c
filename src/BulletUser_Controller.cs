/*
 * Moves a pooled projectile tile by tile across map units in one direction or, when isBullet is
 * false, keeps it in place over a tile and its neighbours. Launch or PlaceAt sets it up.
 * LateUpdate then takes it from moving, through a short finishing slide (destroyOn), to waiting
 * for its particle to end (isDestroy), and then returns it to the pool and removes it from
 * MapData_Controller's userBullets. Each covered unit has bulletMapUnitIndex added to its
 * bulletUserOn while covered, tracked in mapUnitOn. Mobs met are killed, and from the second kill
 * on a score item spawns.
 */
using System.Collections.Generic;
using UnityEngine;

public class BulletUser_Controller : MonoBehaviour
{
    MoveItem_Controller _MoveItem_Controller;
    private GameObject _itemObject;
    public ParticleSystem _particle;
    public bool rotate_Paticle;
    public Transform _transform_Object;
    public Transform _grounds;
    /// <summary>
    /// Amount added to and taken from each covered unit's bulletUserOn counter.
    /// </summary>
    public int bulletMapUnitIndex = 1;
    public bool rotate_object = true;

    //=============================================================

    float move_speed;
    /// <summary>
    /// Units this projectile currently adds to. The Contains checks keep each unit in it at most
    /// once. It is created in PlaceAt and Launch, and LateUpdate reads it every frame, so one of
    /// those must run first.
    /// </summary>
    List<MapSaveUnit> mapUnitOn;
    MapSaveUnit mapUnitStart;
    MapSaveUnit mapUnitTarget;
    Direction direction;
    /// <summary>
    /// End point of the finishing slide, one tile past mapUnitStart in the travel direction.
    /// setDestroy sets it only when start and target are the same unit.
    /// </summary>
    Vector3 mapUnitTarget_Last;
    Transform _transform;
    /// <summary>
    /// Progress from mapUnitStart to mapUnitTarget, from 0 to 1; move_speed is in tiles per second.
    /// </summary>
    float _t;

    /// <summary>
    /// LateUpdate tests these in order: moving, then the finishing slide, then waiting to return to
    /// the pool.
    /// </summary>
    bool isMove;
    bool destroyOn;
    bool isDestroy;

    /// <summary>
    /// Kills since the last Launch or PlaceAt; it drives the combo text and the score item.
    /// </summary>
    int comboCount;

    List<MapSaveUnit> _result;
    Bullet_Controller _Bullet_Controller;
    Mob_Controller _Mob_Controller;
    
    public bool isBullet = true;

    private readonly string nameItem_Score = "Item_Balloon_Score";

    //===============================================================

    public void ReleaseAllUnits()
    {
        for (int i = 0; i < mapUnitOn.Count; i++)
        {
            // Takes back this projectile's share and clamps at zero so the counter never goes
            // negative.
            mapUnitOn[i].bulletUserOn -= bulletMapUnitIndex;

            if (mapUnitOn[i].bulletUserOn < 0)
                mapUnitOn[i].bulletUserOn = 0;
        }

        mapUnitOn.Clear();
    }

    public void UnregisterUnit(MapSaveUnit _MapSaveUnit)
    {
        // Only removes a share this projectile added, so other users' counts stay intact.
        if (!mapUnitOn.Contains(_MapSaveUnit))
            return;

        _MapSaveUnit.bulletUserOn -= bulletMapUnitIndex;

        if (_MapSaveUnit.bulletUserOn < 0)
            _MapSaveUnit.bulletUserOn = 0;

        mapUnitOn.Remove(_MapSaveUnit);
    }

    public void RegisterUnit(MapSaveUnit _MapSaveUnit)
    {
        // The duplicate guard stops one unit from being counted twice while it is covered.
        if (mapUnitOn.Contains(_MapSaveUnit))
            return;

        _MapSaveUnit.bulletUserOn += bulletMapUnitIndex;

        mapUnitOn.Add(_MapSaveUnit);
    }

    public void RegisterNearbyUnits(MapSaveUnit _MapSaveUnit)
    {
        // Reads mapUnitStart, so callers must set it before calling, as PlaceAt does.
        _result = MapData_Controller.Instance.GetSurroundingUnits(mapUnitStart, 1);
              
        for (int i = 0; i < _result.Count; i++)
        {
          if (!mapUnitOn.Contains(_result[i]))
          {
                _result[i].bulletUserOn += bulletMapUnitIndex;
                mapUnitOn.Add(_result[i]);
          }
        }
    }

    public bool ContainsUnit(MapSaveUnit _MapSaveUnit)
    {
        return mapUnitOn.Contains(_MapSaveUnit);
    }

    /// <summary>
    /// Stationary setup. It sets neither isMove nor _transform. With isBullet false, LateUpdate's
    /// last branch then scans the covered units for mobs every frame.
    /// </summary>
    public void PlaceAt(MapSaveUnit _mapUnitTarget)
    {
        destroyOn = false;
        isDestroy = false;
        comboCount = 0;

        mapUnitStart = _mapUnitTarget;
        mapUnitTarget = mapUnitStart;
        mapUnitOn = new List<MapSaveUnit>();
        RegisterNearbyUnits(mapUnitStart);

        if (_grounds != null)
        {
            // Offsets the ground marker by half a tile in x and z and lifts it slightly.
            _grounds.position = mapUnitStart.position + new Vector3(-0.5f , 0.2f, -0.5f);
        }
    }

    public void Launch(float speed, Direction dir, MapSaveUnit _mapUnitTarget)
    {
        // Launch caches the transform, because LateUpdate and setDestroy use _transform.
        if (_transform == null)
        _transform = transform;

        destroyOn = false;
        isDestroy = false;
        comboCount = 0;
        move_speed = speed;
        direction = dir;
        mapUnitStart = _mapUnitTarget;
        mapUnitOn = new List<MapSaveUnit>();
        // Registers the start unit, then picks the next unit. FindNextUnit needs mapUnitStart and
        // direction already set.
        RegisterUnit(mapUnitStart);
        FindNextUnit();
        _transform.position = mapUnitStart.position;

        if (rotate_object)
        {
            // Right faces 0°, Left 180° and Down 90°. Any other direction, Up or None, faces 270°.
            if (direction == Direction.Right)
            {
                _transform_Object.localRotation = Quaternion.Euler(Vector3.zero);
            }
            else if (direction == Direction.Left)
            {
                _transform_Object.localRotation = Quaternion.Euler(new Vector3(0f, 180f, 0f));
            }
            else if (direction == Direction.Down)
            {
                _transform_Object.localRotation = Quaternion.Euler(new Vector3(0f, 90f, 0f));
            }
            else
            {
                _transform_Object.localRotation = Quaternion.Euler(new Vector3(0f, 270f, 0f));
            }
        }

        if (rotate_Paticle)
        {
            // startRotation is in radians. For example, Down at 90° gives about 1.571.
            _particle.startRotation = _transform_Object.localRotation.eulerAngles.y * Mathf.Deg2Rad;
        }

        // FindNextUnit returns the start unit itself when the way is blocked, so the projectile
        // ends at once and plays the finishing slide.
        if (mapUnitStart == mapUnitTarget)
        {
            _t = 0;
            setDestroy(false);
        }
        else
        {
            _t = 0;
            isMove = true;
        }

    }

    private void LateUpdate()
    {
        if (isBullet && isMove)
        {
            // For example, a move_speed of 4 at a deltaTime of 0.02 adds 0.08 a frame, so one tile
            // takes 12.5 frames.
            _t += Time.deltaTime * move_speed;

            if (_t >= 1)
            {
                _t = 0;
                // On arrival it snaps to the target, the target becomes the new start, and it
                // looks one tile further ahead.
                _transform.position = mapUnitTarget.position;
                mapUnitStart = mapUnitTarget;
                FindNextUnit();
                
                if (mapUnitStart == mapUnitTarget)
                {
                    setDestroy(false);
                    return;
                }
            }
            else
            {
                _transform.position = Vector3.Lerp(mapUnitStart.position, mapUnitTarget.position, _t);
            }

            // If any covered tile now has mapBox > 0, the projectile ends at once with isHit =
            // true, which skips the finishing slide.
            if (mapUnitOn.Find(x => x.mapBox > 0) != null)
            {
                setDestroy(true);
                return;
            }
            else if (_t >= 0.6f)
            {
                // The projectile leaves the start tile at 0.6 and enters the target at 0.45, so
                // between 0.45 and 0.6 both tiles are covered. The new start stays registered
                // after arrival.
                UnregisterUnit(mapUnitStart);
            }

            if (_t >= 0.45f)
            {
                RegisterUnit(mapUnitTarget);
            }

            // Only the mob on mapUnitStart is checked each frame, not the one on the target.
            _Mob_Controller = MapData_Controller.Instance.FindMobAt(mapUnitStart);
            
            if (_Mob_Controller != null)
            {
                comboCount++;
                // Passes zeros here, while the stationary branch passes 1 and the combo count.
                _Mob_Controller.OnKilled(0, 0);
                _Mob_Controller = null;

                // Combo feedback and a score item start with the second kill.
                if (comboCount >= 2)
                {
                    SoundManager.Instance.QueueVoiceEffect(List_EffectSound.Combo);
                    GamePlayManager.Instance.ShowComboText(comboCount, 1);

                    _itemObject = GameResources.SpawnFromPool(nameItem_Score);
                    _MoveItem_Controller = _itemObject.GetComponent<MoveItem_Controller>();
                    
                    MapData_Controller.Instance.items.Add(_MoveItem_Controller);
                    // The score item starts on the killing tile and travels in the projectile's
                    // direction.
                    _MoveItem_Controller.Initialize(mapUnitStart, direction, comboCount);

                    _itemObject = null;
                    _MoveItem_Controller = null;
                }
            }
        }
        else if (destroyOn)
        {
            if (isBullet)
             {
                // _t was reset to 0 before the slide. Stopping at 0.5 moves the projectile half
                // way toward mapUnitTarget_Last, half a tile.
                _t += Time.deltaTime * move_speed;

                if (_t < 0.5f)
                {
                    _transform.position = Vector3.Lerp(mapUnitStart.position, mapUnitTarget_Last, _t);
                }
                else
                {
                    if (_particle != null)
                    {
                        _particle.Stop();
                    }
                    isDestroy = true;
                    destroyOn = false;
                }
            }
            else
            {
                // A stationary user has no slide and goes straight to waiting on the particle.
                if (_particle != null)
                {
                    _particle.Stop();
                }
                isDestroy = true;
                destroyOn = false;
            }
          
            // Mobs on the start tile are still killed during the slide and on the frame it ends.
            _Mob_Controller = MapData_Controller.Instance.FindMobAt(mapUnitStart);
            
            if (_Mob_Controller != null)
            {
                comboCount++;
                _Mob_Controller.OnKilled(0, 0);
                _Mob_Controller = null;

                if (comboCount >= 2)
                {
                    SoundManager.Instance.QueueVoiceEffect(List_EffectSound.Combo);
                    GamePlayManager.Instance.ShowComboText(comboCount, 1);

                    _itemObject = GameResources.SpawnFromPool(nameItem_Score);
                    _MoveItem_Controller = _itemObject.GetComponent<MoveItem_Controller>();
                    
                    MapData_Controller.Instance.items.Add(_MoveItem_Controller);
                    _MoveItem_Controller.Initialize(mapUnitStart, direction, comboCount);

                    _itemObject = null;
                    _MoveItem_Controller = null;
                }
            }

        }
        else if (isDestroy)
        {
            if (_particle != null)
            {
                // IsAlive(true) also counts child systems, so the object is returned only after
                // every emitted particle has faded.
                if (!_particle.IsAlive(true))
                {
                    isDestroy = false;
                    GameResources.ReturnToPool(gameObject.name, gameObject);
                    MapData_Controller.Instance.userBullets.Remove(this);
                }
            }
            else
            {
                isDestroy = false;
                GameResources.ReturnToPool(gameObject.name, gameObject);
                MapData_Controller.Instance.userBullets.Remove(this);
            }
        }
        else if (!isBullet)
        {
            // Kills every mob on any covered unit and raises the combo for each. Its score items
            // get Direction.None.
            for (int i = 0; i < mapUnitOn.Count; i++)
            {
                if (mapUnitOn[i].mobOn > 0)
                {
                     _Mob_Controller = MapData_Controller.Instance.FindMobAt(mapUnitOn[i]);
                     
                    if (_Mob_Controller != null)
                    {
                        comboCount++;
                        _Mob_Controller.OnKilled(1, comboCount);
                        _Mob_Controller = null;

                        if (comboCount >= 2)
                        {
                            SoundManager.Instance.QueueVoiceEffect(List_EffectSound.Combo);
                            GamePlayManager.Instance.ShowComboText(comboCount, 1);

                            _itemObject = GameResources.SpawnFromPool(nameItem_Score);
                            _MoveItem_Controller = _itemObject.GetComponent<MoveItem_Controller>();
                            
                            MapData_Controller.Instance.items.Add(_MoveItem_Controller);
                            _MoveItem_Controller.Initialize(mapUnitOn[i], Direction.None, comboCount);

                            _itemObject = null;
                            _MoveItem_Controller = null;
                        }
                    }
                }
            }
        }


        // Runs in every state. It ends the first enemy bullet found on a covered unit, and the
        // break limits this to one per frame. After ReleaseAllUnits the list is empty, so nothing
        // is checked.
        for (int j = 0; j < mapUnitOn.Count; j++)
        {
            if (mapUnitOn[j].bulletOn > 0)
            {
                 _Bullet_Controller = MapData_Controller.Instance.FindBulletAt(mapUnitOn[j]);
                
                if (_Bullet_Controller != null)
                {
                    _Bullet_Controller.EndFlight(false);
                    _Bullet_Controller = null;
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Stops movement, gives back all covered units, and places the box-broken effect at an offset
    /// for each direction. Direction.None leaves the effect where the pool put it.
    /// </summary>
    public void setDestroy(bool isHit)
    {
        isMove = false;
        ReleaseAllUnits();
        _itemObject = GameResources.SpawnFromPool(StringKeys.EffectBoxBroken);

        if (_itemObject != null)
        {
            if (direction == Direction.Right)
            {
                _itemObject.transform.position = _transform.position + new Vector3(0, 0, -0.5f);
            }
            else if (direction == Direction.Left)
            {
                _itemObject.transform.position = _transform.position + new Vector3(-1f, 0, -0.5f);
            }
            else if (direction == Direction.Up)
            {
                _itemObject.transform.position = _transform.position + new Vector3(-0.5f, 0f, 0);
            }
            else if (direction == Direction.Down)
            {
                _itemObject.transform.position = _transform.position + new Vector3(-0.5f, 0, -1f);
            }

            _itemObject = null;
        }

        // A hit or a stationary user skips the slide and waits only for the particle.
        if (isHit || !isBullet)
        {
            if (_particle != null)
            {
                _particle.Stop();
            }
            isDestroy = true;
        }
        else
        {
            // From Launch and from the arrival step, start equals target whenever this is called
            // with false. Right adds +1 to x, Left −1 to x, Up +1 to z, Down −1 to z.
            if (mapUnitStart == mapUnitTarget)
            {
                if (direction == Direction.Left)
                {
                    mapUnitTarget_Last = mapUnitStart.position + new Vector3(-1f, 0, 0);
                }
                else if (direction == Direction.Right)
                {
                    mapUnitTarget_Last = mapUnitStart.position + new Vector3(1f, 0, 0);
                }
                else if (direction == Direction.Up)
                {
                    mapUnitTarget_Last = mapUnitStart.position + new Vector3(0, 0, 1f);
                }
                else if (direction == Direction.Down)
                {
                    mapUnitTarget_Last = mapUnitStart.position + new Vector3(0, 0, -1f);
                }
            }

            destroyOn = true;
        }
    }

    public void FindNextUnit()
    {
        // A neighbour holding a box, or with ground 1, blocks the way. The blocked state is shown
        // by setting the target to the start, which Launch and LateUpdate test.
        mapUnitTarget = CharacterUnlockRules.GetNeighborUnit(mapUnitStart, direction);

        if (mapUnitTarget.mapBox > 0 || mapUnitTarget.ground == 1)
        {
            mapUnitTarget = mapUnitStart;
            return;
        }
    }

    public void ReturnToPool()
    {
        // Ends at once: it releases the covered units and leaves userBullets without waiting for
        // the particle.
        ReleaseAllUnits();
        MapData_Controller.Instance.userBullets.Remove(this);
        GameResources.ReturnToPool(gameObject.name, gameObject);
    }

}
