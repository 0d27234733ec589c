/*
 * Drives one player character on a tile grid as a state machine over CharacterState. Each
 * LateUpdate checks the game state, turns pad and keyboard input into one direction, checks the
 * occupied tiles for mobs, bullets and beetle attacks, then calls Move to advance the current
 * state by a frame; SetState runs the one-time entry work of a state and may chain into another. A
 * step between tiles is tracked by t_move going from 0 to 1, and touched tiles live in
 * colliderMapUnits with userOn set. Respawn sets up the map controller, lists and starting tile
 * that this loop relies on.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Obfuscator.Attribute;

public class Character_Controller : MonoBehaviour
{
    /// <summary>
    /// Base step rate before scaling. Speed returns it, or 8 during party time, bonus time or the
    /// speed skill, then multiplies by both scale factors; with both scales at 1, t_move climbs
    /// from 0 to 1 in 0.25 seconds, so one tile takes a quarter second.
    /// </summary>
    public const float speed_basic = 4.0f;

    private const float minColor_Invincible = 0.0f;
    private const float maxColor_Invincible = 0.2f;

    private const float speed_Invincible = 0.2f;
    /// <summary>
    /// Used as the fixed cross-fade time, in seconds, when ResetAnimation blends back to the Idle
    /// state.
    /// </summary>
    private const float term_Invincible = 0.1f;

    /// <summary>
    /// Chooses which branch runs in ActionSkill, DoingSkill, ShowSkillAttack, OffSkillPower and the
    /// SkillStop entry, and which skill states shield the character in OnBoxPushed.
    /// </summary>
    public UserSkillType _skillType;
    public CharacterSkill_Controller _skillController;

    public string characterName;
    /// <summary>
    /// Key for lives, icons and play time in GamePlayManager, compared with a box's pushUserIndex
    /// in OnBoxPushed and used in the pool key on game over; only user 1 reads the pad and keyboard
    /// in InputMove_Control.
    /// </summary>
    public int _userNumber;
    /// <summary>
    /// Fed to the animator as the Number float, used to find the matching dead-body object, to
    /// build the bullet pool name and cast to GroundObejctType for the Create skill; character 1
    /// also spawns and later returns a Hole object.
    /// </summary>
    public int _characterNumber;
    public Animator _animator;
    public Transform _transform_Character;
    public Transform _transform_Shadow;
    /// <summary>
    /// SetActiveShadow turns on at most one of these; every element must be assigned, since each is
    /// touched on every call.
    /// </summary>
    public GameObject[] object_Shadows;
    public Transform _transform_Shot;

    /// <summary>
    /// Holds a user bullet that ShowSkillAttack placed on a tile instead of launching, so
    /// OffSkillPower or the end-of-stage path can return it to the pool; launched bullets are
    /// dropped from this field at once.
    /// </summary>
    private BulletUser_Controller _tempBullet;

    private readonly string STRING_Pad = "Pad";

    private readonly string STRING_Effect_Revival = "Effect_Revival";
    private readonly string STRING_Effect_Stun = "Effect_Stun";
    private readonly string STRING_Effect_User_Die_Circle = "Effect_User_Die_Circle";
    private readonly string STRING_Bee_Dead = "Bee_Dead";

    /// <summary>
    /// Pool key for the whole character on game over; with the two-digit format, user 1 becomes
    /// User_01.
    /// </summary>
    private readonly string STRING_User = "User_{0:00}";

    /// <summary>
    /// An index outside the array turns every shadow off; a null array makes the call do nothing.
    /// </summary>
    public void SetActiveShadow(int _shadowIndex)
    {
        if (object_Shadows != null)
        {
            for (int i = 0; i < object_Shadows.Length; i++)
            {
                if (i == _shadowIndex)
                {
                    object_Shadows[i].SetActive(true);
                }
                else
                {
                    object_Shadows[i].SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// Offset from the carrying box, picked from the box's move direction in OnBoxPushed and
    /// re-added every frame while the state is pushed, so the character rides along with the box.
    /// </summary>
    private Vector3 pushed_Position = Vector3.zero;

    private Transform _transform;
    /// <summary>
    /// Caches the transform on first use; Awake fills the cache too, so the null branch only
    /// matters for a read before Awake.
    /// </summary>
    private Transform GetTransform
    {
        get
        {
            if (_transform == null)
            {
                _transform = gameObject.transform;
            }

            return _transform;
        }
    }

    private float _speed;
    private float Speed
    {
        get
        {
            // Recomputed on every read, so the speed changes on the very next frame after any of
            // the three flags flips.
            if (isPartyTime || isBonusTime || isSpeedSkill)
            {
                _speed = 8.0f;
            }
            else
            {
                _speed = speed_basic;
            }

            // Example: during party time with a user scale of 1 and a game scale of 1.5 this
            // returns 8 × 1 × 1.5 = 12, so a step finishes in about 0.083 seconds.
            return _speed * CharacterUnlockRules.userSpeedScale * CharacterUnlockRules.gameSpeedScale;
		}
    }

    [SerializeField]
    private CharacterState _state;
    /// <summary>
    /// Read-only outside the class; all changes go through SetState or, in the few places that must
    /// skip entry work, through direct assignment to _state.
    /// </summary>
    public CharacterState State
    {
        get
        {
            return _state;
        }
    }

    private Color basicColor;

    /// <summary>
    /// Start point of the Lerp for the current step; refreshed at each arrival and whenever a step
    /// is reversed, so the reversed step starts from where the character stands.
    /// </summary>
    private Vector3 currentPosition;
    /// <summary>
    /// Start point of the Lerp in autoMove when autoMoveState is 2, captured at the moment the step
    /// was cancelled.
    /// </summary>
    private Vector3 autoPosition;

    /// <summary>
    /// Direction resolved from held keys and touch by InputMove_Control and Input_Control; None
    /// means no input.
    /// </summary>
    private Direction inputDirection;
    /// <summary>
    /// Facing direction; changed only through Set_LookDirection, which also rotates model and
    /// shadow, and used for pushes, skill aim and walking targets.
    /// </summary>
    private Direction lookDirection;
    /// <summary>
    /// Direction of the step in progress. The move code treats two directions as opposite when
    /// their integer values add up to zero, and on ice this direction, not the facing, decides
    /// where the slide goes.
    /// </summary>
    private Direction moveDirection;

	/// <summary>
	/// Horizontal and vertical keys currently held, in press order; the last entry wins, so the
	/// most recently pressed key of an axis takes over until it is released.
	/// </summary>
	private List<Direction> _directions_Horizontal = new List<Direction>();
	private List<Direction> _directions_Vertical = new List<Direction>();

    /// <summary>
    /// Per-axis result of the latest input read, with the pad's touch direction taking priority
    /// over the key lists.
    /// </summary>
    private Direction _direction_Horizontal;
    private Direction _direction_Vertical;

    /// <summary>
    /// Seconds spent alive since Respawn or Revive, frozen once isDead is set, and reported through
    /// AddPlayTime when the user runs out of lives.
    /// </summary>
    private float _liveTime;

    /// <summary>
    /// Progress of a step from 0 to 1, also reused as a plain seconds timer in the Revival, push,
    /// stun and Damage states; entering each of those states resets it.
    /// </summary>
    private float t_move;
    /// <summary>
    /// Seconds spent in the move state with no input; reaching 0.05 cancels the step.
    /// </summary>
    private float t_stop;
    /// <summary>
    /// How long the push state lasts: 0.15 seconds after a real push, 0 when no push was requested,
    /// so the next frame returns to idle.
    /// </summary>
    private float t_WaitTime;
    private float t_SkillTime;

    /// <summary>
    /// Tile the character stands on or is leaving; while standing still it equals nextMapUnit.
    /// </summary>
    public MapSaveUnit currentMapUnit;
    /// <summary>
    /// Target tile of the current step; Set_NextMapUnit sets it back to currentMapUnit when the way
    /// is blocked, which is how callers detect a blocked step.
    /// </summary>
    private MapSaveUnit nextMapUnit;

    /// <summary>
    /// Tiles the character currently occupies, each with userOn set to 1 while listed; a step holds
    /// both tiles from t_move 0.3 to 0.7, and Damage_MapUnit checks every listed tile.
    /// </summary>
    public List<MapSaveUnit> colliderMapUnits;

    /// <summary>
    /// Mobs following this character; AddFollowMob keeps at most one in followSmartMob and puts the
    /// rest in followMobs.
    /// </summary>
    public List<Mob_Controller> followMobs;
    public List<Mob_Controller> followSmartMob;

    public SkinnedMeshRenderer _meshRenderer;

    public CharacterEffect_Controller object_EffectController;
    private MapData_Controller mapData_Controller;

    /// <summary>
    /// Box that is carrying the character; while it is set, OnBoxPushed ignores further pushes and
    /// Move follows its transform.
    /// </summary>
    private Box_Controller pushed_Box;

    private PoolObject_Controller effect_Stun;
    private ParticleEffect_Controller effect_Die;

    /// <summary>
    /// Scratch references reused across methods; most are cleared right after use.
    /// </summary>
    private Box_Controller tempBox;
    private MapSaveUnit tempMap;
    private Mob_Controller tempMob;
    private Bullet_Controller tempBullet;
    private GameObject tempObject;

    [SerializeField]
    private bool isSpeedSkill = false;

    /// <summary>
    /// input_Push records a push request from the pad or keyboard; input_PushBox records whether
    /// the tile to push holds a pushable box, and the push entry only pushes while input_Push is
    /// still set.
    /// </summary>
    private bool input_Push;
    private bool input_PushBox;

    public bool isPartyTime = false;

    public bool isBonusTime = false;

    public bool isInvincible = false;

    /// <summary>
    /// Kills made during party time, passed to OnKilled and used for combo text; reset by Respawn,
    /// RePlay and SetPartyTime.
    /// </summary>
    private int comboKill_PartyTime = 0;

    /// <summary>
    /// STRING_Push names the push animation state; the other three are method names passed to
    /// Invoke, IsInvoking, CancelInvoke and the string forms of StartCoroutine and StopCoroutine,
    /// so renaming those methods breaks the calls without a compile error.
    /// </summary>
    private readonly string STRING_Push = "Push";
    private readonly string STRING_SetOffInvincible = "SetOffInvincible";
    private readonly string STRING_DoingIncincibleEffect = "DoingIncincibleEffect";
    private readonly string STRING_DoPowerModeOff = "DoPowerModeOff";

    /// <summary>
    /// How a cancelled step ends: 1 snaps back to currentMapUnit, 2 finishes the step into
    /// nextMapUnit. Set in the moveCancel entry and read by the autoMove state and PushBox.
    /// </summary>
    private int autoMoveState;

    public bool _isGhost;
    /// <summary>
    /// Latched by TakeDamage so a hit is handled once; only Respawn and RePlay clear it.
    /// </summary>
    private bool isDamaged;
    /// <summary>
    /// Passed to PushBoxAt with every push; SetPowerMode turns it on for 30 seconds and TakeDamage
    /// turns it off.
    /// </summary>
    private bool powerMode;
    /// <summary>
    /// Set on damage and for ghosts; while true, _liveTime stops counting.
    /// </summary>
    private bool isDead;

    /// <summary>
    /// Set while an occupied tile has ground value 2 on Forest_001 or Desert_001 maps, and cleared
    /// by the same checks that clear isOnIceGround.
    /// </summary>
    private bool isObstacleMove;

    public Texture _texture_Normal;
    public Texture _texture_Ghost;

    private GamePadManager padManager;

    /// <summary>
    /// Set each frame in tutorial mode: step 3 blocks the pad push and skill buttons, step 4 blocks
    /// vertical movement.
    /// </summary>
    private bool _lockMove;
    private bool _lockPush;

    void Awake()
    {
        _transform = gameObject.transform;
    }

    private PoolObject_Controller object_Hole;

    /// <summary>
    /// True while the character stands on or slides over ground value 2 on a Snow_001 map; while
    /// set, movement follows moveDirection and letting go of input does not stop it.
    /// </summary>
    private bool isOnIceGround;

    /// <summary>
    /// The Number float tells the animator which character's clips to play; the animator is
    /// searched in children when not assigned.
    /// </summary>
    void OnEnable()
    {
        if (_animator == null)
        {
            _animator = GetComponentInChildren<Animator>();
        }

        if (_animator != null)
        {
            _animator.SetFloat("Number", _characterNumber);
        }
    }

    /// <summary>
    /// Returns the stun and death effects so a disabled character does not keep pooled objects
    /// checked out.
    /// </summary>
    void OnDisable()
    {
        if (effect_Stun != null)
        {
            effect_Stun.ReturnToPool();
            effect_Stun = null;
        }

        if (effect_Die != null)
        {
            effect_Die.ReleaseToPool();
            effect_Die = null;
        }
    }

    /// <summary>
    /// Same release as OnDisable, then hands the character object back to GameResources.
    /// </summary>
    public void ReturnEffectsToPool()
    {
        if (effect_Stun != null)
        {
            effect_Stun.ReturnToPool();
            effect_Stun = null;
        }

        if (effect_Die != null)
        {
            effect_Die.ReleaseToPool();
            effect_Die = null;
        }

        GameResources.AttachUserCharacter(gameObject);
    }

    /// <summary>
    /// Full reset before play: links the pad, initialises the skill controller, clears every flag
    /// and makes the character a ghost when the user has no lives left. Then it builds new follower
    /// and collider lists, places the character on _mapUnit facing down, stops all effects and
    /// enters idle.
    /// </summary>
    public void Respawn(MapData_Controller _mapData, MapSaveUnit _mapUnit)
    {
        if (padManager == null)
        {
            padManager = GameObject.Find(STRING_Pad).GetComponent<GamePadManager>();
        }

        SetActiveShadow(0);
        _skillController.Initialize(this);

        if (padManager != null)
        {
            padManager.SetCharacter(this);
        }

        isSpeedSkill = false;
        isDamaged = false;
        input_Push = false;
        input_PushBox = false;
        isPartyTime = false;
        isBonusTime = false;
        isInvincible = false;
        isObstacleMove = false;
        isOnIceGround = false;

        powerMode = false;
        pushed_Box = null;
        _liveTime = 0.0f;
        _tempBullet = null;

        //각 위치에 상태를 적용
        if (GamePlayManager.Instance.GetLife(_userNumber) == 0)
        {
            _isGhost = true;
            isDead = true;

            // sharedMaterials are the material assets themselves, so the texture swap shows on
            // every renderer that uses them.
            for (int i = 0; i < _meshRenderer.sharedMaterials.Length; i++)
            {
                _meshRenderer.sharedMaterials[i].mainTexture = _texture_Ghost;
            }
        }
        else
        {
            _isGhost = false;
            isDead = false;

            for (int i = 0; i < _meshRenderer.sharedMaterials.Length; i++)
            {
                _meshRenderer.sharedMaterials[i].mainTexture = _texture_Normal;
            }
        }

        _lockMove = false;
        _lockPush = false;

        comboKill_PartyTime = 0;
        mapData_Controller = _mapData;

        currentMapUnit = _mapUnit;

        // Making nextMapUnit equal to currentMapUnit marks the character as standing still.
        nextMapUnit = currentMapUnit;
        followMobs = new List<Mob_Controller>();
        followSmartMob = new List<Mob_Controller>();
        colliderMapUnits = new List<MapSaveUnit>();
        AddColliderUnit(currentMapUnit);

        // AddColliderUnit sets this flag when the spawn tile is ice on a snow map; clearing it
        // afterwards keeps the character from starting a slide on spawn.
        if (isOnIceGround)
        {
            isOnIceGround = false;
        }

        GetTransform.localPosition = currentMapUnit.position;

        // Down is set only to turn the model; ClearDirections then resets inputDirection so the
        // first idle frame does not start a step.
        inputDirection = Direction.Down;
        Set_LookDirection();
        ClearDirections();

        object_EffectController.StopShieldEffect();
        object_EffectController.StopPowerEffect();
        object_EffectController.StopSkillEffect();

        // The idle entry marks the pad ready and resets the animator state to 0.
        SetState(CharacterState.idle);

        GamePlayManager.Instance.ShowIcon(this);
    }

    /// <summary>
    /// Makes the character invincible for 3 seconds through the same named Invoke that
    /// SetInvincibleFor uses, but without the shield effect.
    /// </summary>
    public void StartInvincibleTimer()
    {
        isInvincible = true;
        Invoke(STRING_SetOffInvincible, 3.0f);
    }

    public void AddFollowMob(Mob_Controller _mob)
    {
        // The first follower becomes the smart mob; any later ones join followMobs.
        if (followSmartMob.Count == 0)
        {
            followSmartMob.Add(_mob);
            _mob.isSmartMob = true;
        }
        else
        {
            followMobs.Add(_mob);
        }
    }

    /// <summary>
    /// Removing the smart mob promotes a randomly chosen follower in its place, so the smart slot
    /// stays filled while any follower remains; the int overload of Random.Range excludes its upper
    /// bound, so every index it returns is valid.
    /// </summary>
    public void RemoveFollowMob(Mob_Controller _mob)
    {
        if (followSmartMob.Contains(_mob))
        {
            followSmartMob.Remove(_mob);
            _mob.isSmartMob = false;

            if(followMobs.Count > 0)
            {
                tempMob = followMobs[UnityEngine.Random.Range(0, followMobs.Count)];
                followMobs.Remove(tempMob);
                followSmartMob.Add(tempMob);
                tempMob.isSmartMob = true;

                tempMob = null;
            }
        }
        else if (followMobs.Contains(_mob))
        {
            followMobs.Remove(_mob);
        }
    }

    #region Setting

    /// <summary>
    /// Ends a revival; Move calls it one second after the Revival state began. It clears state,
    /// restores tile occupancy and gives 3 seconds of invincibility. Only here, with the character
    /// back on the map, is the lost life removed, followed by a camera shake and a 1.5 second stun
    /// on every mob.
    /// </summary>
    private void RePlay()
    {
        padManager.ClearTouchDirection();

        isSpeedSkill = false;
        isDead = false;
        isDamaged = false;
        input_Push = false;
        input_PushBox = false;
        isPartyTime = false;
        isObstacleMove = false;
        isOnIceGround = false;
        pushed_Box = null;
        comboKill_PartyTime = 0;

        // Copies the global party flag; SetPartyTime also resets the combo and sets invincibility.
        SetPartyTime(GamePlayManager.Instance.isPartyTime);

        GetTransform.localPosition = currentMapUnit.position;

        AddColliderUnit(currentMapUnit);
        nextMapUnit = currentMapUnit;

        inputDirection = Direction.Down;
        Set_LookDirection();
        ClearDirections();
        SetState(CharacterState.idle);
        // SetInvincibleFor cancels any pending SetOffInvincible, so this 3 second timer replaces
        // the one SetPartyTime just scheduled.
        SetInvincibleFor(3.0f);
        GamePlayManager.Instance.ShowIcon(this);

        NotifyUserDeath();
        GamePlayManager.Instance.ShakeCamera();
        GamePlayManager.Instance.StunAllMobs(1.5f);
    }

    public void NotifyUserDeath()
    {
        GamePlayManager.Instance.RemoveLife(_userNumber);
    }

    /// <summary>
    /// Turns a ghost back into a normal character with 3 seconds of invincibility and the revival
    /// effect. A life is added in every case, even when the character was not a ghost.
    /// </summary>
    public void Revive()
    {
        if (_isGhost)
        {
            _liveTime = 0.0f;

            _isGhost = false;
            isDead = false;

            for (int i = 0; i < _meshRenderer.sharedMaterials.Length; i++)
            {
                _meshRenderer.sharedMaterials[i].mainTexture = _texture_Normal;
            }

            SetInvincibleFor(3);

            // 플레이어 부활이펙트
            tempObject = GameResources.SpawnFromPool(STRING_Effect_Revival);
            tempObject.transform.localScale = Vector3.one;
            // The effect appears 5 units above the tile, shifted half a unit left and back.
            tempObject.transform.position = currentMapUnit.position + new Vector3(-0.5f, 5.0f, -0.5f);
            tempObject = null;

            SoundManager.Instance.PlayEffect(List_EffectSound.UserRevival);
        }

        GamePlayManager.Instance.AddLife(_userNumber);
    }

    /// <summary>
    /// Runs after every Update each frame. Nothing happens before the game starts or while paused;
    /// end-of-stage states switch the character to its ceremony pose once, and otherwise a living
    /// character reads input, takes tile damage and moves.
    /// </summary>
    void LateUpdate()
    {
        if (!GamePlayManager.Instance.gameStart)
        {
            return;
        }

        if (GamePlayManager.Instance.State == GameState.Game_Pause)
        {
            return;
        }

        // In tutorial mode only steps 3 and 4 let the character act; every other step returns
        // before any input or movement.
        if (GamePlayManager.Instance._gameMode == GameMode.TutorialMode)
        {
            if (TutorialManager.Instance._index == 3)
            {
                _lockMove = false;
                _lockPush = true;
            }
            else if (TutorialManager.Instance._index == 4)
            {
                _lockMove = true;
                _lockPush = false;
            }
            else
            {
                return;
            }
        }

        // Review still runs the movement code below, but with all held directions dropped.
        if (GamePlayManager.Instance.State == GameState.Game_Review)
        {
            ClearDirections();
        }

        // These four states end play. The animator check against 9 makes the block run only once,
        // because the block itself sets 9; a character being damaged or already dead is left
        // alone.
        if (GamePlayManager.Instance.State == GameState.Game_Clear
            || GamePlayManager.Instance.State == GameState.Game_Result
            || GamePlayManager.Instance.State == GameState.Transition
            || GamePlayManager.Instance.State == GameState.Game_Congraturation)
        {
            if (_state != CharacterState.Damage 
                && _state != CharacterState.Dead
                && _animator.GetInteger(StringKeys.State) != 9)
            {
                // A skill still running is stopped and its hole and placed bullet returned, so
                // nothing lingers into the result screen.
                if (_state == CharacterState.SkillAction
                    || _state == CharacterState.DoingSkill
                    || _state == CharacterState.SkillStop)
                {
                    _skillController.EndSkill();

                    if(object_Hole != null)
                    {
                        object_Hole.ReturnToPool(); object_Hole = null;
                    }

                    if (_tempBullet != null && !_tempBullet.isBullet)
                    {
                        _tempBullet.ReturnToPool();
                        _tempBullet = null;
                    }

                    padManager.ResetSkillButton();
                    ResetAnimation();
                }

                // The speed skill runs during idle and move states, so it needs its own cleanup
                // here.
                if (isSpeedSkill)
                {
                    padManager.ResetSkillButton();
                    isSpeedSkill = false;
                    object_EffectController.StopSkillEffect();
                }

                ClearDirections();

                _state = CharacterState.ceremony;
                inputDirection = Direction.Down;
                // Facing down for the ceremony; SetInputDirection also turns the model.
                SetInputDirection(inputDirection);
                _animator.SetInteger(StringKeys.State, 9);

                if (effect_Stun != null)
                {
                    effect_Stun.ReturnToPool(); effect_Stun = null;
                }

                if (!_isGhost)
                {
                    for (int i = 0; i < _meshRenderer.sharedMaterials.Length; i++)
                    {
                        _meshRenderer.sharedMaterials[i].mainTexture = _texture_Normal;
                    }
                }

                // Also stops the DoPowerModeOff timer, so powerMode keeps its current value.
                StopAllCoroutines();
                GamePlayManager.Instance.SyncPlayTime(_userNumber);
            }
        }
        else if(_state != CharacterState.Dead)
        {
            // While carried, damaged or reviving, no input is read and no tile damage is checked;
            // held directions are cleared so they do not resume when the state ends.
            if (_state != CharacterState.pushed && _state != CharacterState.Damage
                && _state != CharacterState.Revival)
            {
                InputMove_Control();
                Damage_MapUnit();
            }
            else
            {
                ClearDirections();
            }

            Move();

            if (!isDead)
            {
                // Only time spent alive counts.
                _liveTime += Time.deltaTime;
            }
        }
        else 
        {
            // A dead character keeps no direction, so nothing carries into a later respawn.
            _direction_Horizontal = Direction.None;
            _direction_Vertical = Direction.None;
            inputDirection = Direction.None;
        }
    }

    /// <summary>
    /// Moves the matching dead-body object to this character's place and plays it, then hides the
    /// live model 5 units under its tile instead of disabling it.
    /// </summary>
    public void PlaceDeadCharacter()
    {
        CharacterDead_Controller _dead = GameResources.FindDeadCharacter(_characterNumber);

        if (_dead != null)
        {
            _dead.transform.parent = _transform.parent;
            _dead.transform.position = _transform.position;
            _dead.transform.localScale = _transform.localScale;
            _dead.PlayDeadAnimation();
        }
        else
        {
            Debug.Log("null");
        }

        _transform.localPosition = currentMapUnit.position + new Vector3(0.0f, -5.0f, 0.0f);
    }

    [DoNotRename]
    public void ResetAnimation()
    {
        // Blends back to Idle over term_Invincible seconds and returns to the idle state, whose
        // entry also resets the animator integer.
        _animator.CrossFadeInFixedTime("Idle", term_Invincible);
        SetState(CharacterState.idle);
    }

    [DoNotRename]
    public void ShowDeadAnimation()
    {
        CharacterDead_Controller _dead = GameResources.FindDeadCharacter(_characterNumber);

        if (_dead != null)
        {
            _dead.transform.parent = _transform.parent;
            _dead.transform.position = _transform.position;
            _dead.transform.localScale = _transform.localScale;
            _dead.PlayDeadAnimation();
        }

        _transform.localPosition = currentMapUnit.position + new Vector3(0.0f, -5.0f, 0.0f);
    }

    /// <summary>
    /// Stores the new state first, then runs its entry work. Some entries call SetState again, as
    /// moveCancel does to reach autoMove; Damage and Dead return early, and Damage may overwrite
    /// _state directly.
    /// </summary>
    private void SetState(CharacterState _moveState)
    {
        _state = _moveState;

        if (_state == CharacterState.Revival)
        {
            if (_animator.GetInteger(StringKeys.State) != 0)
            {
                _animator.SetInteger(StringKeys.State, 0);
            }

            SoundManager.Instance.PlayEffect(List_EffectSound.UserRevival);
            // The revival tile always comes from user spawn 1; if none is found, the character
            // stays on its current tile.
            tempMap = mapData_Controller.FindUnitByUserSpawn(1);

            if (tempMap != null)
            {
                currentMapUnit = tempMap;
            }

            // 캐릭터 부활시 근처 박스 파괴
            if (currentMapUnit.mapBox > 0)
            {
                tempBox = mapData_Controller.FindBoxAt(currentMapUnit);

                if (tempBox != null)
                {
                    if (tempBox._type == BoxType.Box_Candy)
                    {
                        tempMap = CharacterUnlockRules.GetNeighborUnit(currentMapUnit, Direction.Down);
                        tempBox = mapData_Controller.FindBoxAt(tempMap);

                        if (tempBox != null)
                        {
                            if (tempBox._type == BoxType.Box_Candy)
                            {
                                tempMap = CharacterUnlockRules.GetNeighborUnit(currentMapUnit, Direction.Up);
                                tempBox = mapData_Controller.FindBoxAt(tempMap);

                                if (tempBox != null)
                                {
                                    tempBox.BreakBox();
                                }
                            }
                            else
                            {
                                tempBox.BreakBox();
                            }
                        }
                    }
                    else
                    {
                        tempBox.BreakBox();
                    }

                    tempBox = null;
                }
            }

            // 플레이어 부활이펙트
            tempObject = GameResources.SpawnFromPool(STRING_Effect_Revival);
            tempObject.transform.localScale = Vector3.one;
            tempObject.transform.position = currentMapUnit.position + new Vector3(-0.5f, 5.0f, -0.5f);
            tempObject = null;

            // Move counts this up and calls RePlay after one second.
            t_move = 0.0f;
        }
        else if (_state == CharacterState.idle)
        {
            if (padManager != null)
            {
                padManager.SetReadyCharacter();
            }

            _animator.SetInteger(StringKeys.State, 0);
        }
        else if (_state == CharacterState.moveCancel)
        {
            if (colliderMapUnits.Contains(nextMapUnit))
            {
                autoMoveState = 2;
                SetSingleColliderUnit(nextMapUnit);
            }
            else
            {
                t_move = 1.0f - t_move;
                AddColliderUnit(currentMapUnit);
                SetSingleColliderUnit(currentMapUnit);
                autoMoveState = 1;
            }

            // Captured so autoMove can blend from exactly where the character stood when
            // cancelled.
            autoPosition = GetTransform.localPosition;
            SetState(CharacterState.autoMove);
        }
        else if (_state == CharacterState.autoMove)
        {
        }
        else if (_state == CharacterState.push)
        {
            // Reused as the wait timer; the push state ends after t_WaitTime or when the input
            // direction differs from the facing.
            t_move =  0.0f;

            if (input_Push)
            {
                PushBox();
                t_WaitTime = 0.15f;
            }
            else
                t_WaitTime = 0.0f;

            // Cleared so a later push needs a fresh box check.
            input_PushBox = false;
        }
        else if (_state == CharacterState.Damage)
        {
            padManager.ClearReadyCharacter();

            isDead = true;
            SoundManager.Instance.PlayEffect(List_EffectSound.UserDie);
            CharacterUnlockRules.RotateByDirection(Direction.Down, ref _transform_Character, ref _transform_Shadow);
            _animator.SetInteger(StringKeys.State, 5);

            SoundManager.Instance.Vibrate();

            tempObject = GameResources.SpawnFromPool(STRING_Effect_User_Die_Circle);
            tempObject.transform.position = _transform.position;

            ClearColliderUnits();

            // When no lives remain, the play time is recorded here.
            if (GamePlayManager.Instance.GetLife(_userNumber) == 0)
            {
                GamePlayManager.Instance.AddPlayTime(_userNumber, _liveTime);
            }

            t_move = 0.0f;
            t_WaitTime = 2.0f;

            if (effect_Stun != null)
            {
                effect_Stun.ReturnToPool(); effect_Stun = null;
            }

            GamePlayManager.Instance.HideIcon(_userNumber);

            // If the stage is already cleared, the life is removed and the state set straight to
            // Dead without running the Dead entry.
            if (GamePlayManager.Instance.IsStageCleared())
            {
                NotifyUserDeath();

                _state = CharacterState.Dead;
            }

            return;
        }
        else if (_state == CharacterState.Dead)
        {
            GamePlayManager.Instance.HideIcon(_userNumber);
            GamePlayManager.Instance.CheckContinueOrGameOver();

            if (effect_Stun != null)
            {
                effect_Stun.ReturnToPool(); effect_Stun = null;
            }

            if (effect_Die != null)
            {
                effect_Die.ReleaseToPool(); effect_Die = null;
            }

            if (GamePlayManager.Instance.State == GameState.Game_Over)
            {
                GameResources.ReturnToPool(string.Format(STRING_User, _userNumber), gameObject);
            }

            return;
        }
        else if (_state == CharacterState.pushed)
        {
            padManager.ClearReadyCharacter();

            _animator.SetInteger(StringKeys.State, 0);

            ClearColliderUnits();

            SetInvincibleFor(5);
        }
        else if (_state == CharacterState.stun)
        {
            padManager.ClearReadyCharacter();

            SetInvincibleFor(5.0f);

            if (effect_Stun == null)
            {
                GameObject obj = GameResources.SpawnFromPool(STRING_Effect_Stun);
                obj.transform.parent = _transform;
                obj.transform.localScale = Vector3.one;
                // Offset of 1.3 up and 0.9 forward from the character's position.
                obj.transform.position = _transform.position + new Vector3(0.0f, 1.3f, 0.9f);
                effect_Stun = obj.GetComponent<PoolObject_Controller>();

                SoundManager.Instance.PlayEffect(List_EffectSound.UserStun);
            }

            if (_animator.GetInteger(StringKeys.State) != 8)
            {
                _animator.SetInteger(StringKeys.State, 8);
            }

            t_move = 0.0f;
        }
        else if (_state == CharacterState.SkillAction)
        {
            t_WaitTime = 0.0f;
            _skillController.StartSkill(lookDirection);

            _animator.PlayInFixedTime("ActionSkill");
            _animator.SetInteger(StringKeys.State, 12);
        }
        else if (_state == CharacterState.DoingSkill)
        {
            t_WaitTime = 0.0f;
            _skillController.ResetSkill();

            _animator.SetInteger(StringKeys.State, 13);
        }
        else if (_state == CharacterState.SkillStop)
        {
            _skillController.EndSkill();

            if (_skillType == UserSkillType.Hide || _skillType == UserSkillType.Range)
            {
                _animator.SetInteger(StringKeys.State, 14);
            }
            else
            {
                ResetAnimation();
            }
        }
    }

    /// <summary>
    /// Starts the character's skill; re-entry while already in SkillAction is ignored. Hide and
    /// Range gain untimed invincibility that lasts until OffSkillPower ends it, Hide hides the
    /// character's effects, Speed raises the speed flag, and character 1 also drops a hole on its
    /// tile.
    /// </summary>
    public void ActionSkill()
    {
        if (_state == CharacterState.SkillAction)
        {
            return;
        }

        if (_animator != null)
        {
            _animator.SetFloat("Number", _characterNumber);
        }

        if (_skillType == UserSkillType.Hide || _skillType == UserSkillType.Range)
        {
            if (!isInvincible)
            {
                // A time of 0 schedules no SetOffInvincible, so the shield stays on until
                // OffSkillPower calls it.
                SetInvincibleFor(0.0f);
            }
        }

        if (_skillType == UserSkillType.Hide)
        {
            object_EffectController.DeactivateEffects();
        }
        else if (_skillType == UserSkillType.Speed)
        {
            isSpeedSkill = true;
            object_EffectController.PlaySkillEffect();
        }

        if (_characterNumber == 1)
        {
            GameObject temp = GameResources.SpawnFromPool("Hole");
            object_Hole = temp.GetComponent<PoolObject_Controller>();
            object_Hole.transform.position = currentMapUnit.position;
        }

        SetState(CharacterState.SkillAction);
    }

    [DoNotRename]
    public void DoingSkill()
    {
        if (_state == CharacterState.SkillAction)
        {
            if (CharacterUnlockRules.IsSpecialCharacter(_characterNumber))
            {
                if (_skillType == UserSkillType.Speed)
                {
                    padManager.ShowAttachedSkillCount(5, OffSkillPower);
                }
                else
                {
                    padManager.ShowSkillCountDown(7, OffSkillPower);
                }
            }
            else
            {
                if (_skillType == UserSkillType.Speed)
                {
                    padManager.ShowAttachedSkillCount(5, OffSkillPower);
                }
                else
                {
                    padManager.ShowSkillCountDown(5, OffSkillPower);
                }
            }

            if (_skillType == UserSkillType.Speed)
            {
                SetState(CharacterState.idle);
            }
            else
            {
                SetState(CharacterState.DoingSkill);
            }
        }
    }

    [DoNotRename]
    public void EffectAllOn()
    {
        if (_skillType == UserSkillType.Hide)
        {
            object_EffectController.ActivateEffects(isInvincible, powerMode);
        }
    }

    /// <summary>
    /// Ends a skill. The pad is marked ready in every case, but Fire and Create stop there with
    /// their state untouched. Other types reset the skill button, drop invincibility or the speed
    /// flag, return the hole and any placed bullet, and enter SkillStop.
    /// </summary>
    public void OffSkillPower()
    {
        if (padManager != null)
        {
            padManager.SetReadyCharacter();
        }

        if (_skillType == UserSkillType.Fire || _skillType == UserSkillType.Create)
        {
            return;
        }

        padManager.ResetSkillButton();

        if (_skillType == UserSkillType.Hide || _skillType == UserSkillType.Range)
        {
            SetOffInvincible();
        }
        else if (_skillType == UserSkillType.Speed)
        {
            isSpeedSkill = false;
            object_EffectController.StopSkillEffect();
        }

        if (_characterNumber == 1)
        {
            if (object_Hole != null)
            {
                object_Hole.ReturnToPool(); object_Hole = null;
            }
        }

        if (_tempBullet != null)
        {
            _tempBullet.ReturnToPool();
            _tempBullet = null;
        }
        SetState(CharacterState.SkillStop);
    }

    [DoNotRename]
    public void ShowSkillAttack()
    {
        if (_state != CharacterState.SkillAction)
        {
            return;
        }

        if (GamePlayManager.Instance.State != GameState.Game_Play)
        {
            return;
        }

        GameObject _temp = null;

        if (_skillType == UserSkillType.Fire || _skillType == UserSkillType.Range)
        {
            // The pool name is built from the character number, so character 2 uses Bullet_User_2.
            string _name = string.Format("Bullet_User_{0}", _characterNumber);

            _temp = GameResources.SpawnFromPool(_name);

            if (_temp != null)
            {
                _tempBullet = _temp.GetComponent<BulletUser_Controller>();

                if (_tempBullet != null)
                {
                    // Two occupied tiles mean a step past 0.3, so the character is committed to
                    // the target tile; with one tile, that tile becomes current.
                    if (colliderMapUnits.Count > 1)
                    {
                        currentMapUnit = nextMapUnit;
                        SetSingleColliderUnit(currentMapUnit);
                    }
                    else if (colliderMapUnits.Count > 0)
                    {
                        if (currentMapUnit != colliderMapUnits[0])
                        {
                            currentMapUnit = colliderMapUnits[0];
                        }
                    }

                    _transform.localPosition = currentMapUnit.position;

                    // Registered with the map so the map controller can track user bullets.
                    MapData_Controller.Instance.userBullets.Add(_tempBullet);

                    // A travelling bullet is launched at speed 11 along the facing and forgotten;
                    // a stationary one is placed on the tile and kept in _tempBullet for cleanup.
                    if (_tempBullet.isBullet)
                    {
                        _tempBullet.Launch(11.0f, lookDirection, currentMapUnit);
                        _tempBullet = null;

                        GameObject obj = GameResources.SpawnFromPool(StringKeys.EffectShot);

                        if (obj != null)
                        {
                            // The muzzle effect offset depends on facing: one unit to the side
                            // with half a unit forward for left and right, one unit ahead or
                            // behind for up and down.
                            if (lookDirection == Direction.Right)
                            {
                                obj.transform.position = _transform.position + new Vector3(1.0f, 0.0f, 0.5f);
                            }
                            else if (lookDirection == Direction.Left)
                            {
                                obj.transform.position = _transform.position + new Vector3(-1.0f, 0.0f, 0.5f);
                            }
                            else if (lookDirection == Direction.Up)
                            {
                                obj.transform.position = _transform.position + new Vector3(0.0f, 0.0f, 1.0f);
                            }
                            else if (lookDirection == Direction.Down)
                            {
                                obj.transform.position = _transform.position + new Vector3(0.0f, 0.0f, -1.0f);
                            }

                            obj = null;
                        }
                    }
                    else
                    {
                        _tempBullet.transform.position = _transform.position;
                        _tempBullet.PlaceAt(currentMapUnit);
                    }
                }
            }
        }
        else if (_skillType == UserSkillType.Create)
        {
            _temp = GameResources.SpawnFromPool("GroundObject");

            if (_temp != null)
            {
                GroundHoney _groundObject = _temp.GetComponent<GroundHoney>();

                if (_groundObject != null)
                {
                    if (colliderMapUnits.Count > 1)
                    {
                        currentMapUnit = nextMapUnit;
                        SetSingleColliderUnit(currentMapUnit);
                    }
                    else if (colliderMapUnits.Count > 0)
                    {
                        if (currentMapUnit != colliderMapUnits[0])
                        {
                            currentMapUnit = colliderMapUnits[0];
                        }
                    }

                    _transform.localPosition = currentMapUnit.position;
                    MapSaveUnit _mapUnit = CharacterUnlockRules.GetNeighborUnit(currentMapUnit, lookDirection);
                    // The character number doubles as the ground object type.
                    GroundObejctType _type = (GroundObejctType)_characterNumber;

                    // If the tile ahead is blocked, by the same test Set_NextMapUnit uses, the
                    // object goes on the character's own tile instead.
                    if (_mapUnit.ground == 1 || _mapUnit.mapBox > 0)
                    {
                        _groundObject.Activate(_type, currentMapUnit, 7.0f);
                    }
                    else
                    {
                        _groundObject.Activate(_type, _mapUnit, 7.0f);
                    }

                    _groundObject = null;

                    GameObject obj = GameResources.SpawnFromPool(StringKeys.EffectShot);

                    if (obj != null)
                    {
                        if (lookDirection == Direction.Right)
                        {
                            obj.transform.position = _transform.position + new Vector3(0.5f, 0.0f, 0.5f);
                        }
                        else if (lookDirection == Direction.Left)
                        {
                            obj.transform.position = _transform.position + new Vector3(-0.5f, 0.0f, 0.5f);
                        }
                        else if (lookDirection == Direction.Up)
                        {
                            obj.transform.position = _transform.position + new Vector3(0.0f, 0.0f, 1.0f);
                        }
                        else if (lookDirection == Direction.Down)
                        {
                            obj.transform.position = _transform.position + new Vector3(0.0f, 0.0f, -0.5f);
                        }

                        obj = null;
                    }
                }
            }
        }
        else if (_skillType == UserSkillType.Speed)
        {
            GameObject obj = GameResources.SpawnFromPool(StringKeys.EffectShot);

            if (obj != null)
            {
                obj.transform.position = _transform.position + new Vector3(0.0f, 0.0f, 0.5f);

                obj = null;
            }
        }
        _temp = null;
    }
    #endregion

    #region [ Set State Revival ]
    /// <summary>
    /// Public entry that starts the revival sequence.
    /// </summary>
    public void BeginRevival()
    {
        SetState(CharacterState.Revival);
    }

    /// <summary>
    /// On snow maps, stepping toward ice starts the slide: the ice flag is set and the animator
    /// moves to sliding state 11.
    /// </summary>
    private void Move_Effect_Ice()
    {
        if (mapData_Controller._mapKind == MapKind.Snow_001)
        {
            isOnIceGround = true;

            if (_animator.GetInteger(StringKeys.State) != 11)
            {
                _animator.SetInteger(StringKeys.State, 11);
            }
        }
    }
    #endregion
    #region Move
    /// <summary>
    /// Per-frame work for the current state. Idle turns input into a step, move advances t_move and
    /// handles reversal and cancel, autoMove finishes a cancelled step, and the remaining states
    /// run timers or follow a box.
    /// </summary>
    private void Move()
    {
        // Revival lasts one second before RePlay.
        if (_state == CharacterState.Revival)
        {
            t_move += Time.deltaTime;

            if (t_move > 1.0f)
            {
                t_move = 0.0f;
                RePlay();
            }
        }
        else if (_state == CharacterState.idle)
        {
            Input_Control();

            // Animator state 2 is the push animation; no step starts until ExitPushAnimation
            // resets it.
            if (_animator.GetInteger(StringKeys.State) != 2)
            {
                // On ice the slide continues in moveDirection whatever the input, and each
                // attempted ice step, blocked or not, counts one ice tile walk.
                if (isOnIceGround)
                {
                    if (_animator.GetInteger(StringKeys.State) != 11)
                    {
                        _animator.SetInteger(StringKeys.State, 11);
                    }

                    currentPosition = currentMapUnit.position;
                    Set_NextMapUnit();

                    // Blocked ahead, so the slide ends here.
                    if (currentMapUnit == nextMapUnit)
                    {
                        isOnIceGround = false;
                        SaveData.AddIceTileWalks(1);
                    }
                    else
                    {
                        t_move = 0.0f;
                        t_stop = 0.0f;
                        SetState(CharacterState.move);
                        SaveData.AddIceTileWalks(1);
                    }
                }
                else if (inputDirection.Equals(Direction.None))
                {
                    if (_animator.GetInteger(StringKeys.State) != 0)
                    {
                        _animator.SetInteger(StringKeys.State, 0);
                    }

                    moveDirection = Direction.None;
                }
                else
                {
                    if (_animator.GetInteger(StringKeys.State) != 1)
                    {
                        _animator.SetInteger(StringKeys.State, 1);
                    }
					
                    // Facing follows input first, because Set_NextMapUnit picks the target from
                    // the facing.
                    Set_LookDirection();
                    currentPosition = currentMapUnit.position;
                    Set_NextMapUnit();

                    // Blocked: the character turns but stays where it is.
                    if (currentMapUnit == nextMapUnit)
                    {
                        moveDirection = Direction.None;
                    }
                    else
                    {
                        moveDirection = lookDirection;
                        t_move = 0.0f;
                        t_stop = 0.0f;
                        SetState(CharacterState.move);
                    }
                }
            }
        }
        else if (_state == CharacterState.move)
        {
            // While the push animation plays, a normal step pauses; a slide continues.
            if (_animator.GetInteger(StringKeys.State) == 2 && isOnIceGround == false)
            {
                return;
            }

            // Letting go of input cancels the step only after 0.05 seconds, so a brief gap between
            // keys does not stop the walk; on ice, input does not matter.
            if (inputDirection.Equals(Direction.None) && isOnIceGround == false)
            {
                t_stop += Time.deltaTime;

                if (t_stop >= 0.05f) 
                {
                    SetState(CharacterState.moveCancel);
                }

                return;
            }
            else
            {
                if (t_stop != 0.0f)
                {
                    t_stop = 0.0f;
                }

                // Example: at Speed 4 and a 0.016 second frame, t_move rises by 0.064 per frame.
                t_move += Time.deltaTime * Speed;

                // Occupancy window: the target tile is claimed at 0.3 and the old tile released at
                // 0.7, so between them both are in colliderMapUnits and both are checked for
                // damage.
                if (colliderMapUnits.Contains(currentMapUnit))
                {
                    if (t_move >= 0.7f)
                    {
                        RemoveColliderUnit(currentMapUnit);
                    }
                }

                if (!colliderMapUnits.Contains(nextMapUnit))
                {
                    if (t_move >= 0.3f)
                    {
                        AddColliderUnit(nextMapUnit);
                    }
                }

                // Arrival: snap to the tile and set _state to idle directly, so the idle entry's
                // pad and animator work is skipped. On ice moveDirection is kept, and the idle
                // branch carries the slide on next frame.
                if (t_move >= 1.0f)
                {
                    GetTransform.localPosition = nextMapUnit.position;
                    t_move = 0.0f;
                    currentMapUnit = nextMapUnit;
                    currentPosition = currentMapUnit.position;

                    if (isOnIceGround == false)
                    {
                        moveDirection = Direction.None;
                    }

                    _state = CharacterState.idle;

                    return;
                }
                else if (t_move >= 0.7f)
                {                    
                    Input_Control();
                    GetTransform.localPosition = Vector3.Lerp(currentPosition, nextMapUnit.position, t_move);

                    if (isOnIceGround == false)
                    {
                        if (nextMapUnit.ground == 2)
                        {
                            Move_Effect_Ice();
                        }
                        else
                        {
                            //--다시 이동해달라는 입력--//
                            if (inputDirection != Direction.None && moveDirection != inputDirection)
                            {
                                //**이동 중 반대 방향키를 누른경우**//
                                if ((int)moveDirection + (int)inputDirection == 0)
                                {
                                    MapSaveUnit _temp = currentMapUnit;

                                    currentMapUnit = nextMapUnit;
                                    nextMapUnit = _temp;
                                    currentPosition = GetTransform.localPosition;

                                    t_move = 1.0f - t_move;

                                    moveDirection = inputDirection;
                                }
                                else if (CharacterUnlockRules.GetNeighborUnit(nextMapUnit, inputDirection).mapBox > 0)
                                {
                                    currentMapUnit = nextMapUnit;
                                    GetTransform.localPosition = currentMapUnit.position;

                                    currentPosition = GetTransform.localPosition;
                                    SetSingleColliderUnit(currentMapUnit);

                                    SetInputDirection(inputDirection);
                                    Set_NextMapUnit();

                                    moveDirection = inputDirection;
                                    t_move = 1.0f;
                                    return;
                                }
                            }
                        }
                    }
                }
                else if (t_move >= 0.3f)
                {
                    Input_Control();
                    GetTransform.localPosition = Vector3.Lerp(currentPosition, nextMapUnit.position, t_move);
                    if (isOnIceGround == false)
                    {
                        if (nextMapUnit.ground == 2)
                        {
                            Move_Effect_Ice();
                        }
                        else
                        {
                            if (moveDirection != inputDirection)
                            {
                                if ((int)moveDirection + (int)inputDirection == 0)
                                {
                                    MapSaveUnit _temp = currentMapUnit;
                                    currentMapUnit = nextMapUnit;
                                    nextMapUnit = _temp;
                                    currentPosition = GetTransform.localPosition;

                                    t_move = 1.0f - t_move;

                                    moveDirection = inputDirection;
                                }
                            }
                        }
                    }
                }
                else
                {
                    Input_Control();
                    if (isOnIceGround == false)
                    {
                        if (nextMapUnit.ground == 2)
                        {
                            Move_Effect_Ice();
                        }
                        else
                        {
                            if (inputDirection != Direction.None && moveDirection != inputDirection)
                            {
                                if ((int)moveDirection + (int)inputDirection == 0)
                                {
                                    nextMapUnit = currentMapUnit;
                                    currentPosition = GetTransform.localPosition;

                                    t_move = 1.0f - t_move;

                                    moveDirection = inputDirection;
                                }
                                else
                                {
                                    SetState(CharacterState.moveCancel);

                                    return;
                                }
                            }
                        }
                    }

                    GetTransform.localPosition = Vector3.Lerp(currentPosition, nextMapUnit.position, t_move);
                }
            }
        }
        else if (_state == CharacterState.autoMove)
        {
            Input_Control();

            if ((int)inputDirection + (int)moveDirection == 0)
            {
                tempMap = currentMapUnit;
                currentMapUnit = nextMapUnit;
                nextMapUnit = tempMap;
                currentPosition = GetTransform.localPosition;

                t_move = 1.0f - t_move;

                moveDirection = inputDirection;
                SetState(CharacterState.move);
                tempMap = null;
            }
            else
            {
                if (t_move < 1.0f)
                {
                    //**1번은 이전 위치값으로 돌아감
                    if (autoMoveState == 1)
                    {
                        // autoMoveState 1: snap back to the current tile in one frame.
                        GetTransform.localPosition = currentMapUnit.position;
                        nextMapUnit = currentMapUnit;
                        t_move = 1.0f;
                    }
                    //**2번은 움직이고 있어서 그자리 그대로 움직이기**//
                    else if (autoMoveState == 2)
                    {
                        // autoMoveState 2: keep moving into nextMapUnit at normal speed from the
                        // point where the cancel happened.
                        t_move += Time.deltaTime * Speed;

                        if (t_move >= 1.0f)
                        {
                            GetTransform.localPosition = nextMapUnit.position;
                            currentMapUnit = nextMapUnit;
                            currentPosition = currentMapUnit.position;
                        }
                        else
                        {
                            GetTransform.localPosition = Vector3.Lerp(autoPosition, nextMapUnit.position, t_move);
                        }
                    }
                }
                else
                {
                    // Once finished, the current input direction is applied to the facing, then a
                    // pending push starts the push state, otherwise idle.
                    if (_state != CharacterState.stun)
                    {
                        Input_Control();

                        if (inputDirection != Direction.None)
                        {
                            SetInputDirection(inputDirection);
                        }

                        if (input_Push)
                        {
                            SetState(CharacterState.push);
                        }
                        else
                        {
                            SetState(CharacterState.idle);
                        }
                    }
                }
            }
        }
        else if (_state == CharacterState.push)
        {
            // Counts up to t_WaitTime and ends early when input turns away from the facing; on ice
            // the push ends by resuming the slide.
            t_move += Time.deltaTime;
            Input_Control();

            if (t_move >= t_WaitTime || lookDirection != inputDirection)
            {
                t_move = 0.0f;

                if (isOnIceGround == false)
                {
                    SetState(CharacterState.idle);
                }
                else
                {
                    SetState(CharacterState.move);
                }
            }
        }
        else if (_state == CharacterState.stun)
        {
            // Stun lasts two seconds before idle.
            t_move += Time.deltaTime;

            if (t_move > 2.0f)
            {
                if (effect_Stun != null)
                {
                    effect_Stun.ReturnToPool(); effect_Stun = null;
                }

                SetState(CharacterState.idle);
            }
        }
        else if (_state == CharacterState.pushed)
        {
            // Glued to the carrying box each frame; nothing in Move leaves this state, so only the
            // public entries such as StunAtUnit, TakeDamage or Respawn end it.
            GetTransform.localPosition = pushed_Box.GetTransform.localPosition + pushed_Position;
        }
        else if (_state == CharacterState.Damage)
        {
            // Damage lasts 2 seconds before the body drops 5 units below the tile; revival starts
            // at 2.5 seconds only while this user's life is above 1.
            t_move += Time.deltaTime;

            // A cleared stage ends the fall at once: the body is hidden, a life removed, and
            // _state set straight to Dead without the Dead entry.
            if (GamePlayManager.Instance.IsStageCleared())
            {
                _transform.localPosition = currentMapUnit.position + new Vector3(0.0f, -5.0f, 0.0f);
                NotifyUserDeath();

                _state = CharacterState.Dead;
            }
            else
            {
                if (t_move >= 2.0f)
                {
                    _transform.localPosition = currentMapUnit.position + new Vector3(0.0f, -5.0f, 0.0f);

                    // Example: with 2 lives the character revives at 2.5 seconds and RePlay later
                    // removes a life, leaving 1; with 1 life the next hit removes it at 2 seconds
                    // and the character enters Dead.
                    if (GamePlayManager.Instance.GetLife(_userNumber) > 1)
                    {
                        if (t_move >= 2.5f)
                        {
                            SetState(CharacterState.Revival);
                        }
                    }
                    else
                    {
                        NotifyUserDeath();
                        GamePlayManager.Instance.AddPlayTime(_userNumber, _liveTime); 
                        SetState(CharacterState.Dead);
                    }
                }
            }
        }
        else if (_state == CharacterState.SkillAction)
        {
        }
        else if (_state == CharacterState.DoingSkill)
        {
        }
        else if (_state == CharacterState.SkillStop)
        {

        }
    }
    #endregion

    #region SetCollider
    /// <summary>
    /// Called when a box moves into the character. Nothing happens if it is already carried,
    /// damaged or dead, or while a skill protects it. A box whose pushUserIndex is above 2 or
    /// equals this user hurts a character that is neither ghost nor invincible; in every other case
    /// the character rides along with the box.
    /// </summary>
    public void OnBoxPushed(Box_Controller _box)
    {
        if (pushed_Box != null || _state == CharacterState.Damage || _state == CharacterState.Dead)
        {
            return;
        }

        if (_state == CharacterState.DoingSkill || _skillType == UserSkillType.Hide && _state == CharacterState.SkillAction || _skillType == UserSkillType.Hide && _state == CharacterState.SkillStop)
        {
            return;
        }
                
        if (_box.pushUserIndex > 2 || _box.pushUserIndex == _userNumber)
        {
            if (!_isGhost && !isInvincible)
            {
                pushed_Box = null;

                // The hit is reported on the box's current tile if the character occupies it,
                // otherwise on the tile the box is moving into.
                if (IsOnColliderUnit(_box.currentMapUnit))
                {
                    TakeDamage(_box.currentMapUnit);
                }
                else
                {
                    TakeDamage(_box.nextMapUnit);
                }

                return;                
            }
        }
        
        // The offset is picked from the box's move direction; anything other than right, left or
        // up uses the down offset.
        pushed_Box = _box;

        switch (_box.MoveDirection)
        {
            case Direction.Right:
                pushed_Position = CharacterUnlockRules.rightOffset;
                break;
            case Direction.Left:
                pushed_Position = CharacterUnlockRules.leftOffset;
                break;
            case Direction.Up:
                pushed_Position = CharacterUnlockRules.upOffset;
                break;
            default:
                pushed_Position = CharacterUnlockRules.downOffset;
                break;
        }

        SetState(CharacterState.pushed);
    }

    /// <summary>
    /// Places the character on _mapUnit as its only occupied tile, drops any carrying box and stuns
    /// it; AddColliderUnit comes first because SetSingleColliderUnit only removes tiles.
    /// </summary>
    public void StunAtUnit(MapSaveUnit _mapUnit)
    {
        currentMapUnit = _mapUnit;
        AddColliderUnit(currentMapUnit);
        SetSingleColliderUnit(currentMapUnit);
        GetTransform.localPosition = currentMapUnit.position;
        pushed_Box = null;
        SetState(CharacterState.stun);
    }

    /// <summary>
    /// Applies a hit on _mapUnit. Ghosts, the no-die test flag, party time, timed invincibility and
    /// skill states all stop it, and it runs at most once until Respawn or RePlay clears isDamaged.
    /// Untimed invincibility outside a skill is dropped and the hit goes through.
    /// </summary>
    public void TakeDamage(MapSaveUnit _mapUnit)
    {
        if (GameManager.Instance.test_NoDie)
        {
            return;
        }

        if (_isGhost)
        {
            return;
        }

        if (!isDamaged)
        {
            // 파티모드 일때에는 무적처리
            if (isPartyTime)
            {
                return;
            }

            // Example: after SetInvincibleFor(3) the Invoke is pending, so the hit is ignored;
            // after SetInvincibleFor(0) nothing is pending, so only the skill states can still
            // block it.
            if (isInvincible)
            {
                if (IsInvoking(STRING_SetOffInvincible))
                {
                    return;
                }

                if (_state == CharacterState.SkillAction || _state == CharacterState.DoingSkill || _state == CharacterState.SkillStop)
                {
                    return;
                }

                isInvincible = false;
            }

            if (_state == CharacterState.SkillAction || _state == CharacterState.DoingSkill || _state == CharacterState.SkillStop)
            {
                return;
            }

            if (powerMode)
            {
                SetPowerMode(false);
            }

            if (effect_Stun != null)
            {
                effect_Stun.ReturnToPool(); effect_Stun = null;
            }

            isDamaged = true;
            StopAllCoroutines();

            t_move = 0.0f;

            // If the character has already released its current tile mid-step, the hit tile
            // becomes current so the body falls where it was hit.
            if (!IsOnColliderUnit(currentMapUnit))
            {
                currentMapUnit = _mapUnit;
            }

            // nextMapUnit equal to currentMapUnit stops any step in progress.
            nextMapUnit = currentMapUnit;
            SetState(CharacterState.Damage);

            // Followers are released only if they still point at this character.
            for (int i = 0; i < followSmartMob.Count; i++)
            {
                if (followSmartMob[i]._followUser == this)
                {
                    followSmartMob[i]._followUser = null;
                    followSmartMob[i].isSmartMob = false;
                }
            }

            followSmartMob.Clear();

            for (int i = 0; i < followMobs.Count; i++)
            {
                if (followMobs[i]._followUser == this)
                {
                    followMobs[i]._followUser = null;
                }
            }

            followMobs.Clear();
        }
    }

    /// <summary>
    /// Per-frame results of Damage_MapUnit, kept as fields.
    /// </summary>
    private List<Mob_Controller> mob_DamageUpdates;
    private Bullet_Controller bullet_DamageUpdate;
    private MapSaveUnit Map_DamageUpdate;

    /// <summary>
    /// Checks every occupied tile for mobs, bullets and beetle attacks. Map_DamageUpdate starts as
    /// the current tile and moves to the tile where danger was found. With the speed skill or bonus
    /// time, mobs are stunned and hits become stuns; in party time mobs die; otherwise a mob that
    /// is not stunned, a bullet or a beetle attack damages the character.
    /// </summary>
    private void Damage_MapUnit()
    {
        mob_DamageUpdates = null;
        bullet_DamageUpdate = null;
        Map_DamageUpdate = currentMapUnit;

        for (int i = 0; i < colliderMapUnits.Count; i++)
        {
            //몹 리스트
            if (colliderMapUnits[i].mobOn > 0)
            {
                mob_DamageUpdates = mapData_Controller.FindMobsAt(colliderMapUnits[i]);

                for (int j = 0; j < mob_DamageUpdates.Count; j++)
                {
                    // Hidden mobs that have not emerged are set to null so the checks after the
                    // loop skip them.
                    if (mob_DamageUpdates[j] != null && mob_DamageUpdates[j].HasEmerged == false && mob_DamageUpdates[j]._state == MobState.Hide)
                    {
                        mob_DamageUpdates[j] = null;

                        continue;
                    }

                    // Speed skill or bonus time stuns the mob for 3 seconds instead of marking the
                    // tile as a hit.
                    if (isSpeedSkill || isBonusTime)
                    {
                        mob_DamageUpdates[j].ApplyStun(3.0f); 
                    }
                    else
                    {
                        Map_DamageUpdate = colliderMapUnits[i];
                    }
                }
            }
            
            //투사체 리스트
            if (colliderMapUnits[i].bulletOn > 0)
            {
                bullet_DamageUpdate = mapData_Controller.FindBulletAt(colliderMapUnits[i]);
                Map_DamageUpdate = colliderMapUnits[i];
            }

            // A beetle attack acts immediately and ends the scan.
            if (colliderMapUnits[i].stagbeetleAttackOn > 0)
            {
                Map_DamageUpdate = colliderMapUnits[i];

                if (isSpeedSkill || isBonusTime)
                {
                    StunAtUnit(Map_DamageUpdate);
                }
                else
                {
                    TakeDamage(Map_DamageUpdate);
                }
                break;
            }
        }

        if (mob_DamageUpdates != null)
        {
            // Party time kills every listed mob and counts a combo; example: three mobs give combo
            // values 1, 2 and 3, with combo text shown for 2 and 3.
            if (isPartyTime)
            {
                for (int j = 0; j < mob_DamageUpdates.Count; j++)
                {
                    if (mob_DamageUpdates[j] != null)
                    {
                        SaveData.AddBugStepOns(1);

                        comboKill_PartyTime++;
                        SoundManager.Instance.PlayEffect(List_EffectSound.MobDie);
                        mob_DamageUpdates[j].OnKilled(_userNumber, comboKill_PartyTime);

                        if (comboKill_PartyTime >= 2)
                        {
                            GamePlayManager.Instance.ShowComboText(comboKill_PartyTime, _userNumber);
                        }
                    }
                }
            }
            else if (_state == CharacterState.SkillStop)
            {
                // Right after a skill, mobs underfoot die only while the effect controller reports
                // its effects on.
                for (int j = 0; j < mob_DamageUpdates.Count; j++)
                {
                    if (mob_DamageUpdates[j] != null)
                    {
                        if(object_EffectController.isOn)
                        {
                            SoundManager.Instance.PlayEffect(List_EffectSound.MobDie);
                            mob_DamageUpdates[j].OnKilled(_userNumber, 0);                             
                        }
                    }
                }
            }
            else if (isSpeedSkill == false && isBonusTime == false && _isGhost == false)
            {
                for (int j = 0; j < mob_DamageUpdates.Count; j++)
                {
                    if (mob_DamageUpdates[j] != null && mob_DamageUpdates[j].CurrentCondition != MobCondition.Stun)
                    {
                        TakeDamage(Map_DamageUpdate);
                    }
                }
            }
        }

        // Ghosts ignore bullets. Otherwise a bullet stuns or damages unless party time is on, and
        // its flight ends either way.
        if (!_isGhost)
        {
            if (bullet_DamageUpdate != null)
            {
                if (!isPartyTime)
                {
                    if (isSpeedSkill || isBonusTime)
                    {
                        StunAtUnit(Map_DamageUpdate);
                    }
                    else
                    {
                        TakeDamage(Map_DamageUpdate);
                    }
                }
                bullet_DamageUpdate.EndFlight(false);
            }
        }
    }
    #endregion

    #region Input Contorl

    /// <summary>
    /// Forgets every held key and the resolved direction; used whenever input must not carry over.
    /// </summary>
    public void ClearDirections()
    {
        _directions_Horizontal.Clear();
        _directions_Vertical.Clear();

        _direction_Horizontal = Direction.None;
        _direction_Vertical = Direction.None;

        inputDirection = Direction.None;
    }

    /// <summary>
    /// Turns the per-axis directions into one inputDirection. A single axis wins outright. With
    /// both axes held the value stays as it was unless a push is requested; then each call
    /// alternates between the vertical and horizontal direction. Example: input Down with Down and
    /// Right held and push set becomes Right, then Down on the next call.
    /// </summary>
    private void Input_Control()
    {
        if (_direction_Horizontal == Direction.None && _direction_Vertical == Direction.None)
        {
            inputDirection = Direction.None;
        }
        else if (_direction_Horizontal == Direction.None)
        {
            if (inputDirection != _direction_Vertical)
            {
                inputDirection = _direction_Vertical;
            }
        }
        else if (_direction_Vertical == Direction.None)
        {
            if (inputDirection != _direction_Horizontal)
            {
                inputDirection = _direction_Horizontal;
            }
        }
        else if (input_Push)
        {
            if (inputDirection != _direction_Vertical)
            {
                inputDirection = _direction_Vertical;
            }
            else if (inputDirection != _direction_Horizontal)
            {
                inputDirection = _direction_Horizontal;
            }
        }
    }

    /// <summary>
    /// Reads input for user 1 only. Per axis, a pad touch in that axis wins; otherwise the most
    /// recently pressed key still held is used. The pad's skill-stop, skill and push buttons follow
    /// unless _lockPush is set; the keyboard is read afterwards either way.
    /// </summary>
    private void InputMove_Control()
	{
        if (_userNumber == 1)
        {
            if (padManager._touchDirection == Direction.Left)
            {
                _direction_Horizontal = Direction.Left;
            }
            else if (padManager._touchDirection == Direction.Right)
            {
                _direction_Horizontal = Direction.Right;
            }
            else
            {
                _direction_Horizontal = _directions_Horizontal.Count > 0 ? _directions_Horizontal[_directions_Horizontal.Count - 1] : Direction.None;
            }

            if (padManager._touchDirection == Direction.Up)
            {
                _direction_Vertical = Direction.Up;
            }
            else if (padManager._touchDirection == Direction.Down)
            {
                _direction_Vertical = Direction.Down;
            }
            else
            {
                _direction_Vertical = _directions_Vertical.Count > 0 ? _directions_Vertical[_directions_Vertical.Count - 1] : Direction.None;
            }

            // With _lockMove set, any vertical direction is dropped, leaving horizontal movement
            // only.
            if (_lockMove)
            {
                if (_direction_Vertical != Direction.Right)
                {
                    if (_direction_Vertical != Direction.None)
                    {
                        _direction_Vertical = Direction.None;
                    }
                }
            }

            if (_lockPush == false)
            {
                #region ▶ 스킬중일 때 낚아채기

                // The stop button ends an active skill, including the speed skill that runs during
                // idle and move.
                if (padManager._touchButtonSkillStop)
                {
                    if (_state == CharacterState.SkillAction || _state == CharacterState.DoingSkill || isSpeedSkill)
                    {
                        OffSkillPower();
                    }
                }

                #endregion

                // A skill can start only while standing, walking or finishing a cancelled step.
                if (padManager._touchButtonSkill)
                {
                    if (_state == CharacterState.idle || _state == CharacterState.move 
                        || _state == CharacterState.moveCancel || _state == CharacterState.autoMove)
                    {
                        ActionSkill();
                    }
                }
                else if (padManager._touchButtonX)
                {
                    // Pushing needs a living, unstunned character outside skills; the box check is
                    // skipped while push animation 2 is still playing.
                    if (!_isGhost && _state != CharacterState.stun && _state != CharacterState.SkillAction && _state != CharacterState.DoingSkill && _state != CharacterState.SkillStop)
                    {
                        input_Push = true;

                        if (_animator.GetInteger(StringKeys.State) != 2)
                        {
                            if (_state != CharacterState.push)
                            {
                                Input_Control();
                                Set_LookDirection();

                                // The tile to push is next to nextMapUnit when the character
                                // already occupies it, else next to the current tile, in the input
                                // direction or, without input, the facing. A box value of 6 never
                                // counts as pushable here.
                                tempMap = currentMapUnit;

                                if (inputDirection == Direction.None)
                                {
                                    // 보는 방향앞에 박스에서 밈
                                    if (colliderMapUnits.Contains(nextMapUnit))
                                    {
                                        tempMap = CharacterUnlockRules.GetNeighborUnit(nextMapUnit, lookDirection);
                                    }
                                    else
                                    {
                                        tempMap = CharacterUnlockRules.GetNeighborUnit(currentMapUnit, lookDirection);
                                    }
                                }
                                else
                                {
                                    if (colliderMapUnits.Contains(nextMapUnit))
                                    {
                                        tempMap = CharacterUnlockRules.GetNeighborUnit(nextMapUnit, inputDirection);
                                    }
                                    else
                                    {
                                        //**미는 방향에 맵에 데이터를 알아 봄**//
                                        tempMap = CharacterUnlockRules.GetNeighborUnit(currentMapUnit, inputDirection);
                                    }
                                }

                                if (tempMap.mapBox > 0 && tempMap.mapBox != 6)
                                {
                                    input_PushBox = true;
                                }
                                else
                                {
                                    input_PushBox = false;
                                }

                                // During a step the push first cancels the step, and the push
                                // happens once autoMove finishes; standing still it pushes at
                                // once. On ice no state change is made and the request stays set.
                                if (input_PushBox)
                                {
                                    if (isOnIceGround == false)
                                    {
                                        if (_state == CharacterState.move)
                                        {
                                            SetState(CharacterState.moveCancel);
                                        }
                                        else if (_state != CharacterState.autoMove && _state != CharacterState.moveCancel)
                                        {
                                            SetState(CharacterState.push);
                                        }
                                    }
                                }
                                else
                                {
                                    input_Push = false;
                                }
                            }
                        }
                    }
                }
            }

            // The speed skill ends as soon as the pad reports the stop button is no longer usable.
            if (isSpeedSkill)
            {
                if (padManager.CanUseSkillStop == false)
                {
                    isSpeedSkill = false;
                    object_EffectController.StopSkillEffect();
                }
            }

            // Keyboard mapping: X pushes, C triggers the skill, arrows move.
            Input_KeyBord(KeyCode.X, KeyCode.C, KeyCode.LeftArrow, KeyCode.RightArrow, KeyCode.UpArrow, KeyCode.DownArrow);
        }

        // Facing follows input on every frame that has one.
        if (inputDirection != Direction.None)
        {
            Set_LookDirection();
        }
    }

    /// <summary>
    /// Keeps the held-key lists in press order: a held key is appended once and its release removes
    /// it. The skill key acts every frame it is held; the push key acts once per press.
    /// </summary>
    private void Input_KeyBord(KeyCode _push, KeyCode _skill, KeyCode _left, KeyCode _right, KeyCode _up, KeyCode _down)
    {
        if (Input.GetKey(_left))
        {
            if (_directions_Horizontal.Contains(Direction.Left) == false)
                _directions_Horizontal.Add(Direction.Left);
        }

        if (Input.GetKey(_right))
        {
            if (_directions_Horizontal.Contains(Direction.Right) == false)
                _directions_Horizontal.Add(Direction.Right);
        }

        if (Input.GetKey(_up))
        {
            if (_directions_Vertical.Contains(Direction.Up) == false)
                _directions_Vertical.Add(Direction.Up);
        }

        if (Input.GetKey(_down))
        {
            if (_directions_Vertical.Contains(Direction.Down) == false)
                _directions_Vertical.Add(Direction.Down);
        }

        if (Input.GetKeyUp(_left))
        {
            if (_directions_Horizontal.Contains(Direction.Left))
                _directions_Horizontal.Remove(Direction.Left);
        }

        if (Input.GetKeyUp(_right))
        {
            if (_directions_Horizontal.Contains(Direction.Right))
                _directions_Horizontal.Remove(Direction.Right);
        }

        if (Input.GetKeyUp(_up))
        {
            if (_directions_Vertical.Contains(Direction.Up))
                _directions_Vertical.Remove(Direction.Up);
        }

        if (Input.GetKeyUp(_down))
        {
            if (_directions_Vertical.Contains(Direction.Down))
                _directions_Vertical.Remove(Direction.Down);
        }

        // GetKey fires every frame the key is held; ActionSkill ignores repeats while already in
        // SkillAction.
        if (Input.GetKey(_skill))
        {
            padManager.TriggerSkill();
            // The pad clears its button flags every frame, so the key acts on the flag at once.
            if (padManager._touchButtonSkill && (_state == CharacterState.idle || _state == CharacterState.move || _state == CharacterState.moveCancel || _state == CharacterState.autoMove))
                ActionSkill();
        }

        // GetKeyDown fires once per press; the checks match the pad's push button path in
        // InputMove_Control.
        if (Input.GetKeyDown(_push))
        {
            if (!_isGhost && _state != CharacterState.stun && _state != CharacterState.SkillAction && _state != CharacterState.DoingSkill && _state != CharacterState.SkillStop)
            {
                input_Push = true;

                if (_animator.GetInteger(StringKeys.State) != 2)
                {
                    if (_state != CharacterState.push)
                    {
                        Input_Control();
                        Set_LookDirection();

                        tempMap = currentMapUnit;

                        if (inputDirection == Direction.None)
                        {
                            if (colliderMapUnits.Contains(nextMapUnit))
                            {
                                tempMap = CharacterUnlockRules.GetNeighborUnit(nextMapUnit, lookDirection);
                            }
                            else
                            {
                                tempMap = CharacterUnlockRules.GetNeighborUnit(currentMapUnit, lookDirection);
                            }
                        }
                        else
                        {
                            if (colliderMapUnits.Contains(nextMapUnit))
                            {
                                tempMap = CharacterUnlockRules.GetNeighborUnit(nextMapUnit, inputDirection);
                            }
                            else
                            {
                                //**미는 방향에 맵에 데이터를 알아 봄**//
                                tempMap = CharacterUnlockRules.GetNeighborUnit(currentMapUnit, inputDirection);
                            }
                        }

                        if (tempMap.mapBox > 0 && tempMap.mapBox != 6)
                        {
                            input_PushBox = true;
                        }
                        else
                        {
                            input_PushBox = false;
                        }

                        if (input_PushBox)
                        {
                            if (isOnIceGround == false)
                            {
                                if (_state == CharacterState.move)
                                {
                                    SetState(CharacterState.moveCancel);
                                }
                                else if (_state != CharacterState.autoMove && _state != CharacterState.moveCancel)
                                {
                                    SetState(CharacterState.push);
                                }
                            }
                        }
                        else
                        {
                            input_Push = false;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Pushes the box next to the character in its facing. When a cancelled step is finishing
    /// forward, autoMoveState 2, the look-up starts from nextMapUnit. Any box value above 0 is
    /// pushed here, with this user number and powerMode passed on; the request is cleared either
    /// way.
    /// </summary>
    public void PushBox()
    {
        if (_state == CharacterState.Damage || _state == CharacterState.stun)
        {
            return;
        }

        tempMap = currentMapUnit;

        if (_state == CharacterState.moveCancel)
        {
            if (autoMoveState == 2)
            {
                tempMap = nextMapUnit;
            }
        }

        tempMap = CharacterUnlockRules.GetNeighborUnit(tempMap, lookDirection);

        if (tempMap.mapBox > 0)
        {
            _animator.PlayInFixedTime(STRING_Push);

            mapData_Controller.PushBoxAt(tempMap, lookDirection, _userNumber, powerMode);
        }

        input_Push = false;
    }

    /// <summary>
    /// Ends the push animation: when the animator is in state 2 it goes back to 0 and the character
    /// to idle, unless damaged or stunned.
    /// </summary>
    public void ExitPushAnimation()
    {
        if (_state == CharacterState.Damage || _state == CharacterState.stun)
        {
            return;
        }

        if (_animator.GetInteger(StringKeys.State) == 2)
        {
            _animator.SetInteger(StringKeys.State, 0);
            SetState(CharacterState.idle);
        }
    }

    public void SetInputDirection(Direction _direction)
    {
        inputDirection = _direction;
        Set_LookDirection();
    }

    /// <summary>
    /// Rotates model and shadow only when the facing actually changes to a real direction.
    /// </summary>
    private void Set_LookDirection() 
    {
        if (inputDirection != Direction.None && lookDirection != inputDirection)
        {
            CharacterUnlockRules.RotateByDirection(inputDirection, ref _transform_Character, ref _transform_Shadow);
            lookDirection = inputDirection;
        }
    }
    #endregion

    #region SetBox

    /// <summary>
    /// Picks the target of a step: the slide direction on ice, the facing otherwise. A box or
    /// ground value 1 on the target keeps the character in place, which callers detect as
    /// nextMapUnit equal to currentMapUnit.
    /// </summary>
    private void Set_NextMapUnit()
    {
        if (isOnIceGround)
        {
            nextMapUnit = CharacterUnlockRules.GetNeighborUnit(currentMapUnit, moveDirection);
        }
        else
        {
            nextMapUnit = CharacterUnlockRules.GetNeighborUnit(currentMapUnit, lookDirection);
        }

        if (nextMapUnit.mapBox > 0 || nextMapUnit.ground == 1)
        {
            nextMapUnit = currentMapUnit;
        }
    }

    /// <summary>
    /// Party time keeps the character invincible; the timer is left open when all boxes are broken,
    /// else set to partyTimeLength + 3 seconds. Ending it gives 3 seconds.
    /// </summary>
    public void SetPartyTime(bool _isOn)
    {
        // The combo resets both when party time starts and when it ends.
        comboKill_PartyTime = 0;
        isPartyTime = _isOn;

        if (isPartyTime)
        {
            isInvincible = true;

            if (GamePlayManager.Instance.isAllBoxBroken)
            {
                SetInvincibleFor(0);
            }
            else
            {
                SetInvincibleFor(CharacterUnlockRules.partyTimeLength + 3.0f);
            }
        }

        if (!isPartyTime)
        {
            SetInvincibleFor(3);
            StopCoroutine(STRING_DoingIncincibleEffect); StartCoroutine(STRING_DoingIncincibleEffect);
        }
    }

    public void EnableBonusTime()
    {
        isBonusTime = true;
    }

    public void DisableBonusTime()
    {
        isBonusTime = false;
    }

    /// <summary>
    /// Turns on invincibility and the shield. Any pending SetOffInvincible is cancelled first, so
    /// the latest call sets the end time; example: a 5 second stun followed 1 second later by a 3
    /// second call ends 3 seconds after the second call. A time of 0 schedules nothing, leaving
    /// invincibility on until SetOffInvincible is called some other way.
    /// </summary>
    public void SetInvincibleFor(float _time)
    {
        isInvincible = true;

        object_EffectController.PlayShieldEffect();

        if (IsInvoking(STRING_SetOffInvincible))
        {
            CancelInvoke(STRING_SetOffInvincible);
        }

        if (_time != 0)
        {
            Invoke(STRING_SetOffInvincible, _time);
        }

        StopCoroutine(STRING_DoingIncincibleEffect);

        StartCoroutine(STRING_DoingIncincibleEffect);
    }

    /// <summary>
    /// Runs by name when the invincibility timer expires, and directly from OffSkillPower.
    /// </summary>
    void SetOffInvincible()
    {
        if (_characterNumber == 0 || _characterNumber == 1)
        {
            if (_state == CharacterState.SkillAction && _state == CharacterState.DoingSkill)
            {
                return;
            }
        }

        // Clearing the flag together with the shield keeps the visual in step with TakeDamage's
        // check.
        isInvincible = false;

        object_EffectController.StopShieldEffect();
    }

    private IEnumerator DoingIncincibleEffect()
    {
        yield break;
    }

    public bool IsDeadState()
    {
        if (_state == CharacterState.Dead)
            return true;

        return false;
    }

    /// <summary>
    /// Forces a ghost straight into Dead, skipping the Dead entry, and hides the model under its
    /// tile.
    /// </summary>
    public void ForceDeadIfGhost()
    {
        if (_isGhost)
        {
            _state = CharacterState.Dead;
            _transform.localPosition = currentMapUnit.position + new Vector3(0.0f, -5.0f, 0.0f);
        }
    }

    /// <summary>
    /// Adds a tile to the occupied set and marks it; duplicates are ignored. Ground value 2 means
    /// obstacle movement on forest and desert maps and ice on snow maps.
    /// </summary>
    public void AddColliderUnit(MapSaveUnit _mapUnit)
    {
        if (!colliderMapUnits.Contains(_mapUnit))
        {
            _mapUnit.userOn = 1;
            colliderMapUnits.Add(_mapUnit);

            if (_mapUnit.ground == 2)
            {
                if (mapData_Controller._mapKind == MapKind.Forest_001 || mapData_Controller._mapKind == MapKind.Desert_001)
                {
                    isObstacleMove = true;
                }
                else if (mapData_Controller._mapKind == MapKind.Snow_001)
                {
                    isOnIceGround = true;
                }
            }
        }
    }

    /// <summary>
    /// Releases a tile; the ice and obstacle flags drop only when no remaining occupied tile has
    /// ground value 2.
    /// </summary>
    public void RemoveColliderUnit(MapSaveUnit _mapUnit)
    {
        if (colliderMapUnits.Contains(_mapUnit))
        {
            _mapUnit.userOn = 0;
            colliderMapUnits.Remove(_mapUnit);
        }

        if (isOnIceGround)
        {
            if (colliderMapUnits.Find(x => x.ground == 2) == null)
            {
                isOnIceGround = false;
            }
        }

        if (isObstacleMove)
        {
            if (colliderMapUnits.Find(x => x.ground == 2) == null)
            {
                isObstacleMove = false;
            }
        }
    }

    /// <summary>
    /// Keeps only _mapUnit in the occupied set; it never adds it, so callers add it first. The
    /// ground flags are recomputed from that one tile.
    /// </summary>
    public void SetSingleColliderUnit(MapSaveUnit _mapUnit)
    {

        for (int i = 0; i < colliderMapUnits.Count; i++)
        {
            if (colliderMapUnits[i] != _mapUnit)
            {
                colliderMapUnits[i].userOn = 0;
                colliderMapUnits.Remove(colliderMapUnits[i]);
                // Stepping the index back makes up for the shift after Remove, so the next element
                // is not skipped.
                i--;
            }
        }

        if (_mapUnit.ground == 2)
        {
            if (mapData_Controller._mapKind == MapKind.Forest_001 || mapData_Controller._mapKind == MapKind.Desert_001)
            {
                isObstacleMove = true;
            }
            else if (mapData_Controller._mapKind == MapKind.Snow_001)
            {
                isOnIceGround = true;
            }
        }
        else
        {
            isOnIceGround = false;
            isObstacleMove = false;
        }
    }

    /// <summary>
    /// Releases every occupied tile and drops both ground flags.
    /// </summary>
    public void ClearColliderUnits()
    {
        for (int i = 0; i < colliderMapUnits.Count; i++)
        {
            colliderMapUnits[i].userOn = 0;
        }

        colliderMapUnits.Clear();

        isOnIceGround = false;
        isObstacleMove = false;
    }

    public bool IsOnColliderUnit(MapSaveUnit _mapUnit)
    {
        return colliderMapUnits.Contains(_mapUnit);
    }

    #endregion
    
    #region SetState Party

    /// <summary>
    /// Power mode is passed to every push. Turning it on restarts a 30 second coroutine that ends
    /// it; turning it off stops the power effect.
    /// </summary>
    public void SetPowerMode(bool _yn)
    {
        powerMode = _yn;

        if (powerMode == true)
        {
            object_EffectController.PlayPowerEffect();
            StopCoroutine(STRING_DoPowerModeOff);
            StartCoroutine(STRING_DoPowerModeOff, 30.0f);
        }
        else
        {
            object_EffectController.StopPowerEffect();
        }
    }

    /// <summary>
    /// Waits the given seconds, then clears powerMode and its effect; StopAllCoroutines in
    /// LateUpdate or TakeDamage cancels the wait.
    /// </summary>
    private IEnumerator DoPowerModeOff(float time)
    {
        yield return new WaitForSeconds(time);
        object_EffectController.StopPowerEffect();
        powerMode = false;
    }
    #endregion
}
