/*
 * Drives one pooled enemy on a grid map. The mob waits hidden under a cell, emerges, then cycles
 * through Idle, ChooseDirection, Move, Wait, Attack and ClimbBox until a box pushes or kills it,
 * and Release then returns it to the pool. Each frame Update runs UpdateState, or UpdateCondition
 * instead while the mob is stunned or angry (_isInvincible). ChangeState does all per-state entry
 * work, such as animator integers and effects. Occupancy is shared with the map through
 * MapSaveUnit.mobOn, which EnterUnit, KeepOnlyUnit and ClearUnits keep in step with
 * colliderMapUnits, while two counters, _intelligence and _gourmet, decide when the mob climbs
 * boxes or attacks.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Mob_Controller : MonoBehaviour
{
    /// <summary>
    /// Supplies the base speed, attack type and kill score, and every type-dependent branch reads
    /// attackType from it. It must be assigned on the prefab, because Awake already fetches the
    /// angry texture by attackType before any Spawn.
    /// </summary>
    public MobInfo _info;
    /// <summary>
    /// Holds the last intermediate value computed by MoveSpeed. The getter overwrites it on every
    /// read, so the value Spawn writes is only a starting point and not a tunable speed.
    /// </summary>
    public float _speed;
    private SpeedState _speedState;
    /// <summary>
    /// Countdown used only by the MoveAndPushBox sprint cycle in ChooseMoveDirection. It goes
    /// negative while the mob walks normally and is reset to FasterMoveCount when a sprint begins.
    /// </summary>
    private int findCount;
    private MobCondition _mobCondition;
    /// <summary>
    /// Condition restored by UpdateCondition when the stun or angry timer runs out. ApplyStun
    /// records the pre-stun value here, while StartAngryMode sets it to Angry so that anger
    /// outlives its timer.
    /// </summary>
    private MobCondition _beforeMobCondition;
    private Texture _body_TextureNormal;
    private Texture _body_TextureAngry;
    public Animator _animator;

    public SkinnedMeshRenderer _meshRenderer;
    /// <summary>
    /// currentMapUnit is the cell the mob logically stands on and nextMapUnit the cell it is
    /// heading for. They are equal whenever the mob is at rest, and the climbing code uses their
    /// inequality to tell that a transition is under way.
    /// </summary>
    public MapSaveUnit currentMapUnit;
    public MapSaveUnit nextMapUnit;
    /// <summary>
    /// Cells this mob currently counts toward through MapSaveUnit.mobOn. Each entry raised mobOn
    /// once, and removing an entry must lower it again; EnterUnit, KeepOnlyUnit and ClearUnits keep
    /// the two in step.
    /// </summary>
    public List<MapSaveUnit> colliderMapUnits;
    private Transform _modelTransform;
    private Transform _transform;

    public MobState _beforeState;
    private Direction _moveDirection;
    /// <summary>
    /// General timer for the current state or climb sub-state. ChangeState resets it for most
    /// states, and the climb and ComeOut code also uses it as a 0-to-1 interpolation factor.
    /// </summary>
    private float _stateTime;
    /// <summary>
    /// Progress of one grid step in Move, from 0 to 1, advanced by Time.deltaTime times MoveSpeed.
    /// A MoveSpeed of 2 finishes a cell in half a second.
    /// </summary>
    private float _moveTime;
    /// <summary>
    /// Seconds to stay in Hide, Idle or Wait before moving on. ChangeState does not set it for Idle
    /// or Wait, so callers assign it before switching.
    /// </summary>
    private float _arriveTime;
    /// <summary>
    /// Hide delay copied into _arriveTime on entering None or Hide. It is 2 seconds when Spawn runs
    /// after the game has started, otherwise 0.
    /// </summary>
    private float _appearanceDelay;
    private ClimbState _climbState;
    public bool isClimbing;
    /// <summary>
    /// _intelligence counts toward climbing (IsClimbReady) and _gourmet toward attacking
    /// (IsChargeReady). Both are compared against their maxima, which StartAngryMode switches to
    /// level-1 values.
    /// </summary>
    private int _maxIntelligence;
    private int _intelligence;
    private float _climbChooseDelay;
    private int _maxGourmet;
    private int _gourmet;
    private bool _isActive;
    private bool _isPartyTime;
    private bool _isDying;
    private bool _hasEmerged;
    /// <summary>
    /// While true, Update runs UpdateCondition instead of UpdateState, which freezes normal
    /// movement for the length of a stun or of the angry transition.
    /// </summary>
    private bool _isInvincible;
    /// <summary>
    /// Seconds since the current stun or angry window began; the window ends once this reaches
    /// _stunDuration.
    /// </summary>
    private float _conditionTime;
    private float _stunDuration;
    /// <summary>
    /// _isSlowed cuts MoveSpeed to 40% outside ClimbBox. _isMuddy keeps the slow after the mob
    /// leaves a mud cell until the DoObstacleMud timer clears both, and _doObstacleMud marks that
    /// timer as running.
    /// </summary>
    private bool _isSlowed;
    private bool _isMuddy;
    private bool _doObstacleMud;
    /// <summary>
    /// _isStupid makes a chasing mob ignore its path result. _canBeStupid blocks a new spell until
    /// ResetReadyStupid restores it after the cooldown.
    /// </summary>
    private bool _isStupid;
    private bool _canBeStupid;
    /// <summary>
    /// Reset to false in Spawn. While true, the mob skips picking up a nearby user to follow, and
    /// ChooseMoveDirection cancels any running stupid spell.
    /// </summary>
    public bool isSmartMob;
    /// <summary>
    /// Flags read by CheckCloseBoxes. ClimbBox scans with box search only, Shoot with attack search
    /// only, and the two box-pushing types with both.
    /// </summary>
    private bool _isAttackSearch;
    private bool _isBoxSearch;
    private MapSaveUnit _nearUserUnit;
    private MapSaveUnit _targetMapUnit;
    private MapSaveUnit _searchMapUnit;
    private List<Direction> _walkDirections;
    private Direction _targetDirection;
    private ParticleEffect_Controller _particleEffect_Walk;
    private ParticleEffect_Controller _particleEffect_WalkFast;
    private ParticleEffect_Controller _particleEffect_Angry;
    private ParticleEffect_Controller _particleEffect_MudDrop;
    private PoolObject_Controller _effect_Hole;
    private PoolObject_Controller _effect_ExclamationMark;
    private Box_Controller _targetingBox;
    /// <summary>
    /// Offset below the cell where a hidden mob sits. Awake derives it from the starting scale, and
    /// ComeOut lerps from it up to the cell.
    /// </summary>
    private Vector3 _hideOffset;
    /// <summary>
    /// Offset from the pushing box to where the mob is drawn while Pushed, chosen in OnPushed by
    /// the box's direction.
    /// </summary>
    private Vector3 _pushOffset;
    /// <summary>
    /// _scaleClimb is 1.5 times the normal scale and is the peak size reached halfway through
    /// climbing up or down. Party mode halves both scales.
    /// </summary>
    private Vector3 _scaleNormal;
    private Vector3 _scaleClimb;
    private PathFinder _pathFinder;
    private GroundHoney _targetGroundHoney;
    private Character_Controller _targetUser;
    private Character_Controller _ignoredUser;
    public Character_Controller _followUser;
    /// <summary>
    /// Per-renderer overrides, so one mob can show the angry texture without touching the shared
    /// material. The block is also handed to the death animation so the corpse matches.
    /// </summary>
    private MaterialPropertyBlock materialBlock;
    public Transform shotTransform;
    /// <summary>
    /// Sign flipped on each blink in DoingAngryEffect; a negative value shows the angry texture.
    /// </summary>
    private int _blinkSign;
    private float _changeRateTime;
    public SpriteAnimation effect_DigHole;
    public PoolObject_Controller effect_Stun;
    /// <summary>
    /// Number of normal-speed direction choices a MoveAndPushBox mob makes before sprinting. It is
    /// refreshed from CharacterUnlockRules in Spawn and again when a sprint ends.
    /// </summary>
    private int _normalMoveLimit;
    private Box_Controller _targetBox;
    private Vector3 _targetOffset;
    private List<Direction> _pathDirections;
    private int _randomIndex;
    private bool _isChasing;
    /// <summary>
    /// Scratch reference for the object just taken from a pool. Most spawn sites set it back to
    /// null once the component has been stored.
    /// </summary>
    private GameObject effect;

    /// <summary>
    /// Keys passed to GameResources.SpawnFromPool, except KEY_ANIMATION_ATTACK, which is the
    /// animator state that Attack plays.
    /// </summary>
    private readonly string KEY_EFFECT_DIG_HOLE = "Hole";
    private readonly string KEY_EFFECT_WALK = "Effect_Walk";
    private readonly string KEY_EFFECT_WALK_FAST = "Effect_Walk_Fast";
    private readonly string KEY_EFFECT_MUD_DROP = "Effect_MudDrop";
    private readonly string KEY_EFFECT_ATTACK_MACHINE = "StagBeetleAttackMachine";
    private readonly string KEY_ANIMATION_ATTACK = "Attack";
    private readonly string KEY_MOB_ANGRY_EFFECT = "Effect_Angry";
    private readonly string KEY_MOB_STUN_EFFECT = "Effect_Stun";
    private readonly string KEY_MOB_DIG_HOLE_EFFECT = "Effect_DigHole";
    private readonly string KEY_MOB_DIE_BLOOD_EFFECT = "Effect_MobDieBlood";
    private readonly string KEY_EXCLAMATION_MARK_EFFECT = "ExclamationMark";
    /// <summary>
    /// Offset from the mob at which the angry and stun effects are spawned.
    /// </summary>
    private readonly Vector3 OFFSET_EFFECT_POSITION = new Vector3(0.0f, 1.3f, 0.9f);

    public MobState _state = MobState.None;
    /// <summary>
    /// False while the spawn cell holds a box or a user. The Hide logic adjusts GamePlayManager's
    /// mob count each time this flips, and the death logic counts mobs with free cells to decide on
    /// reserve spawns.
    /// </summary>
    private bool _isMapFree = true;
    /// <summary>
    /// Attack gate. It is cleared when an attack starts and restored by the ReadyToAttack callback
    /// after the scheduled cooldown.
    /// </summary>
    private bool _readyToAttack = true;
    /// <summary>
    /// Scratch lists shared by CheckCloseBoxes, CheckMapColliders, ChooseMoveDirection and
    /// FindNearUserUnit. Each caller clears or replaces them before use, and an index picked in one
    /// list must match the same index in its parallel list.
    /// </summary>
    private List<MapSaveUnit> _targetMapUnits = new List<MapSaveUnit>();
    private List<Direction> _findMapUnitDirections = new List<Direction>();
    private List<Direction> _selectedPathDirections = new List<Direction>();

    /// <summary>
    /// Names used with Invoke, StartCoroutine and StopCoroutine. These strings must match the
    /// method names exactly, and only coroutines started by name can be stopped by name.
    /// </summary>
    private readonly string READY_TO_ATTACK_CALLBACK = "ReadyToAttack";
    private readonly string DO_OBSTACLE_MUD_COROUTINE = "DoObstacleMud";
    private readonly string DO_ANGRY_EFFECT_COROUTINE = "DoingAngryEffect";
    private readonly string CHECK_CLOSE_BOXS_COROUTINE = "CheckCloseBoxes";
    private readonly string RESET_STUPID_COROUTINE = "ResetStupid";
    private readonly string RESET_READY_STUPID_COROUTINE = "ResetReadyStupid";

    /// <summary>
    /// Walk directions from the previous ChooseMoveDirection call, compared with the new scan to
    /// detect a straight corridor.
    /// </summary>
    private List<Direction> _beforeWalkDirections = new List<Direction>();
    private bool _isStraightPath = true;

    /// <summary>
    /// Integers written to the animator's State parameter. Awake writes -3 before any of these
    /// values is used.
    /// </summary>
    private const int ANIM_INDEX_COMEOUT = -1;
    private const int ANIM_INDEX_HIDE = -2;
    private const int ANIM_INDEX_IDLE = 0;
    private const int ANIM_INDEX_MOVE = 1;
    private const int ANIM_INDEX_PUSHED = 3;
    private const int ANIM_INDEX_DEAD = 4;
    private const int ANIM_INDEX_STUN = 5;
    private const int ANIM_INDEX_ATTACK = 8;
    private const int ANIM_INDEX_WARNING = 11;
    private const int ANIM_INDEX_CLIMB = 12;
    private const int ANIM_INDEX_CEREMONY = 13;

    /// <summary>
    /// Builds the speed from _info.speed in stages. First a base factor: party time 1.2, sprinting
    /// FasterStateSpeed, MoveAndPushBox walking MoveAndPushBoxWalkSpeed. Next an angry multiplier
    /// by attack type, outside party time only, then 0.4 if slowed and not in ClimbBox, then the
    /// per-type global scales. Example: a Normal mob with speed 2 that is angry and slowed goes 2,
    /// times 3 is 6, times 0.4 is 2.4, then times NormalMobSpeed, gameSpeedScale and mobSpeedScale.
    /// Every read rewrites _speed.
    /// </summary>
    public float MoveSpeed
    {
        get
        {
            // Party time skips both the speed-state factor and the angry factor, so an angry or
            // sprinting mob moves at the same 1.2 factor as any other during party time.
            if (_isPartyTime)
            {
                this._speed = this._info.speed * 1.2f;
            }
            else
            {
                if (_speedState == SpeedState.Normal)
                {
                    if (this._info.attackType == MobAttackType.MoveAndPushBox)
                    {
                        this._speed = this._info.speed * CharacterUnlockRules.MoveAndPushBoxWalkSpeed;
                    }
                    else
                    {
                        this._speed = this._info.speed;
                    }
                }
                else
                {
                    this._speed = this._info.speed * CharacterUnlockRules.FasterStateSpeed;
                }

                // Angry multipliers are 3 for Normal, 1.2 for Shoot, 1.3 for PushBox and 1.68 for
                // any other type. They stack on the sprint or walk factor chosen above.
                if (this._mobCondition == MobCondition.Angry)
                {
                    if (this._info.attackType == MobAttackType.Normal)
                    {
                        this._speed = this._speed * 3.0f;
                    }
                    else if (this._info.attackType == MobAttackType.Shoot)
                    {
                        this._speed = this._speed * 1.2f;
                    }
                    else if (this._info.attackType == MobAttackType.PushBox)
                    {
                        this._speed = this._speed * 1.3f;
                    }
                    else
                    {
                        this._speed = this._speed * 1.68f;
                    }
                }
            }

            // Slowing is skipped in ClimbBox, so mud does not slow climbing or walking across
            // boxes.
            if ((this._state != MobState.ClimbBox) && (this._isSlowed))
            {
                this._speed = this._speed * 0.4f;
            }

            // The final per-type factor is applied after every modifier. A type not listed here
            // gets only gameSpeedScale.
            if (this._info.attackType == MobAttackType.Normal)
            {
                return this._speed * CharacterUnlockRules.NormalMobSpeed * CharacterUnlockRules.gameSpeedScale * CharacterUnlockRules.mobSpeedScale;
            } else if (this._info.attackType == MobAttackType.PushBox)
            {
                return this._speed * CharacterUnlockRules.PushBoxMobSpeed * CharacterUnlockRules.gameSpeedScale * CharacterUnlockRules.mobSpeedScale;
            } else if (this._info.attackType == MobAttackType.Shoot)
            {
                return this._speed * CharacterUnlockRules.ShootMobSpeed * CharacterUnlockRules.gameSpeedScale * CharacterUnlockRules.mobSpeedScale;
            } else if (this._info.attackType == MobAttackType.MoveAndPushBox)
            {
                return this._speed * CharacterUnlockRules.MoveAndPushBoxMobSpeed * CharacterUnlockRules.gameSpeedScale * CharacterUnlockRules.mobSpeedScale;
            }
            else
            {
                return this._speed * CharacterUnlockRules.gameSpeedScale;
            }

        }
    }

    public MobCondition CurrentCondition
    {
        get
        {
            return this._mobCondition;
        }
    }

    public Transform SelfTransform
    {
        get
        {
            return this._transform;
        }
    }

    public bool HasEmerged
    {
        get
        {
            return this._hasEmerged;
        }
    }

    /// <summary>
    /// Only MoveAndPushBox mobs reach Faster, either through the sprint cycle in
    /// ChooseMoveDirection or through the empty-target case in Attack_AnimationEvent.
    /// </summary>
    private enum SpeedState
    {
        Normal,
        Faster
    }

    /// <summary>
    /// Scheduled through Invoke by name. It only reopens the attack gate and does not change state.
    /// </summary>
    private void ReadyToAttack()
    {
        this._readyToAttack = true;
    }

    /// <summary>
    /// Runs once per pooled object, before any Spawn. It fetches the angry texture (index 0 for
    /// this attack type), finds the child model that AimDirection turns, and derives the hide and
    /// climb scales from the prefab's starting scale. With a local y scale of 1, the hide offset is
    /// (0, -3, -0.3).
    /// </summary>
    private void Awake()
    {
        materialBlock = new MaterialPropertyBlock();
        this._body_TextureAngry = GameResources.GetMobTexture(this._info.attackType, 0);
        this._transform = this.gameObject.transform;
        this._modelTransform = this._transform.FindChild(StringKeys.Character);
        if (_animator == null)
        {
            _animator = base.gameObject.GetComponentInChildren<Animator>();
        }

        _animator.SetInteger(StringKeys.State, -3);

        _scaleNormal = _transform.localScale;
        _scaleClimb = _scaleNormal * 1.5f;
        _hideOffset = new Vector3(0, -_scaleNormal.y * 3.0f, -0.3f);
        _pathFinder = new PathFinder();
    }

    public bool IsMapFree()
    {
        return this._isMapFree;
    }

    public bool IsDying
    {
        get
        {
            return this._isDying;
        }
    }

    /// <summary>
    /// Creates the hole effect only when none exists. That first creation also restarts the Hide
    /// timer and removes this mob from the map's reserve list. The position is refreshed on every
    /// call, which matters after ResetToHide has moved currentMapUnit.
    /// </summary>
    public void SpawnHoleEffect()
    {
        if (this._effect_Hole == null)
        {
            this.effect = GameResources.SpawnFromPool(this.KEY_EFFECT_DIG_HOLE);
            this._effect_Hole = this.effect.GetComponent<PoolObject_Controller>();
            this._stateTime = 0;
            MapData_Controller.Instance.RemoveReserveMob(this);
            this.effect = null;
        }
    
        this._effect_Hole.transform.position = this.currentMapUnit.position;
    }

    /// <summary>
    /// Lowers the attack threshold as stages rise: full value up to stage 10, 90% to 30, 80% to 50,
    /// 60% to 80, and 40% beyond. With a table value of 50 at stage 45 the maximum is (int)(50 *
    /// 0.8) = 40. The cast truncates, so 45 * 0.9 = 40.5 becomes 40, and a lower maximum means
    /// charge fills sooner.
    /// </summary>
    private void SetMaxGourmet(int level)
    {
        if (MapData_Controller.Instance._stage <= 10)
        {
            this._maxGourmet = GameConfig.MaxGourmetValues[level];
        }
        else if (MapData_Controller.Instance._stage <= 30)
        {
            this._maxGourmet = (int)(GameConfig.MaxGourmetValues[level] * 0.9f);
        }
        else if (MapData_Controller.Instance._stage <= 50)
        {
            this._maxGourmet = (int)(GameConfig.MaxGourmetValues[level] * 0.8f);
        }
        else if (MapData_Controller.Instance._stage <= 80)
        {
            this._maxGourmet = (int)(GameConfig.MaxGourmetValues[level] * 0.6f);
        }
        else
        {
            this._maxGourmet = (int)(GameConfig.MaxGourmetValues[level] * 0.4f);
        }
    }

    /// <summary>
    /// Shows the angry texture through the property block. Clearing the block removes the override,
    /// so the shared material's texture, set to the normal texture in Spawn, shows again.
    /// </summary>
    private void SetAngryTexture(bool isAngry)
    {
        if (isAngry == true)
        {
            materialBlock.SetTexture("_MainTex", _body_TextureAngry);
            _meshRenderer.SetPropertyBlock(materialBlock);
        }
        else
        {
            materialBlock.Clear();
            _meshRenderer.SetPropertyBlock(materialBlock);
        }
    }

    /// <summary>
    /// Reinitialises a pooled mob on a cell and starts it hidden underground. A call while the mob
    /// is already active returns at once; Release clears that flag. It resets every per-life flag
    /// and counter and creates the walk effects once per pooled object. It ends with
    /// SpawnHoleEffect and ChangeState(None), after which Update drives the None, Hide, ComeOut
    /// sequence.
    /// </summary>
    public void Spawn(MapSaveUnit map, MapKind mapKind)
    {
        if (this._isActive == true)
        {
            return;
        }

        this._isActive = true;
        this.currentMapUnit = map;
        this.nextMapUnit = map;
        this.colliderMapUnits = new List<MapSaveUnit>();
        this._body_TextureNormal = GameResources.GetMobTexture(_info.attackType, (int)mapKind + 1);
        this.SetAngryTexture(false);
        // sharedMaterial is shared by every renderer using that material, so the normal texture
        // set here applies to all of them. The per-mob angry look goes through the property block
        // instead.
        this._meshRenderer.sharedMaterial.mainTexture = this._body_TextureNormal;

        _maxIntelligence = GameConfig.MaxIntelligenceValues[0];
        SetMaxGourmet(0);

        // Applies whatever party state is current, so a mob spawned during party time starts at
        // half scale.
        if (GamePlayManager.Instance.isPartyTime)
        {
            this.SetPartyMode(true);
        }
        else
        {
            this.SetPartyMode(false);
        }

        this._isDying = false;
        this._hasEmerged = false;
        this.isClimbing = false;
        this._isStupid = false;
        this._canBeStupid = true;
        this._moveTime = 0;
        this._speed = this._info.speed;
        // Random.Range with ints excludes the upper bound. With a maximum of 20, the starting
        // charge is 0 to 14, at least five short of attacking.
        this._gourmet = UnityEngine.Random.Range(0, this._maxGourmet - 5);
        this._intelligence = UnityEngine.Random.Range(0, this._maxIntelligence - 5);
        this._targetMapUnit = null;
        this.findCount = 0;
        this._speedState = Mob_Controller.SpeedState.Normal;
        this._normalMoveLimit = CharacterUnlockRules.NormalMoveLimit;
        this._targetingBox = null;
        this._targetGroundHoney = null;
        this.isSmartMob = false;
        this._isMuddy = false;
        this._isInvincible = false;
        this._ignoredUser = null;
        this._doObstacleMud = false;
        this._isSlowed = false;
        this._animator.SetFloat(StringKeys.SpeedKey, 1.0f);
        this._mobCondition = MobCondition.Normal;
        this._beforeMobCondition = MobCondition.Normal;

        if (this._info.attackType == MobAttackType.Normal)
        {
            this._climbChooseDelay = 0.5f;
        }
        else
        {
            this._climbChooseDelay = 0;
        }

        // Starts below the cell at the hide offset so that the ComeOut lerp can raise the mob.
        this._transform.localPosition = this.currentMapUnit.position + this._hideOffset;

        this._walkDirections = new List<Direction>();

        if (this._particleEffect_Walk == null)
        {
            this.effect = GameResources.SpawnFromPool(this.KEY_EFFECT_WALK);
            this.effect.transform.parent = base.gameObject.transform;
            this.effect.transform.localPosition = new Vector3(0, -1.0f, 0);
            this._particleEffect_Walk = this.effect.GetComponent<ParticleEffect_Controller>();
            this.effect = null;
        }

        // Returns a mud effect left over from a previous life, since _isMuddy is reset just above.
        if (this._particleEffect_MudDrop != null)
        {
            this._particleEffect_MudDrop.ReleaseToPool();
            this._particleEffect_MudDrop = null;
        }

        if (this._info.attackType == MobAttackType.MoveAndPushBox && this._particleEffect_WalkFast == null)
        {
            this.effect = GameResources.SpawnFromPool(this.KEY_EFFECT_WALK_FAST);
            this.effect.transform.parent = base.gameObject.transform;
            this.effect.transform.localPosition = new Vector3(0, -1.0f, 0);
            this._particleEffect_WalkFast = this.effect.GetComponent<ParticleEffect_Controller>();
            this.effect = null;
        }

        // A spawn cell already covered by a box or a user is reported to GamePlayManager as a
        // kill, with the UI count lowered by one. The Hide logic adds the mob back once the cell
        // clears.
        if (this.currentMapUnit.mapBox > 0 || this.currentMapUnit.userOn > 0)
        {
            this._isMapFree = false;
            GamePlayManager.Instance.OnMobKilled();
            GamePlayManager.Instance.UpdateMobCountUi(-1);
        }
        else
        {
            this._isMapFree = true;
        }

        if (this._effect_ExclamationMark != null)
        {
            this._effect_ExclamationMark.ReturnToPool();
            this._effect_ExclamationMark.transform.localScale = Vector3.one;
            this._effect_ExclamationMark = null;
        }

        if (GamePlayManager.Instance.gameStart)
        {
            this._appearanceDelay = 2.0f;
        }
        else
        {
            this._appearanceDelay = 0.0f;
        }

        // ChangeState ignores a request for the current state. A fresh pooled mob whose state is
        // already None therefore skips None's entry work, but Hide's entry sets _arriveTime from
        // _appearanceDelay anyway.
        this.SpawnHoleEffect();
        this._moveDirection = Direction.Down;
        this.AimDirection();
        this.ChangeState(MobState.None);
    }

    /// <summary>
    /// Adds a cell to the occupancy list and raises its mobOn once; a cell already listed is
    /// ignored, so the Move and climb code can call this every frame. An obstacle cell slows the
    /// mob and cancels any pending mud recovery. An obstacle value of 5 or more also makes it muddy
    /// and adds a mud-drop effect. A clean cell entered while muddy keeps the slow.
    /// </summary>
    public void EnterUnit(MapSaveUnit unit)
    {
        if (this.colliderMapUnits.Contains(unit) == false)
        {
            unit.mobOn += 1;
            this.colliderMapUnits.Add(unit);
            
            if (unit.obstacle > 0)
            {
                this._doObstacleMud = false;
                StopCoroutine(DO_OBSTACLE_MUD_COROUTINE);
                this._isSlowed = true;
                if (this._isMuddy == false && unit.obstacle >= 5)
                {
                    this._isMuddy = true;
                    if (this._particleEffect_MudDrop == null)
                    {
                        this.effect = GameResources.SpawnFromPool(this.KEY_EFFECT_MUD_DROP);
                        this.effect.transform.parent = base.gameObject.transform;
                        this.effect.transform.localPosition = new Vector3(0, -0.5f, 0);
                        this._particleEffect_MudDrop = this.effect.GetComponent<ParticleEffect_Controller>();
                    }
                }
            }
            else if (this._isMuddy == true)
            {
                this._isSlowed = true;
            }
        }
    }

    /// <summary>
    /// Drops every listed cell except the given one, lowering mobOn for each. The index steps back
    /// after each removal so the next element is not skipped. It does not add the given cell, so
    /// callers run EnterUnit first. Afterwards the slow follows the kept cell: an obstacle keeps
    /// it, leaving mud starts the five-second DoObstacleMud timer once, and a clean cell with no
    /// timer running clears it.
    /// </summary>
    public void KeepOnlyUnit(MapSaveUnit unit)
    {
        for (int i = 0; i < colliderMapUnits.Count; i++)
        {
            if (colliderMapUnits[i] != unit)
            {
                colliderMapUnits[i].mobOn -= 1;
                colliderMapUnits.Remove(colliderMapUnits[i]);
                i--;
            }
        }

        if (unit.obstacle > 0)
        {
            this._isSlowed = true;
            if (unit.obstacle >= 5)
            {
                this._isMuddy = true;
            }
        }
        else if (this._isMuddy == true && this._doObstacleMud == false)
        {
            StopCoroutine(DO_OBSTACLE_MUD_COROUTINE);
            StartCoroutine(DO_OBSTACLE_MUD_COROUTINE);
        }
        else if (this._doObstacleMud == false)
        {
            this._isSlowed = false;
        }
    }

    /// <summary>
    /// Keeps a muddy mob slowed for five seconds after it steps onto clean ground, then clears mud
    /// and slow and returns the drop effect. EnterUnit stops it by name when the mob enters another
    /// obstacle cell. The _doObstacleMud flag stops KeepOnlyUnit from restarting it on every frame
    /// of the wait.
    /// </summary>
    private IEnumerator DoObstacleMud()
    {
        if (this._particleEffect_MudDrop == null)
        {
            this.effect = GameResources.SpawnFromPool(this.KEY_EFFECT_MUD_DROP);
            this.effect.transform.parent = base.gameObject.transform;
            this.effect.transform.localPosition = new Vector3(0, -0.5f, 0);
            this._particleEffect_MudDrop = this.effect.GetComponent<ParticleEffect_Controller>();
        }

        this._doObstacleMud = true;        
        yield return new WaitForSeconds(5.0f);        
        this._isMuddy = false;
        this._isSlowed = false;
        this._doObstacleMud = false;
                
        if (this._particleEffect_MudDrop != null)
        {
            this._particleEffect_MudDrop.ReleaseToPool();
            this._particleEffect_MudDrop = null;
        }
    }

    /// <summary>
    /// Withdraws this mob from every cell it counted toward and clears the slow. It is used when
    /// the mob dies, is pushed or goes back into hiding, since a mob off the board must not keep
    /// mobOn raised.
    /// </summary>
    public void ClearUnits()
    {
        for (int i = 0; i < colliderMapUnits.Count; i++)
        {            
            colliderMapUnits[i].mobOn -= 1;            
        }

        colliderMapUnits.Clear();
        this._isSlowed = false;
    }

    public bool IsOnUnit(MapSaveUnit unit)
    {        
        return colliderMapUnits.Contains(unit);        
    }

    /// <summary>
    /// Returns true as soon as any given cell is one this mob occupies; an empty list gives false.
    /// </summary>
    public bool IsOnAnyUnit(List<MapSaveUnit> units)
    {
        for (int i = 0; i < units.Count; i++)
        {
            if (colliderMapUnits.Contains(units[i]) == true)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Entering party mode halves the scale and stops following the user; leaving it restores the
    /// scale. The climb code sets localScale directly, so it reapplies the half scale on its own.
    /// </summary>
    public void SetPartyMode(bool isStatus)
    {
        this._isPartyTime = isStatus;
        if (isStatus == true)
        {
            if (this._followUser != null)
            {
                this._followUser.RemoveFollowMob(this);
                this._followUser = null;
            }

            this._transform.localScale = _scaleNormal * 0.5f;            
        }
        else
        {
            this._transform.localScale = _scaleNormal;
        }
    }

    /// <summary>
    /// Neither adder clamps, so a counter can pass its maximum; the ready checks use &gt;= and
    /// still pass.
    /// </summary>
    public void AddAttackCharge(int add)
    {
        this._gourmet += add;
    }

    public void AddAttackCounter(int add)
    {
        this._intelligence += add;
    }

    public bool IsClimbReady()
    {
        if (this._intelligence >= this._maxIntelligence)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Normal-type mobs never report charge ready, so these checks never send them into Attack.
    /// </summary>
    public bool IsChargeReady()
    {
        if (this._info.attackType != MobAttackType.Normal && this._gourmet >= this._maxGourmet)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Fills _walkDirections with each neighbour that has no box and whose ground is not 1. Loop
    /// values map to shifts: 1 right, -1 left, 2 up, -2 down. The value itself is cast to
    /// Direction, so other code relies on opposite directions summing to 0. A shift that returns
    /// the same cell counts as the map edge, and the i != 0 test skips the 0 pass.
    /// </summary>
    public void ScanWalkDirections()
    {
        this._walkDirections.Clear();
        this._searchMapUnit = this.currentMapUnit;
        for (int i = -2; i <= 2; i++)
        {
            if (i == 1)
            {
                this._searchMapUnit = MapData_Controller.Instance.ShiftUnitRight(this.currentMapUnit, 1);
            }
            else if (i == -1)
            {
                this._searchMapUnit = MapData_Controller.Instance.ShiftUnitLeft(this.currentMapUnit, 1);
            }
            else if (i == 2)
            {
                this._searchMapUnit = MapData_Controller.Instance.ShiftUnitUp(this.currentMapUnit, 1);
            }
            else if (i == -2)
            {
                this._searchMapUnit = MapData_Controller.Instance.ShiftUnitDown(this.currentMapUnit, 1);
            }

            if (this._searchMapUnit != this.currentMapUnit && i != 0 && this._searchMapUnit.mapBox == 0 && this._searchMapUnit.ground != 1)
            {
                this._walkDirections.Add((Direction)i);
            }
        }
    }
    
    /// <summary>
    /// Called by the attack animation at its hit moment. A cooldown still pending from Attack is
    /// replaced by one timed from this moment: 3 s for Shoot, 2 s for PushBox, 1 s otherwise. The
    /// type's action runs only if the mob is still in Attack. It then sets _arriveTime and switches
    /// to Wait, so UpdateWait leads back to Move.
    /// </summary>
    [Obfuscator.Attribute.DoNotRename]
    public void Attack_AnimationEvent()
    {
        if (IsInvoking(READY_TO_ATTACK_CALLBACK) == true)
        {
            CancelInvoke(READY_TO_ATTACK_CALLBACK);
            if (this._info.attackType == MobAttackType.Shoot)
            {
                Invoke(READY_TO_ATTACK_CALLBACK, 3.0f);
            }
            else if (this._info.attackType == MobAttackType.PushBox)
            {
                Invoke(READY_TO_ATTACK_CALLBACK, 2.0f);
            }
            else
            {
                Invoke(READY_TO_ATTACK_CALLBACK, 1.0f);
            }
        }

        this._animator.SetFloat(StringKeys.SpeedKey, 1.0f);
        if (this._state != MobState.Attack)
        {
            return;
        }

        if (this._info.attackType == MobAttackType.MoveAndPushBox)
        {            
            // For MoveAndPushBox, an empty target cell starts a sprint at double animation speed
            // after a 0.1 s wait. A box in the target is pushed and the mob returns to normal
            // speed, waiting 0.3 s when angry or 0.5 s otherwise.
            if (this._targetMapUnit != null)
            {
                if (this._targetMapUnit.mapBox == 0)
                {
                    this._speedState = SpeedState.Faster;
                    this._animator.SetFloat(StringKeys.SpeedKey, 2.0f);
                    this._arriveTime = 0.1f;
                    this.ChangeState(MobState.Wait);
                }
                else
                {
                    this._targetBox = MapData_Controller.Instance.FindBoxAt(this._targetMapUnit);
                    this._targetBox.PushBox(this._moveDirection, false, 3, false, 0, false);
                    SoundManager.Instance.PlayEffect(List_EffectSound.MobPush);
                    this._targetBox = null;
                    this._speedState = SpeedState.Normal;
                    this._animator.SetFloat(StringKeys.SpeedKey, 1.0f);
                    if (this._mobCondition == MobCondition.Angry)
                    {
                        this._arriveTime = 0.3f;
                    }
                    else
                    {
                        this._arriveTime = 0.5f;
                    }
                    this.ChangeState(MobState.Wait);
                }
            }
            else
            {
                this.ChangeState(MobState.ChooseDirection);
            }
        }
        else if (this._info.attackType == MobAttackType.PushBox)
        {
            // PushBox starts the pooled attack machine along its heading. After the wait it walks
            // on only if the cell ahead has no box; otherwise it idles and chooses again.
            this.effect = GameResources.SpawnFromPool(this.KEY_EFFECT_ATTACK_MACHINE);
            this.effect.GetComponent<StagBeetleAttackMachine>().StartAttack(4, this._moveDirection, this._targetMapUnit);

            if (this._mobCondition == MobCondition.Angry)
            {
                this._arriveTime = 0.5f;
            }
            else
            {
                this._arriveTime = 1.0f;
            }
            if (CharacterUnlockRules.GetNeighborUnit(this.currentMapUnit, this._moveDirection).mapBox == 0)
            {
                this.ChangeState(MobState.Wait);
            }
            else
            {
                this.ChangeState(MobState.Idle);
            }
        }
        else if (this._info.attackType == MobAttackType.Shoot)
        {
            this.ShootBullet(this._moveDirection, this.currentMapUnit);
            SoundManager.Instance.PlayEffect(List_EffectSound.MobShoot);

            if (this._mobCondition == MobCondition.Angry)
            {
                this._arriveTime = 0.2f;
            }
            else
            {
                this._arriveTime = 0.5f;
            }
            this.ChangeState(MobState.Wait);
        }
        else
        {            
            this._arriveTime = 0.2f;
            this.ChangeState(MobState.Wait);
        }
    }

    /// <summary>
    /// Fires a pooled bullet from shotTransform at speed 8 along the given direction from the given
    /// cell and registers it in the map's bullet list. A failed pool spawn or a missing component
    /// skips the shot.
    /// </summary>
    private void ShootBullet(Direction direction, MapSaveUnit unit)
    {
        this.effect = GameResources.SpawnFromPool(StringKeys.Bullet);
        if (this.effect != null)
        {

            this.effect.transform.position = this.shotTransform.position;
            Bullet_Controller bullet = this.effect.GetComponent<Bullet_Controller>();
            if (bullet != null)
            {
                bullet.Fire(8.0f, direction, unit);
                MapData_Controller.Instance.bullets.Add(bullet);
            }
            this.effect = null;
        }
    }

    /// <summary>
    /// Used by the Shoot scan. If the gate is open, it closes it, schedules a 3 s fallback reopen,
    /// empties the charge and plays the attack clip at a speed set by anger (10) or by type.
    /// Attack_AnimationEvent resolves the hit. If the gate is shut, it empties the charge and walks
    /// on.
    /// </summary>
    private void Attack()
    {
        if (this._readyToAttack == true)
        {
            this._readyToAttack = false;
            if (IsInvoking(READY_TO_ATTACK_CALLBACK) == true)
            {
                CancelInvoke(READY_TO_ATTACK_CALLBACK);
            }
            Invoke(READY_TO_ATTACK_CALLBACK, 3.0f);
            this._gourmet = 0;
            if (this._mobCondition == MobCondition.Angry)
            {
                this._animator.SetFloat(StringKeys.SpeedKey, 10.0f);
            }
            else if (this._info.attackType == MobAttackType.PushBox)
            {
                this._animator.SetFloat(StringKeys.SpeedKey, 1.0f * CharacterUnlockRules.PushBoxAttackSpeed);
            }
            else if (this._info.attackType == MobAttackType.Shoot)
            {
                this._animator.SetFloat(StringKeys.SpeedKey, 1.0f * CharacterUnlockRules.ShootAttackSpeed);
            }
            else
            {
                this._animator.SetFloat(StringKeys.SpeedKey, 1.0f * CharacterUnlockRules.DefaultAttackSpeed);
            }
            // The State integer is written only when it differs, but Play restarts the clip every
            // time, so back-to-back attacks replay from the start.
            if (this._animator.GetInteger(StringKeys.State) != ANIM_INDEX_ATTACK)
            {
                this._animator.SetInteger(StringKeys.State, ANIM_INDEX_ATTACK);
            }
            this._animator.Play(KEY_ANIMATION_ATTACK);
        }
        else
        {
            this._gourmet = 0;
            this.ChangeState(MobState.Move);
        }
    }

    /// <summary>
    /// Same start-up as the other overload, but it records the target for Attack_AnimationEvent. It
    /// also proceeds with the gate shut when the mob has no walkable neighbour, so a boxed-in mob
    /// can still push its way out. When it cannot attack it goes to ChooseDirection instead of
    /// Move.
    /// </summary>
    private void Attack(MapSaveUnit map)
    {
        if (this._readyToAttack == true || this._walkDirections.Count == 0)
        {       
            this._targetMapUnit = map;
            this._readyToAttack = false;
            if (IsInvoking(READY_TO_ATTACK_CALLBACK) == true)
            {
                CancelInvoke(READY_TO_ATTACK_CALLBACK);
            }
            Invoke(READY_TO_ATTACK_CALLBACK, 3.0f);
            this._gourmet = 0;
            if (this._mobCondition == MobCondition.Angry)
            {
                this._animator.SetFloat(StringKeys.SpeedKey, 10.0f);
            }
            else if (this._info.attackType == MobAttackType.PushBox)
            {
                this._animator.SetFloat(StringKeys.SpeedKey, 1.0f * CharacterUnlockRules.PushBoxAttackSpeed);
            }
            else if (this._info.attackType == MobAttackType.Shoot)
            {
                this._animator.SetFloat(StringKeys.SpeedKey, 1.0f * CharacterUnlockRules.ShootAttackSpeed);
            }
            else
            {
                this._animator.SetFloat(StringKeys.SpeedKey, 1.0f * CharacterUnlockRules.DefaultAttackSpeed);
            }
            if (this._animator.GetInteger(StringKeys.State) != ANIM_INDEX_ATTACK)
            {
                this._animator.SetInteger(StringKeys.State, ANIM_INDEX_ATTACK);
            }
            this._animator.Play(KEY_ANIMATION_ATTACK);
        }
        else
        {                 
            this._gourmet = 0;
            this.ChangeState(MobState.ChooseDirection);
        }
    }

    /// <summary>
    /// Runs only while active. Outside the gameplay scene the mob runs at once; inside it waits for
    /// gameStart, because &amp;&amp; binds before ||. After that, unless the mob is hidden, dead,
    /// pushed or in party time, it catches up with global party and angry modes. Starting party
    /// mode returns early, and a mob climbing up or down is not made angry until the climb ends.
    /// </summary>
    private void Update()
    {

        if (_isActive == true)
        {
            if (GamePlayManager.Instance.isGamePlayScene == false || GamePlayManager.Instance.gameStart == true && this._isActive == true)
            {
                if (this._isInvincible == true)
                {
                    this.UpdateCondition();
                }
                else
                {
                    this.UpdateState();
                }

                if (this._isPartyTime == false && this._state != MobState.Hide && this._state != MobState.Dead && this._state != MobState.Pushed)
                {
                    if (this._isPartyTime == false && GamePlayManager.Instance.isPartyTime == true)
                    {
                        this.SetPartyMode(true);
                        return;
                    }

                    if (this._state == MobState.ClimbBox)
                    {
                        if (this._climbState == ClimbState.ClimbUp || this._climbState == ClimbState.ClimbDown)
                        {
                            return;
                        }
                    }

                    if (this._mobCondition == MobCondition.Normal && this._state != MobState.ComeOut && GamePlayManager.Instance.mobCondition != MobCondition.Normal && GamePlayManager.Instance.State == GameState.Game_Play)
                    {
                        this.StartAngryMode();
                    }
                }
            }

        }
    }

    /// <summary>
    /// Advances the stun or angry timer. On expiry the mob leaves invincibility, drops the matching
    /// effect and restores _beforeMobCondition. For anger that value is Angry, so an angry mob
    /// stays angry and only the two-second freeze ends. States with no movement of their own
    /// restart from Idle after one second.
    /// </summary>
    private void UpdateCondition()
    {
        this._conditionTime += Time.deltaTime;
        if (this._conditionTime >= this._stunDuration)
        {
            this._isInvincible = false;            
            if (this._mobCondition == MobCondition.Stun && this.effect_Stun != null)
            {
                this.effect_Stun.ReturnToPool();
                this.effect_Stun = null;
            }
            if (this._mobCondition == MobCondition.Angry && this._particleEffect_Angry != null)
            {
                this._particleEffect_Angry.StopAndRelease();
                this._particleEffect_Angry = null;
            }
            
            this._mobCondition = this._beforeMobCondition;            

            if (this._state == MobState.ComeOut || this._state == MobState.Attack || (this._state == MobState.ClimbBox && !this.isClimbing))
            {
                this._arriveTime = 1.0f;
                this.ChangeState(MobState.Idle);
            }
        }

        if (this._state == MobState.ClimbBox)
        {
            // While stunned or angry, UpdateState does not run, so this handles boxes vanishing
            // from under a climbing mob. It drops the mob to whichever of its two cells is empty.
            // A drop forced mid-climb (isForcedDrop true) adds a 3-second stun.
            if (this.colliderMapUnits.Find(x => x.mapBox <= 0) != null)
            {
                // Different current and next cells mean the mob is between them. It returns to
                // whichever of the two has lost its box and still holds its occupancy. ClimbUp or
                // None back onto the start cell, and FallDown or ClimbDown onto the target, count
                // as normal landings; any other sub-state is a forced drop.
                if (this.nextMapUnit != this.currentMapUnit)
                {
                    if (this.IsOnUnit(this.currentMapUnit) == true && this.currentMapUnit.mapBox <= 0)
                    {
                        if (this._climbState == ClimbState.ClimbUp || this._climbState == ClimbState.None)
                        {
                            this.isClimbing = false;
                            this._transform.localPosition = this.currentMapUnit.position;
                            this.nextMapUnit = this.currentMapUnit;
                            if (this._isPartyTime == true)
                            {
                                this._transform.localScale = _scaleNormal * 0.5f;
                            }
                            else
                            {
                                this._transform.localScale = _scaleNormal;
                            }
                            if (this._mobCondition != MobCondition.Stun)
                            {
                                this.FinishClimb(this.currentMapUnit, false);
                            }
                        }
                        else
                        {
                            this.FinishClimb(this.currentMapUnit, true);
                        }
                    }
                    else if (this.IsOnUnit(this.nextMapUnit) == true && this.nextMapUnit.mapBox <= 0)
                    {
                        // FallDown or ClimbDown onto an emptied target only repositions the mob
                        // and leaves ClimbBox running, so UpdateClimbBox finishes the landing once
                        // the condition ends.
                        if (this._climbState == ClimbState.FallDown || this._climbState == ClimbState.ClimbDown)
                        {
                            this.isClimbing = false;
                            this._transform.localPosition = this.nextMapUnit.position;
                            this.currentMapUnit = this.nextMapUnit;
                            if (this._isPartyTime == true)
                            {
                                this._transform.localScale = _scaleNormal * 0.5f;
                            }
                            else
                            {
                                this._transform.localScale = _scaleNormal;
                            }
                        }
                        else
                        {
                            this.FinishClimb(this.nextMapUnit, true);
                        }
                    }
                }
                else
                {
                    // Equal cells mean the mob stands on top of a box. If that box is gone the mob
                    // drops where it is, as a forced drop unless it was in FallDown, ClimbDown,
                    // ClimbUp or None.
                    if (this.currentMapUnit.mapBox <= 0)
                    {
                        if (this._climbState == ClimbState.FallDown || this._climbState == ClimbState.ClimbDown || this._climbState == ClimbState.ClimbUp || this._climbState == ClimbState.None)
                        {
                            if (this._isPartyTime == true)
                            {
                                this._transform.localScale = _scaleNormal * 0.5f;
                            }
                            else
                            {
                                this._transform.localScale = _scaleNormal;
                            }
                            if (this._mobCondition != MobCondition.Stun)
                            {
                                this.FinishClimb(this.currentMapUnit, false);
                            }
                        }
                        else
                        {
                            this.FinishClimb(this.currentMapUnit, true);
                        }
                    }
                }
            }
        }   
    }

    /// <summary>
    /// Ends a climb on the given cell. It clears climbing and invincibility, restores scale, lines
    /// up current and next, and goes to Idle for one second. The stun comes after ChangeState so
    /// the stun animation overrides the idle one set there. Existing stun and angry effects are
    /// removed first, so ApplyStun spawns a fresh stun effect.
    /// </summary>
    private void FinishClimb(MapSaveUnit map, bool isForcedDrop)
    {
        this.isClimbing = false;
        this._isInvincible = false;
        this._transform.localPosition = map.position;
        if (this._isPartyTime == true)
        {
            this._transform.localScale = _scaleNormal * 0.5f;
        }
        else
        {
            this._transform.localScale = _scaleNormal;
        }
        // When the given cell is the current one, next snaps back to it. Otherwise the mob is
        // taken to be landing on nextMapUnit, which is the cell the callers pass.
        if (this.currentMapUnit == map)
        {
            this.nextMapUnit = this.currentMapUnit;
        }
        else
        {
            this.currentMapUnit = this.nextMapUnit;
        }
        this._arriveTime = 1.0f;
        this.ChangeState(MobState.Idle);

        if (this.effect_Stun != null)
        {
            this.effect_Stun.ReturnToPool();
            this.effect_Stun = null;
        }
        
        if (this._particleEffect_Angry != null)
        {
            this._particleEffect_Angry.StopAndRelease();
            this._particleEffect_Angry = null;
        }

        if (isForcedDrop == true)
        {
            this.ApplyStun(3.0f);
        }
    }

    /// <summary>
    /// Swaps between angry and normal textures every 0.3 s while the mob is invincible. It starts
    /// with angry, because the sign flips from 1 to -1 first. A two-second angry window gives about
    /// seven swaps. When the window ends it leaves the angry texture on, matching the condition
    /// that UpdateCondition keeps.
    /// </summary>
    private IEnumerator DoingAngryEffect()
    {
        this._blinkSign = 1;
        this._changeRateTime = 0.3f;
        while (this._isInvincible == true)
        {
            this._blinkSign *= -1;
            if (this._blinkSign < 0)
            {
                this.SetAngryTexture(true);
            }
            else
            {
                this.SetAngryTexture(false);
            }
            yield return new WaitForSeconds(this._changeRateTime);
        }

        this.SetAngryTexture(true);
    }

    /// <summary>
    /// Switches the mob to Angry with a two-second invincible window, raises the counter thresholds
    /// to level 1, and restarts the angry particle and the blinking coroutine. A mob still rising
    /// out of its hole is snapped onto its cell and its dig effects removed. UpdateState, which
    /// would otherwise finish the rise, does not run while the mob is invincible.
    /// </summary>
    private void StartAngryMode()
    {
        if (this._state == MobState.ComeOut && this._hasEmerged == false)
        {
            if (this._effect_Hole != null)
            {
                this._effect_Hole.ReturnToPool();
                this._effect_Hole = null;
            }

            if (this.effect_DigHole != null)
            {                
                this.effect_DigHole.ReleaseToPool();
                this.effect_DigHole = null;
            }

            this._transform.localPosition = this.currentMapUnit.position;            
        }

        // Both the current and the saved condition become Angry, so the restore in UpdateCondition
        // keeps the mob angry after the window closes.
        this._mobCondition = MobCondition.Angry;
        this._beforeMobCondition = MobCondition.Angry;
        this._maxIntelligence = GameConfig.MaxIntelligenceValues[1];
        this._maxGourmet = GameConfig.MaxGourmetValues[1];
        SetMaxGourmet(1);
        SoundManager.Instance.PlayUniqueEffect(List_EffectSound.MobAngry);
        this._animator.SetFloat(StringKeys.SpeedKey, 1.0f);
        if (this._animator.GetInteger(StringKeys.State) != ANIM_INDEX_IDLE)
        {
            this._animator.SetInteger(StringKeys.State, ANIM_INDEX_IDLE);
        }

        this._conditionTime = 0.0f;
        this._stunDuration = 2.0f;
        this._isInvincible = true;
        if (this._particleEffect_Angry == null)
        {
            this.effect = GameResources.SpawnFromPool(this.KEY_MOB_ANGRY_EFFECT);
            this.effect.transform.position = this._transform.position + this.OFFSET_EFFECT_POSITION;
            this._particleEffect_Angry = this.effect.GetComponent<ParticleEffect_Controller>();
            this.effect = null;
        }

        this._particleEffect_Angry.PlayEffect();
        StopCoroutine(this.DO_ANGRY_EFFECT_COROUTINE);
        StartCoroutine(this.DO_ANGRY_EFFECT_COROUTINE);
    }

	/// <summary>
	/// Enters the Ceremony state, which restores normal scale, faces the mob down and plays the
	/// ceremony animation. UpdateState has no branch for it, so the mob stays put.
	/// </summary>
	public void Ceremony()
	{
		this.ChangeState(MobState.Ceremony);
	}

    /// <summary>
    /// Freezes the mob for duration seconds. Walk and angry effects stop, an emerging mob is
    /// snapped onto its cell, and UpdateCondition takes over. A stun during a stun keeps the first
    /// recorded prior condition and restarts the timer with the new duration instead of adding to
    /// it. A 1 s stun landing 2 s into a 3 s stun therefore ends one second later.
    /// </summary>
    public void ApplyStun(float duration)
    {
        if (this._animator != null)
        {
            this._animator.SetFloat(StringKeys.SpeedKey, 1.0f);
        }

        if (this._particleEffect_Walk != null && this._particleEffect_Walk.IsPlaying())
        {
            this._particleEffect_Walk.StopAndRelease();
        }
        if (this._particleEffect_WalkFast != null && this._particleEffect_WalkFast.IsPlaying())
        {
            this._particleEffect_WalkFast.StopAndRelease();
        }

        if (this._particleEffect_Angry != null)
        {
            this._particleEffect_Angry.StopAndRelease();
            this._particleEffect_Angry = null;
        }

        if (this._state == MobState.ComeOut)
        {
            if (this._effect_Hole != null)
            {
                this._effect_Hole.ReturnToPool();
                this._effect_Hole = null;
            }

            if (this.effect_DigHole != null)
            {
                this.effect_DigHole.ReleaseToPool();
                this.effect_DigHole = null;
            }

            this._transform.localPosition = this.currentMapUnit.position;            
        }

        this._isInvincible = true;
        if (this._mobCondition != MobCondition.Stun)
        {
            this._beforeMobCondition = this._mobCondition;
            this._mobCondition = MobCondition.Stun;
        }

        if (this._animator.GetInteger(StringKeys.State) != ANIM_INDEX_STUN)
        {
            this._animator.SetInteger(StringKeys.State, ANIM_INDEX_STUN);
        }

        if (this.effect_Stun == null)
        {
            this.effect = GameResources.SpawnFromPool(this.KEY_MOB_STUN_EFFECT);
            this.effect.transform.position = this._transform.position + this.OFFSET_EFFECT_POSITION;
            this.effect_Stun = this.effect.GetComponent<PoolObject_Controller>();
            this.effect = null;
        }

        this._conditionTime = 0.0f;
        this._stunDuration = duration;

    }

    /// <summary>
    /// Acts only on a real change: it records the previous state, then performs the new state's
    /// entry work. Several entries call methods that may call ChangeState again, such as
    /// ChooseDirection and the Attack scan. The state can therefore move on again before this call
    /// returns.
    /// </summary>
    public void ChangeState(MobState state)
    {
        if (this._state != state)
        {
            this._beforeState = this._state;
            this._state = state;

            // Walk particles stop except in the four walking states, where UpdateState's Move
            // branch decides whether they play.
            if (_state != MobState.Move && _state != MobState.Wait && _state != MobState.ChooseDirection && _state != MobState.Idle)
            {
                if (this._particleEffect_Walk != null && this._particleEffect_Walk.IsPlaying())
                {
                    this._particleEffect_Walk.StopAndRelease();
                }
                if (this._particleEffect_WalkFast != null && this._particleEffect_WalkFast.IsPlaying())
                {
                    this._particleEffect_WalkFast.StopAndRelease();
                }
            }

            // Leaving ClimbBox by any route ends climbing, so climb-only checks elsewhere stop
            // firing.
            if (this._beforeState == MobState.ClimbBox && this.isClimbing == true)
            {                
                this.isClimbing = false;
            }

            // None shows the hidden animation and only waits; UpdateState moves it on to Hide once
            // the game allows.
            if (this._state == MobState.None)
            {                
                this._stateTime = 0.0f;
                this._animator.SetFloat(StringKeys.SpeedKey, 1.0f);
                this._animator.SetInteger(StringKeys.State, ANIM_INDEX_HIDE);
                this._arriveTime = this._appearanceDelay;
            }
            else if (this._state == MobState.StopAndIdle)
            {        
                this._animator.SetFloat(StringKeys.SpeedKey, 1.0f);
                if (this._animator.GetInteger(StringKeys.State) != ANIM_INDEX_IDLE)
                {
                    this._animator.SetInteger(StringKeys.State, ANIM_INDEX_IDLE);
                }
            }
            else if (this._state == MobState.Hide)
            {
                this._transform.localPosition = this.currentMapUnit.position + _hideOffset;
                if (this._animator.GetInteger(StringKeys.State) != ANIM_INDEX_HIDE)
                {
                    this._animator.SetInteger(StringKeys.State, ANIM_INDEX_HIDE);
                }
                this._arriveTime = this._appearanceDelay;
                this._stateTime = 0.0f;
            }
            else if (this._state == MobState.ComeOut)
            {
                this._stateTime = 0.0f;
                this._animator.SetInteger(StringKeys.State, ANIM_INDEX_COMEOUT);                
                if (this.effect_DigHole == null)
                {
                    this.effect = GameResources.SpawnFromPool(this.KEY_MOB_DIG_HOLE_EFFECT);
                    this.effect.transform.position = this.currentMapUnit.position - new Vector3(0.5f, 0.0f, 0.5f);
                    this.effect_DigHole = this.effect.GetComponent<SpriteAnimation>();
                }   
                
                this.EnterUnit(this.currentMapUnit);
                this.effect_DigHole.RestartPlay();
            }
            else if (this._state == MobState.Idle)
            {
                this._animator.SetFloat(StringKeys.SpeedKey, 1.0f);
                if (this._animator.GetInteger(StringKeys.State) != ANIM_INDEX_IDLE)
                {
                    this._animator.SetInteger(StringKeys.State, ANIM_INDEX_IDLE);
                }
                this._stateTime = 0.0f;
            }
            else if (this._state == MobState.Wait)
            {         
                this._animator.SetFloat(StringKeys.SpeedKey, 1.0f);
                if (this._animator.GetInteger(StringKeys.State) != ANIM_INDEX_IDLE)
                {
                    this._animator.SetInteger(StringKeys.State, ANIM_INDEX_IDLE);
                }
                this._stateTime = 0.0f;
            }
            else if (this._state == MobState.ChooseDirection)
            {
                if (this._animator.GetInteger(StringKeys.State) != ANIM_INDEX_IDLE)
                {
                    this._animator.SetInteger(StringKeys.State, ANIM_INDEX_IDLE);
                }
                // ChooseDirection does its work at once, and ChooseMoveDirection almost always
                // ends in another ChangeState.
                this.ChooseMoveDirection();
            }else if (this._state == MobState.Move)
            {                
                if (_animator.GetInteger(StringKeys.State) != ANIM_INDEX_MOVE)
                {
                    _animator.SetInteger(StringKeys.State, ANIM_INDEX_MOVE);
                }
                this._moveTime = 0;
                this.AimDirection();
                this.SetNextUnit();
            }
            else if (this._state == MobState.Dead)
            {        
                this._animator.SetFloat(StringKeys.SpeedKey, 1.0f);
                if (this._animator.GetInteger(StringKeys.State) != ANIM_INDEX_DEAD)
                {
                    this._animator.SetInteger(StringKeys.State, ANIM_INDEX_DEAD);
                }
                this._isDying = true;
                this.isClimbing = false;
                this._targetMapUnit = null;
                this._targetGroundHoney = null;
                if (this._followUser != null)
                {
                    this._followUser.RemoveFollowMob(this);
                    this._followUser = null;
                }
                
                MapData_Controller.Instance.mobs.Remove(this);
                this.effect = GameResources.SpawnFromPool(this.KEY_MOB_DIE_BLOOD_EFFECT);
                this.effect.transform.position = this._transform.position + new Vector3(0, 1.0f, 0);
                this.effect = null;
                this.effect = GameResources.SpawnFromPool(string.Format("DieAni_Mob_{0:00}", (int)this._info.attackType));
                DieAnimation_Controller die_animation = this.effect.GetComponent<DieAnimation_Controller>();
                die_animation.ApplyPropertyBlock(this.materialBlock);
                this.effect.transform.localScale = this.gameObject.transform.localScale;
                this.effect.transform.position = this.gameObject.transform.position;
                Direction corpseDirection;
                if (this._targetingBox == null)
                {
                    corpseDirection = (Direction)UnityEngine.Random.Range(0, 4);
                }
                else
                {
                    corpseDirection = this._targetingBox.MoveDirection;
                }
                
                if (corpseDirection == Direction.Left)
                {
                    this.effect.transform.position = this.gameObject.transform.position + new Vector3(1.0f, 0, 0);
                    this.effect.transform.localRotation = Quaternion.Euler(new Vector3(0, 90.0f, 0));
                }
                else if (corpseDirection == Direction.Right)
                {
                    this.effect.transform.position = this.gameObject.transform.position + new Vector3(-1.0f, 0, 0);
                    this.effect.transform.localRotation = Quaternion.Euler(new Vector3(0, -90.0f, 0));
                }
                else if (corpseDirection == Direction.Up)
                {
                    this.effect.transform.position = this.gameObject.transform.position + new Vector3(0, 0, -1.5f);
                    this.effect.transform.localRotation = Quaternion.Euler(new Vector3(0, 180.0f, 0));
                }
                else
                {
                    this.effect.transform.position = this.gameObject.transform.position + new Vector3(0, 0, 1.5f);
                    this.effect.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 0));
                }

                this.Release();

                GamePlayManager.Instance.OnMobKilled();
                GamePlayManager.Instance.UpdateMobCountUi(-1);
                // If GamePlayManager expects more mobs than there are mobs on free cells, a
                // reserve mob of the same type is spawned to make up the difference.
                if (GamePlayManager.Instance.GetMobCount() > MapData_Controller.Instance.mobs.FindAll(x => x.IsMapFree()).Count)
                {
                    MapData_Controller.Instance.SpawnReserveMob(this._info.attackType);
                }

                // This mob already left the mob list above, so the search finds only other angry
                // mobs. When none remain and music is playing, the bonus-time or stage music
                // returns.
                if (this._mobCondition == MobCondition.Angry && this._isPartyTime == false)
                {
                    if (MapData_Controller.Instance.mobs.Find(x => x.CurrentCondition == MobCondition.Angry) == null && SoundManager.Instance.audioSource_BGM.isPlaying)
                    {
                        if (this._isPartyTime == true)
                        {
                            SoundManager.Instance.PlayBGM(List_BGM.BGM_PartyTime, GamePlayManager.Instance.time_PartyTime);
                        }
                        else if (GamePlayManager.Instance.isBonusTime == true)
                        {
                            SoundManager.Instance.PlayBGM(List_BGM.BGM_BonusTime, GamePlayManager.Instance.time_BonusTime);
                        }
                        else
                        {
                            SoundManager.Instance.PlayBGM(GamePlayManager.Instance.bgmKind);
                        }
                    }
                }                
            }
            else if (this._state == MobState.Attack)
            {                
                if (this._isPartyTime == true)
                {
                    this.ChangeState(MobState.Move);                    
                }
                else
                {
                    this._stateTime = 0.0f;

                    if (this._info.attackType == MobAttackType.Shoot)
                    {
                        this._arriveTime = 2.0f;
                        this._isAttackSearch = true;
                        this._isBoxSearch = false;
                        base.StopCoroutine(this.CHECK_CLOSE_BOXS_COROUTINE);
                        base.StartCoroutine(this.CHECK_CLOSE_BOXS_COROUTINE);
                    }
                    else if (this._info.attackType == MobAttackType.PushBox)
                    {
                        this._arriveTime = 2.0f;
                        this._isAttackSearch = true;
                        this._isBoxSearch = true;
                        base.StopCoroutine(this.CHECK_CLOSE_BOXS_COROUTINE);
                        base.StartCoroutine(this.CHECK_CLOSE_BOXS_COROUTINE);
                    }
                    else if (this._info.attackType == MobAttackType.MoveAndPushBox)
                    {
                        this._arriveTime = 2.0f;
                        this._isAttackSearch = true;
                        this._isBoxSearch = true;
                        base.StopCoroutine(this.CHECK_CLOSE_BOXS_COROUTINE);
                        base.StartCoroutine(this.CHECK_CLOSE_BOXS_COROUTINE);
                    }
                }
            }
            else if (this._state == MobState.ClimbBox)
            {
                this._animator.SetFloat(StringKeys.SpeedKey, 1.0f);
                this._climbState = ClimbState.None;
                // _stateTime keeps a leftover below 1 and is reset only from 1 upward.
                // CheckCloseBoxes sets it to 0 when it picks a box.
                if (this._stateTime >= 1.0f)
                {
                    this._stateTime = 0.0f;
                }
                this._isAttackSearch = false;
                this._isBoxSearch = true;
                base.StopCoroutine(this.CHECK_CLOSE_BOXS_COROUTINE);
                base.StartCoroutine(this.CHECK_CLOSE_BOXS_COROUTINE);
            }
            else if (this._state == MobState.Pushed)
            {
                this._animator.SetFloat(StringKeys.SpeedKey, 1.0f);
                if (this._animator.GetInteger(StringKeys.State) != ANIM_INDEX_PUSHED)
                {
                    this._animator.SetInteger(StringKeys.State, ANIM_INDEX_PUSHED);
                }
            }
            else if (_state == MobState.Ceremony)
            {        
                this._transform.localScale = _scaleNormal;
                this._moveDirection = Direction.Down;
                this.AimDirection();
                this._animator.SetFloat(StringKeys.SpeedKey, 1.0f);
                if (this._animator.GetInteger(StringKeys.State) != ANIM_INDEX_CEREMONY)
                {
                    this._animator.SetInteger(StringKeys.State, ANIM_INDEX_CEREMONY);
                }
            }
        }

    }

    /// <summary>
    /// Deactivates the mob, returns its effects to their pools, and then returns the mob itself
    /// under its GameObject name. The walk effects are stopped but their references kept, so the
    /// next Spawn, which creates them only when null, reuses them.
    /// </summary>
    public void Release()
    {        
        this._isActive = false;
        if (this.effect_Stun != null)
        {
            this.effect_Stun.ReturnToPool();
            this.effect_Stun = null;
        }
        
        if (this._particleEffect_Angry != null)
        {
            this._particleEffect_Angry.ReleaseToPool();
            this._particleEffect_Angry = null;
        }

        if (this.effect_DigHole != null)
        {
            this.effect_DigHole.ReleaseToPool();
            this.effect_DigHole = null;
        }

        if (this._effect_Hole != null)
        {
            this._effect_Hole.ReturnToPool();
            this._effect_Hole = null;
        }

        if (this._particleEffect_Walk != null)
        {
            this._particleEffect_Walk.StopAndRelease();
        }

        if (this._particleEffect_WalkFast != null)
        {
            this._particleEffect_WalkFast.StopAndRelease();
        }

        if (this._effect_ExclamationMark != null)
        {
            this._effect_ExclamationMark.ReturnToPool();
            this._effect_ExclamationMark.transform.localScale = Vector3.one;
            this._effect_ExclamationMark = null;
        }

        if (this._particleEffect_MudDrop != null)
        {
            this._particleEffect_MudDrop.ReleaseToPool();
            this._particleEffect_MudDrop = null;
        }

        GameResources.ReturnToPool(base.gameObject.name, base.gameObject);
    }

    /// <summary>
    /// Per-frame work for the state machine, reached only while the mob is not invincible. None
    /// waits for the game to start, Hide counts down and tracks whether its cell is free, and
    /// ComeOut raises the mob. Move walks one cell, ClimbBox delegates to UpdateClimbBox, and
    /// Pushed follows the box. Idle and Wait are only timers.
    /// </summary>
    private void UpdateState()
    {
        if (this._state == MobState.None)
        {
            if (GamePlayManager.Instance.isGamePlayScene == false || GamePlayManager.Instance.gameStart == true)
            {
                ChangeState(MobState.Hide);
            }
        }
        else if (this._state == MobState.Hide)
        {
            this._stateTime += Time.deltaTime;

            // The hole appears three seconds before emergence. With _arriveTime 2 the test is
            // stateTime >= -1, so the hole shows on the first frame.
            if (this._effect_Hole == null && this._stateTime >= this._arriveTime - 3.0f)
            {
                this.SpawnHoleEffect();
            }

            // Count changes happen only while the hole exists. Each flip of _isMapFree adds or
            // removes one mob in GamePlayManager and in the UI count.
            if (!this._isMapFree)
            {
                if (this.currentMapUnit.mapBox == 0 && this.currentMapUnit.userOn == 0)
                {
                    this._isMapFree = true;
                    if (this._effect_Hole != null)
                    {
                        GamePlayManager.Instance.AddMobCount(1);
                        GamePlayManager.Instance.UpdateMobCountUi(1);
                    }
                }
            }
            else
            {
                if (this.currentMapUnit.mapBox > 0 || this.currentMapUnit.userOn > 0)
                {
                    this._isMapFree = false;
                    if (this._effect_Hole != null)
                    {
                        GamePlayManager.Instance.OnMobKilled();
                        GamePlayManager.Instance.UpdateMobCountUi(-1);
                    }
                }
            }

            // Emerging needs all three conditions: timer done, cell free and hole shown.
            if (this._stateTime >= this._arriveTime && this._isMapFree && this._effect_Hole != null)
            {
                this.ChangeState(MobState.ComeOut);
            }
        }
        else if (this._state == MobState.ComeOut)
        {            
            // The rise lasts one second, with _stateTime as the lerp factor from the hide offset
            // up to the cell. The hole goes at 0.2 s, the spawn counter is released at 0.8 s, and
            // at 1 s the mob idles for a random 0.5 to 1 s. A user standing on the cell outside
            // party time sends the mob back into hiding.
            this._stateTime += Time.deltaTime;

            if (this._stateTime >= 1.0f)
            {
                this._transform.localPosition = this.currentMapUnit.position;
                if (this.effect_DigHole != null)
                {
                    this.effect_DigHole = null;
                }
                this._arriveTime = UnityEngine.Random.Range(0.5f, 1.0f);

                this.ChangeState(MobState.Idle);
            }
            else
            {
                this._transform.localPosition = Vector3.Lerp(this.currentMapUnit.position + this._hideOffset, this.currentMapUnit.position, this._stateTime);
            }

            if (this._effect_Hole != null && this._stateTime >= 0.2f)
            {
                this._effect_Hole.ReturnToPool();
                this._effect_Hole = null;
            }

            if (this._stateTime >= 0.8f && this._hasEmerged == false)
            {
                this.OnEmergeComplete();
            }

            if (this.currentMapUnit.userOn > 0 && MapData_Controller.Instance.userCharacter.isPartyTime == false)
            {
                this.ResetToHide(this.currentMapUnit);
            }
        }
        else if (this._state == MobState.Idle)
        {
            this.UpdateIdle();
        }
        else if (this._state == MobState.Wait)
        {            
            this.UpdateWait();
        }
        else if (this._state == MobState.Move)
        {           
            // One step takes one unit of _moveTime. Occupancy of the next cell starts at 0.3, and
            // the old cell is dropped at 0.7. With MoveSpeed 2, the mob claims the next cell after
            // 0.15 s, leaves the old one after 0.35 s and arrives at 0.5 s.
            this._moveTime += Time.deltaTime * this.MoveSpeed;
            if (this._particleEffect_Walk != null)
            {
                if (this._isPartyTime && this._particleEffect_Walk.IsPlaying())
                {
                    this._particleEffect_Walk.StopAndRelease();
                }

                // A sprinting MoveAndPushBox mob swaps to the fast walk effect, and walking
                // normally swaps back. During party time neither effect plays.
                if (this._info.attackType == MobAttackType.MoveAndPushBox && this._speedState == SpeedState.Faster)
                {                    
                    if (this._isPartyTime == false && this._particleEffect_WalkFast.IsPlaying() == false)
                    {
                        this._particleEffect_WalkFast.PlayEffect();
                        this._particleEffect_Walk.StopAndRelease();
                    }
                }
                else if (this._isPartyTime == false && this._particleEffect_Walk.IsPlaying() == false)
                {                    
                    this._particleEffect_Walk.PlayEffect();
                    if (this._info.attackType == MobAttackType.MoveAndPushBox)
                    {
                        this._particleEffect_WalkFast.StopAndRelease();
                    }
                }
            }

            if (this._moveTime >= 0.7f)
            {
                this.KeepOnlyUnit(this.nextMapUnit);
            }

            // Runs after the exit check on purpose. KeepOnlyUnit keeps only nextMapUnit, and EnterUnit
            // skips a unit already listed, so the frame order never double-counts mobOn.
            if (this._moveTime >= 0.3f)
            {
                this.EnterUnit(this.nextMapUnit);
            }

            // On arrival, Normal mobs pause in Idle for a table time: index 0 when calm, 1
            // otherwise. The other types choose their next direction at once.
            if (this._moveTime >= 1.0f)
            {
                this._moveTime = 0;
                this.currentMapUnit = this.nextMapUnit;
                this._transform.localPosition = this.currentMapUnit.position;
                if (this._info.attackType == MobAttackType.Normal)
                {
                    this._stateTime = 0.0f;
                    if (this._mobCondition == MobCondition.Normal)
                    {
                        this._arriveTime = GameConfig.NormalMobIdleTimes[0];
                    }
                    else
                    {
                        this._arriveTime = GameConfig.NormalMobIdleTimes[1];
                    }
                    this.ChangeState(MobState.Idle);
                }
                else
                {                    
                    this.ChangeState(MobState.ChooseDirection);
                }
            }
            else if (this._moveTime > 0.3f)
            {
                // Past 0.3 the step is committed, even if a box arrives on the target cell.
                this._transform.localPosition = Vector3.Lerp(this.currentMapUnit.position, this.nextMapUnit.position, this._moveTime);
            }
            else
            {

                // Before 0.3, a box landing on the target cancels the step: the mob snaps back and
                // chooses again.
                if (nextMapUnit.mapBox > 0)
                {
                    this._transform.localPosition = this.currentMapUnit.position;
                    this.nextMapUnit = this.currentMapUnit;
                    _moveTime = 0;
                    ChangeState(MobState.ChooseDirection);
                    return;
                }
                else
                {
                    this._transform.localPosition = Vector3.Lerp(this.currentMapUnit.position, this.nextMapUnit.position, this._moveTime);
                }
            }
        }
        else if (this._state == MobState.ClimbBox)
        {
            UpdateClimbBox();
        }
        else if (this._state == MobState.Pushed)
        {
            // The mob rides the box at _pushOffset until the box stops moving, then dies.
            if (this._targetingBox.GetState != BoxState.Move)
            {
                this.ChangeState(MobState.Dead);
            }
            else
            {                
                this._transform.localPosition = this._targetingBox.GetTransform.localPosition + this._pushOffset;               
            }
        }
    }

    private void UpdateIdle()
    {
        this._stateTime += Time.deltaTime;
        if (this._stateTime >= this._arriveTime)
        {
            this.ChangeState(MobState.ChooseDirection);
        }
    }

    private void UpdateWait()
    {
        this._stateTime += Time.deltaTime;
        if (this._stateTime >= this._arriveTime)
        {
            this.ChangeState(MobState.Move);
        }
     
    }

    /// <summary>
    /// Collects neighbouring cells that suit the current scan, picks one at random and acts on it.
    /// Box scans look for boxes on the path or beside a cell that FindOccupiedUnit reports; the
    /// Shoot scan looks for open floor. Attack scans start an attack, while climb scans set ClimbUp
    /// on an idle box after the warning pause. Finding nothing empties the counters, walks on and
    /// blocks attacks for 0.5 s.
    /// </summary>
    private IEnumerator CheckCloseBoxes()
    {
        this._targetMapUnits.Clear();
        this._findMapUnitDirections.Clear();
        this._selectedPathDirections.Clear();
        this._searchMapUnit = null;
        this._targetDirection = Direction.None;
        // This assignment swaps in GetSelectedPathDirection's own new list, replacing the one just
        // cleared.
        this._selectedPathDirections = this.GetSelectedPathDirection();

        for (int i = -2; i < 3; i++)
        {
            if (i == 0)
            {
                continue;
            }

            this._targetDirection = (Direction)i;
            this._searchMapUnit = CharacterUnlockRules.GetNeighborUnit(this.currentMapUnit, this._targetDirection);

            if (this._isBoxSearch == true)
            {
                if (this._searchMapUnit != this.currentMapUnit)
                {
                    if (this._isAttackSearch == true)
                    {
                        if (_info.attackType == MobAttackType.PushBox)
                        {
                            // A boxed-in or fully charged PushBox takes any cell toward its path.
                            // Otherwise it takes only directions with a FindOccupiedUnit hit, and
                            // those are added without checking for a box.
                            if (this._walkDirections.Count == 0 || this.IsChargeReady())
                            {
                                if (this._selectedPathDirections.Contains(this._targetDirection))
                                {
                                    this._findMapUnitDirections.Add(this._targetDirection);
                                    this._targetMapUnits.Add(this._searchMapUnit);
                                    continue;
                                }
                            }

                            if (CharacterUnlockRules.FindOccupiedUnit(this.currentMapUnit, this._targetDirection) != null)
                            {
                                this._findMapUnitDirections.Add(this._targetDirection);
                                this._targetMapUnits.Add(this._searchMapUnit);
                            }
                        }
                        else if (_info.attackType == MobAttackType.MoveAndPushBox)
                        {                           
                            // MoveAndPushBox targets only plain boxes: on its path when boxed in
                            // or charged, otherwise beside a FindOccupiedUnit hit.
                            if (this._walkDirections.Count == 0 || this.IsChargeReady())
                            {
                                if (this._selectedPathDirections.Contains(this._targetDirection) && this._searchMapUnit.mapBox == (int)BoxType.Box_Normal)
                                {
                                    this._findMapUnitDirections.Add(this._targetDirection);
                                    this._targetMapUnits.Add(this._searchMapUnit);
                                }
                            }
                            else if (CharacterUnlockRules.FindOccupiedUnit(this.currentMapUnit, this._targetDirection) != null && this._searchMapUnit.mapBox == (int)BoxType.Box_Normal)
                            {
                                this._findMapUnitDirections.Add(this._targetDirection);
                                this._targetMapUnits.Add(this._searchMapUnit);
                            }
                        }
                    }
                    else
                    {
                        // For the climb scan, a cell qualifies if it holds a plain box with a
                        // FindOccupiedUnit hit in that direction, or any box toward the path.
                        if (CharacterUnlockRules.FindOccupiedUnit(this.currentMapUnit, this._targetDirection) != null && this._searchMapUnit.mapBox == (int)BoxType.Box_Normal)
                        {
                            this._findMapUnitDirections.Add(this._targetDirection);
                            this._targetMapUnits.Add(this._searchMapUnit);
                        }
                        else if (this._selectedPathDirections.Contains(this._targetDirection) && this._searchMapUnit.mapBox > 0)
                        {
                            this._findMapUnitDirections.Add(this._targetDirection);
                            this._targetMapUnits.Add(this._searchMapUnit);
                        }
                    }                    
                }
            }
            else
            {
                // For the Shoot scan, only open, walkable floor qualifies, and a charged mob also
                // accepts such cells on its path.
                if (this._searchMapUnit != this.currentMapUnit && this._isAttackSearch == true)
                {
                    if (this.IsChargeReady())
                    {
                        if (CharacterUnlockRules.FindOccupiedUnit(this.currentMapUnit, (Direction)i) != null && this._searchMapUnit.mapBox == 0 && this._searchMapUnit.ground != 1)
                        {
                            this._findMapUnitDirections.Add(this._targetDirection);
                            this._targetMapUnits.Add(this._searchMapUnit);
                        }
                        else if (this._selectedPathDirections.Contains(this._targetDirection) && this._searchMapUnit.mapBox == 0 && this._searchMapUnit.ground != 1)
                        {
                            this._findMapUnitDirections.Add(this._targetDirection);
                            this._targetMapUnits.Add(this._searchMapUnit);
                        }
                    }
                    else if (CharacterUnlockRules.FindOccupiedUnit(this.currentMapUnit, (Direction)i) != null && this._searchMapUnit.mapBox == 0 && this._searchMapUnit.ground != 1)
                    {
                        this._findMapUnitDirections.Add(this._targetDirection);
                        this._targetMapUnits.Add(this._searchMapUnit);
                    }
                }
            }
        }

        if (this._targetMapUnits.Count > 0)
        {
            // The warning pose and pause apply only to climbing; attacks start without delay.
            if (this._isAttackSearch == false && this._isBoxSearch == true)
            {
                if (this._animator.GetInteger(StringKeys.State) != ANIM_INDEX_WARNING)
                {
                    this._animator.SetInteger(StringKeys.State, ANIM_INDEX_WARNING);
                }
                if (this._mobCondition == MobCondition.Angry)
                {
                    yield return new WaitForSeconds(0.3f);
                }
                else
                {
                    yield return new WaitForSeconds(0.6f);
                }
            }

            // The random index is applied to both parallel lists, which were filled together, so
            // the cell and its direction stay matched.
            this._randomIndex = UnityEngine.Random.Range(0, this._targetMapUnits.Count);
            this._searchMapUnit = this._targetMapUnits[this._randomIndex];
            this._moveDirection = this._findMapUnitDirections[this._randomIndex];
            this._targetMapUnits.Clear();
            if (this._isBoxSearch == true)
            {
                if (this._isAttackSearch == true && this._info.attackType == MobAttackType.PushBox)
                {
                    AimDirection();
                    this.nextMapUnit = this._searchMapUnit;
                    this._stateTime = 0;
                    this.Attack(this._searchMapUnit);
                    this._intelligence = 0;
                }
                else
                {
                    this._targetBox = MapData_Controller.Instance.FindBoxAt(this._searchMapUnit);

                    // Only an idle box can be climbed or pushed. A moving box, or none, makes the
                    // mob step to a random free neighbour instead, and a failed climb leaves the
                    // climb counter half full.
                    if (this._targetBox != null && this._targetBox.GetState == BoxState.Idle)
                    {
                        this.AimDirection();
                        this.nextMapUnit = this._searchMapUnit;
                        this._stateTime = 0;
                        if (this._isAttackSearch == true)
                        {
                            this.Attack(this._searchMapUnit);
                        }
                        else
                        {
                            this._intelligence = 0;
                            this._climbState = ClimbState.ClimbUp;
                        }
                        this._intelligence = 0;
                    }
                    else
                    {
                        if (this._isAttackSearch == false)
                        {
                            this._intelligence = this._maxIntelligence / 2;
                        }
                        this.CheckMapColliders();
                    }
                }
            }
            else if (this._info.attackType == MobAttackType.Shoot)
            {
                AimDirection();
                this.Attack();
                this._intelligence = 0;
            }
        }
        else
        {
            if (this._isAttackSearch == true)
            {
                this._gourmet = 0;
            }
            this._intelligence = 0;
            this.ChangeState(MobState.Move);
            this._readyToAttack = false;
            Invoke(READY_TO_ATTACK_CALLBACK, 0.5f);
        }
    }

    /// <summary>
    /// Picks a random neighbour without a box and heads for it; ground is not checked here. With
    /// none free, next stays on the current cell and the Move step plays in place.
    /// </summary>
    private void CheckMapColliders()
    {
        this._targetMapUnits.Clear();
        this._findMapUnitDirections.Clear();
        this._searchMapUnit = null;
        this._targetDirection = Direction.None;
        
        for (int i = -2; i < 3; i++)
        {
            if (i == 0)
            {
                continue;
            }

            this._targetDirection = (Direction)i;
            this._searchMapUnit = CharacterUnlockRules.GetNeighborUnit(this.currentMapUnit, this._targetDirection);
            if (this._searchMapUnit != this.currentMapUnit && this._searchMapUnit.mapBox == 0)
            {
                this._targetMapUnits.Add(this._searchMapUnit);
                this._findMapUnitDirections.Add(this._targetDirection);
            }           
        }

        if (this._targetMapUnits.Count > 0)
        {
            this._randomIndex = UnityEngine.Random.Range(0, this._targetMapUnits.Count);
            this._searchMapUnit = this._targetMapUnits[this._randomIndex];
            this._targetDirection = this._findMapUnitDirections[this._randomIndex];
            this.nextMapUnit = this._searchMapUnit;
            this._moveDirection = this._targetDirection;
        }
        else
        {            
            this.nextMapUnit = this.currentMapUnit;
        }

        this.ChangeState(MobState.Move);
    }

    /// <summary>
    /// Counts the mob as emerged only while the animator still shows the ComeOut index, then gives
    /// back the cell's spawn reservation, clamped at zero. For a mob pushed before emerging,
    /// OnPushed gives the reservation back instead.
    /// </summary>
    public void OnEmergeComplete()
    {
        if (this._animator.GetInteger(StringKeys.State) == ANIM_INDEX_COMEOUT)
        {
            this._hasEmerged = true;
            this.currentMapUnit.mobSpawn -= 1;
            if (this.currentMapUnit.mobSpawn < 0)
            {
                this.currentMapUnit.mobSpawn = 0;
            }
        }
    }

    /// <summary>
    /// Sends the mob back underground. An emerged mob moves to userMapUnit and must emerge again.
    /// Coroutines stop, occupancy is cleared and the hole reappears. The random 1 to 4 s delay is
    /// set after ChangeState because Hide's entry overwrites _arriveTime with _appearanceDelay.
    /// </summary>
    public void ResetToHide(MapSaveUnit userMapUnit)
    {
        StopAllCoroutines();
        if (this._hasEmerged == true)
        {
            this.currentMapUnit = userMapUnit;
            this._hasEmerged = false;
        }
        
        this.nextMapUnit = this.currentMapUnit;
        this.SpawnHoleEffect();
        this.ClearUnits();

        if (this.effect_DigHole != null)
        {
            this.effect_DigHole.StopPlay();
            this.effect_DigHole = null;
        }

        if (this.effect_Stun != null)
        {
            this.effect_Stun.ReturnToPool();
            this.effect_Stun = null;
        }

        if (this._particleEffect_Angry != null)
        {
            this._particleEffect_Angry.ReleaseToPool();
            this._particleEffect_Angry = null;
        }

        ChangeState(MobState.Hide);
        this._arriveTime = UnityEngine.Random.Range(1.0f, 4.0f);
    }

    /// <summary>
    /// Returns the opposite of the current heading; None or any other value falls through to Up.
    /// </summary>
    private Direction GetReverseBeforeMoveDirection()
    {
        if (this._moveDirection == Direction.Right)
        {
            return Direction.Left;
        }
        else if (this._moveDirection == Direction.Left)
        {
            return Direction.Right;
        }
        else if (this._moveDirection == Direction.Up)
        {
            return Direction.Down;
        }
        else
        {
            return Direction.Up;
        }
    }

    /// <summary>
    /// Returns directions that lead toward the mob's target. With no honey and no followed user, it
    /// lists every neighbour whose ground is not 1, boxes included. Otherwise it takes the offset
    /// to the target and adds at most one horizontal and one vertical step. A target at (-2, 0, 3)
    /// from the mob gives Left and Up, and one on the same cell gives an empty list. Each call
    /// allocates a new list.
    /// </summary>
    private List<Direction> GetSelectedPathDirection()
    {
        this._pathDirections = new List<Direction>();
        this._targetOffset = Vector3.zero;
        if (this._targetGroundHoney == null && this._followUser == null)
        {
            MapSaveUnit map = CharacterUnlockRules.GetNeighborUnit(this.currentMapUnit, Direction.Down);
            if (map != this.currentMapUnit && map.ground != 1)
            {                
                this._pathDirections.Add(Direction.Down);
            }
            map = CharacterUnlockRules.GetNeighborUnit(this.currentMapUnit, Direction.Up);
            if (map != this.currentMapUnit && map.ground != 1)
            {
                this._pathDirections.Add(Direction.Up);
            }
            map = CharacterUnlockRules.GetNeighborUnit(this.currentMapUnit, Direction.Left);
            if (map != this.currentMapUnit && map.ground != 1)
            {
                this._pathDirections.Add(Direction.Left);
            }
            map = CharacterUnlockRules.GetNeighborUnit(this.currentMapUnit, Direction.Right);
            if (map != this.currentMapUnit && map.ground != 1)
            {
                this._pathDirections.Add(Direction.Right);
            }
            return this._pathDirections;
        }

        // A deactivated honey is dropped, which falls back to the followed user.
        if (this._targetGroundHoney != null && this._targetGroundHoney.gameObject.activeSelf == false)
        {
            this._targetGroundHoney = null;
        }

        if (this._targetGroundHoney == null)
        {
            // This branch has no honey, so given the first test _followUser is non-null here.
            this._targetOffset = this._followUser.currentMapUnit.position - this.currentMapUnit.position;
        }
        else
        {
            this._targetOffset = this._targetGroundHoney.currentMap.position - this.currentMapUnit.position;
        }

        if (this._targetOffset.x < 0.0f)
        {
            this._pathDirections.Add(Direction.Left);
        }
        else if (this._targetOffset.x > 0.0f)
        {
            this._pathDirections.Add(Direction.Right);
        }

        if (this._targetOffset.z < 0.0f)
        {
            this._pathDirections.Add(Direction.Down);
        }
        else if (this._targetOffset.z > 0.0f)
        {
            this._pathDirections.Add(Direction.Up);
        }

        return this._pathDirections;
    }

    /// <summary>
    /// Runs in a chain: the stupid spell lasts stupidDuration, then another stupidCooldown passes
    /// before it can trigger again.
    /// </summary>
    private IEnumerator ResetStupid()
    {
        yield return new WaitForSeconds(CharacterUnlockRules.stupidDuration);
        this._isStupid = false;
        StartCoroutine(this.RESET_READY_STUPID_COROUTINE);
    }

    /// <summary>
    /// Second link of the stupid chain; it only re-enables the spell.
    /// </summary>
    private IEnumerator ResetReadyStupid()
    {
        yield return new WaitForSeconds(CharacterUnlockRules.stupidCooldown);
        this._canBeStupid = true;
    }

    /// <summary>
    /// Picks the mob's next action each time it finishes a step or a wait. It updates the sprint
    /// cycle, honey target and follow target, adds charge, and may attack an adjacent target at
    /// once. Otherwise it rescans walkable neighbours. A dead end fills a counter to attack, climb
    /// or turn, a straight corridor keeps the heading, and anywhere else it tries a path toward
    /// honey or user with random fallbacks. It ends by choosing Attack, ClimbBox, Move or Idle.
    /// </summary>
    private void ChooseMoveDirection()
    {
        if (this._info.attackType == MobAttackType.MoveAndPushBox)
        {
            // MoveAndPushBox alternates between walk speeds. findCount drops by one per direction
            // choice. Once it falls below -_normalMoveLimit, the mob switches to Faster and
            // findCount is set to FasterMoveCount. Counting that back down to exactly 0 returns it
            // to Normal. For example, with a limit of 5 the sprint starts on the 6th choice, since
            // findCount must reach -6.
            this.findCount--;
            if (this._speedState != SpeedState.Faster && findCount < -this._normalMoveLimit)
            {
                this.findCount = CharacterUnlockRules.FasterMoveCount;
                this._speedState = SpeedState.Faster;
                if (this._mobCondition == MobCondition.Angry)
                {
                    this._animator.SetFloat(StringKeys.SpeedKey, 3.0f);
                }
                else
                {
                    this._animator.SetFloat(StringKeys.SpeedKey, 2.0f);
                }
            }
            else if (this._speedState == SpeedState.Faster && findCount == 0)
            {
                this._normalMoveLimit = CharacterUnlockRules.NormalMoveLimit;
                this._speedState = SpeedState.Normal;
                if (this._mobCondition == MobCondition.Angry)
                {
                    this._animator.SetFloat(StringKeys.SpeedKey, 1.5f);
                }
                else
                {
                    this._animator.SetFloat(StringKeys.SpeedKey, 1.0f);
                }
            }
        }

        // A deactivated honey is dropped, and while honeys exist the map assigns one. The
        // exclamation mark follows whether a honey is targeted.
        if (this._targetGroundHoney != null && this._targetGroundHoney.gameObject.activeSelf == false)
        {
            this._targetGroundHoney = null;
        }

        if (this._targetGroundHoney == null && MapData_Controller.Instance.groundHoneys.Count > 0)
        {
            this._targetGroundHoney = MapData_Controller.Instance.AssignHoneyTarget(this.currentMapUnit);
        }

        if (this._targetGroundHoney == null)
        {                
            if (this._effect_ExclamationMark != null)
            {
                this._effect_ExclamationMark.ReturnToPool();
                this._effect_ExclamationMark.transform.localScale = Vector3.one;
                this._effect_ExclamationMark = null;
            }
        }
        else if (this._effect_ExclamationMark == null)
        {
            this.effect = GameResources.SpawnFromPool(this.KEY_EXCLAMATION_MARK_EFFECT);
            this.effect.transform.parent = this._transform;
            this.effect.transform.localPosition = Vector3.zero;
            this._effect_ExclamationMark = this.effect.GetComponent<PoolObject_Controller>();
        }

        if (this._followUser == null)
        {
            // FindNearUserUnit reuses _targetMapUnits, replacing the list with the surrounding
            // units.
            this._nearUserUnit = this.FindNearUserUnit();
            // A user within the three-cell search area becomes the follow target, unless the mob
            // is smart or has marked that user as ignored. The user is told through AddFollowMob.
            if (this.isSmartMob == false && this._nearUserUnit != null)
            {
                this._targetUser = MapData_Controller.Instance.userCharacter;
                if (this._targetUser != null)
                {
                    if (this._ignoredUser == this._targetUser)
                    {
                        this._targetUser = null;
                    }

                    if (this._targetUser != null && this._followUser != this._targetUser)
                    {
                        if (this._followUser != null)
                        {
                            this._followUser.RemoveFollowMob(this);
                        }
                        this._followUser = this._targetUser;
                        this._followUser.AddFollowMob(this);
                    }
                }
            }                
        }

        // With two or fewer mobs on the map, the last ones follow the user regardless of distance;
        // this path does not call AddFollowMob.
        if (this._followUser == null && MapData_Controller.Instance.mobs.Count <= 2)
        {
            this._followUser = MapData_Controller.Instance.userCharacter;                
        }

        // Every choice adds one charge to attacking types. With the gate open, no honey and no
        // sprint, the first direction with a FindOccupiedUnit hit starts an attack. Shoot needs
        // open floor beside the mob, PushBox takes any, and MoveAndPushBox needs a box.
        if (this._isPartyTime == false)
        {
            if (this._info.attackType != MobAttackType.Normal)
            {
                this.AddAttackCharge(1);
            }

            if (this._info.attackType != MobAttackType.Normal && this._readyToAttack == true && this._targetGroundHoney == null && this._speedState == SpeedState.Normal)
            {
                for (int i = -2; i < 3; i++)
                {
                    this._searchMapUnit = CharacterUnlockRules.FindOccupiedUnit(this.currentMapUnit, (Direction)i);
                    if (this._searchMapUnit != null)
                    {
                        this._targetDirection = (Direction)i;
                        this._searchMapUnit = CharacterUnlockRules.GetNeighborUnit(this.currentMapUnit, this._targetDirection);
                        if (this._info.attackType == MobAttackType.Shoot && this._searchMapUnit.mapBox == 0)
                        {
                            this._gourmet = 0;
                            this.ChangeState(MobState.Attack);
                            return;
                        }
                        else if (this._info.attackType == MobAttackType.PushBox)
                        {
                            this._gourmet = 0;
                            this.ChangeState(MobState.Attack);
                            return;
                        }
                        else if (this._info.attackType == MobAttackType.MoveAndPushBox && this._searchMapUnit.mapBox > 0)
                        {
                            this._gourmet = 0;
                            this.ChangeState(MobState.Attack);
                            return;
                        }

                        this._searchMapUnit = null;
                    }
                }
            }

            // A PushBox with a user nearby and the gate open fills its charge and attacks, even
            // without an adjacent hit.
            if (_readyToAttack == true && this._info.attackType == MobAttackType.PushBox && this._nearUserUnit != null)
            {
                this._gourmet = this._maxGourmet;
                this.ChangeState(MobState.Attack);
                return;
            }
        }

        // A straight corridor means the same two exits as last time, opposite each other, and
        // including the current heading. Opposite exits have Direction values summing to 0, as
        // with Right 1 and Left -1. In a straight corridor the mob keeps walking without
        // pathfinding.
        this._beforeWalkDirections = new List<Direction>();
        this._isStraightPath = true;
        this._beforeWalkDirections.AddRange(this._walkDirections);
        this.ScanWalkDirections();
        if (this._beforeWalkDirections.Count == this._walkDirections.Count && this._beforeWalkDirections.Count == 2)
        {
            for (int i = 0; i < this._walkDirections.Count; i++)
            {
                if (this._beforeWalkDirections.Contains(this._walkDirections[i]) == false)
                {
                    this._isStraightPath = false;
                    break;
                }
            }

            if ((int)this._walkDirections[0] + (int)this._walkDirections[1] != 0)
            {
                this._isStraightPath = false;
            }

            if (this._walkDirections.Contains(this._moveDirection) == false)
            {
                this._isStraightPath = false;
            }
        }
        else
        {
            this._isStraightPath = false;
        }

        // At a dead end the mob fills a counter: party time fills the climb counter,
        // MoveAndPushBox the charge, and other types the climb counter. It then attacks, climbs,
        // or faces a random direction and idles for its previous _arriveTime. MoveAndPushBox never
        // climbs.
        if (this._walkDirections.Count == 0)
        {
            if (this._isPartyTime == true)
            {
                this._intelligence = this._maxIntelligence;
            }
            else if (this._info.attackType == MobAttackType.MoveAndPushBox)
            {
                this._gourmet = this._maxGourmet;
            }
            else
            {
                this._intelligence = this._maxIntelligence;
            }

            if (this._isPartyTime == false && this.IsChargeReady() == true && (this._info.attackType == MobAttackType.PushBox || this._info.attackType == MobAttackType.MoveAndPushBox))
            {
                this.ChangeState(MobState.Attack);
            }
            else if (this.IsClimbReady() == true && this._info.attackType != MobAttackType.MoveAndPushBox)
            {
                this.ChangeState(MobState.ClimbBox);
            }
            else
            {
                this._randomIndex = 0;
                // Random.Range(-2, 3) yields -2 to 2. A 0 is redrawn because ScanWalkDirections
                // never uses it as a direction.
                do
                {
                    this._randomIndex = UnityEngine.Random.Range(-2, 3);
                }
                while (this._randomIndex == 0);

                this._moveDirection = (Direction)this._randomIndex;
                this.AimDirection();                   
                this.ChangeState(MobState.Idle);
            }

        }
        else
        {
            this._isChasing = true;
            if (this._isStraightPath != true)
            {
                if (this._targetGroundHoney != null)
                {
                    // Pathfinding targets honey first, then a followed user who is not invincible;
                    // otherwise there is no target direction.
                    this._targetDirection = this._pathFinder.FindPath(this.currentMapUnit, this._targetGroundHoney.currentMap, this._moveDirection);
                }
                else if (this._followUser != null && this._followUser.isInvincible == false)
                {
                    this._targetDirection = this._pathFinder.FindPath(this.currentMapUnit, this._followUser.currentMapUnit, this._moveDirection);
                }
                else
                {
                    this._targetDirection = Direction.None;
                }

                bool directionChosen = false;
                // When chasing with a choice of sides, a failed path may fill a counter at a 30%
                // chance (any stage in infinity mode, past stage 4 otherwise). The mob may also
                // turn "stupid" for stupidDuration, wandering randomly; it cannot do so again until
                // stupidCooldown more seconds have passed.
                if ((this._followUser != null || this._targetGroundHoney != null) && this._walkDirections.Count >= 2)
                {
                    if (this._targetDirection == Direction.None)
                    {
                        if (UnityEngine.Random.Range(0, 100) < 30)
                        {
                            if (this._info.attackType == MobAttackType.MoveAndPushBox)
                            {
                                this._gourmet = this._maxGourmet;
                            }
                            else if (GamePlayManager.Instance._gameMode == GameMode.InfinityMode)
                            {
                                this._intelligence = this._maxIntelligence;
                            }
                            else if (MapData_Controller.Instance._stage > 4)
                            {
                                this._intelligence = this._maxIntelligence;
                            }
                        }
                    }
                    else if (this._isStupid == true)
                    {
                        if (this.isSmartMob == true)
                        {
                            this._isStupid = false;
                            this._canBeStupid = true;
                            base.StopCoroutine(RESET_STUPID_COROUTINE);
                            base.StopCoroutine(RESET_READY_STUPID_COROUTINE);
                        }
                        else
                        {
                            this._targetDirection = Direction.None;
                        }
                    }
                    else
                    {
                        if (this._targetGroundHoney == null && this._canBeStupid == true && this._isStupid == false && this._mobCondition != MobCondition.Angry && CharacterUnlockRules.stupidDuration > 0 && UnityEngine.Random.Range(0, 100) < 30)
                        {
                            this._canBeStupid = false;
                            this._isStupid = true;
                            base.StartCoroutine(RESET_STUPID_COROUTINE);
                        }

                        if (this._isStupid == true)
                        {
                            this._targetDirection = Direction.None;
                        }
                    }

                    if (this._targetDirection != Direction.None)
                    {
                        this._isChasing = true;
                        this._moveDirection = this._targetDirection;
                    }
                    else
                    {
                        this._isChasing = false;
                        // Fallback wander takes any exit except straight back. With two or more
                        // distinct exits, at most one is the reverse, so this list is never empty
                        // here.
                        this._findMapUnitDirections = new List<Direction>();
                        if (this._walkDirections.Count >= 2)
                        {
                            for (int i = 0; i < this._walkDirections.Count; i++)
                            {
                                if ((int)this._walkDirections[i] + (int)this._moveDirection != 0)
                                {
                                    this._findMapUnitDirections.Add(this._walkDirections[i]);
                                }
                            }
                        }
                        this._moveDirection = this._findMapUnitDirections[UnityEngine.Random.Range(0, this._findMapUnitDirections.Count)];
                    }
                    directionChosen = true;
                }

                // Reached with a single exit or with no chase target. Without honey or a follow
                // target, the path to the user only decides whether a counter fills. The new
                // heading is then picked among the exits anyway.
                if (directionChosen == false)
                {
                    if (this._targetDirection == Direction.None)
                    {
                        if (this._targetGroundHoney == null && this._followUser == null)
                        {
                            this._targetUser = MapData_Controller.Instance.userCharacter;
                            if (this._targetUser != null)
                            {
                                this._targetDirection = this._pathFinder.FindPath(this.currentMapUnit, this._targetUser.currentMapUnit, this._moveDirection);
                                if (this._targetDirection == Direction.None)
                                {
                                    if (this._walkDirections.Count == 0 || UnityEngine.Random.Range(0, 100) < 30)
                                    {
                                        if (GamePlayManager.Instance._gameMode == GameMode.InfinityMode)
                                        {
                                            if (this._info.attackType == MobAttackType.MoveAndPushBox)
                                            {
                                                this._gourmet = this._maxGourmet;
                                            }
                                            else
                                            {
                                                this._intelligence = this._maxIntelligence;
                                            }
                                        }
                                        else if (MapData_Controller.Instance._stage > 4)
                                        {
                                            if (this._info.attackType == MobAttackType.MoveAndPushBox)
                                            {
                                                this._gourmet = this._maxGourmet;
                                            }
                                            else
                                            {
                                                this._intelligence = this._maxIntelligence;
                                            }
                                        }
                                    }
                                }
                                this._targetUser = null;
                            }
                        }
                        else if (this._walkDirections.Count == 0 || UnityEngine.Random.Range(0, 100) < 30)
                        {
                            if (GamePlayManager.Instance._gameMode == GameMode.InfinityMode)
                            {
                                if (this._info.attackType == MobAttackType.MoveAndPushBox)
                                {
                                    this._gourmet = this._maxGourmet;
                                }
                                else
                                {
                                    this._intelligence = this._maxIntelligence;
                                }
                            }
                            else if (MapData_Controller.Instance._stage > 4)
                            {
                                if (this._info.attackType == MobAttackType.MoveAndPushBox)
                                {
                                    this._gourmet = this._maxGourmet;
                                }
                                else
                                {
                                    this._intelligence = this._maxIntelligence;
                                }
                            }
                        }
                    }

                    // A single exit is taken even if it reverses. With more, the draw repeats
                    // until it is not the reverse, which ends because at most one exit is the
                    // reverse.
                    if (this._walkDirections.Count == 1)
                    {
                        this._moveDirection = this._walkDirections[0];
                    }
                    else if (this._walkDirections.Count >= 2)
                    {
                        this._randomIndex = UnityEngine.Random.Range(0, this._walkDirections.Count);
                        while ((int)this._moveDirection + (int)this._walkDirections[this._randomIndex] == 0)
                        {
                            this._randomIndex = UnityEngine.Random.Range(0, this._walkDirections.Count);
                        }
                        this._moveDirection = this._walkDirections[this._randomIndex];
                    }
                }

                // After a non-straight choice, the mob attacks if charged, the gate is open and it
                // is not chasing honey. Otherwise a nearby user adds 20% of the maximum charge, so
                // a maximum of 50 adds 10, and this may trigger the attack. Failing that, a full
                // climb counter leads to ClimbBox and anything else to Move.
                if (this._isPartyTime == false)
                {
                    if (this.IsChargeReady() && this._readyToAttack == true && (this._targetGroundHoney == null || this._isChasing == false))
                    {
                        this.ChangeState(MobState.Attack);
                    }
                    else
                    {
                        if (this._nearUserUnit != null && this._info.attackType != MobAttackType.Normal)
                        {
                            this.AddAttackCharge((int)(this._maxGourmet * 0.2f));
                            if (this.IsChargeReady() && this._readyToAttack == true && this._targetGroundHoney == null)
                            {
                                this.ChangeState(MobState.Attack);
                                return;
                            }
                        }

                        if (this.IsClimbReady() && this._info.attackType != MobAttackType.MoveAndPushBox)
                        {
                            this.ChangeState(MobState.ClimbBox);
                        }
                        else
                        {
                            this.ChangeState(MobState.Move);
                        }
                    }
                }
                else
                {
                    this.ChangeState(MobState.Move);
                }
            }
            else
            {
                // In a straight corridor the heading stays. An attacking type attacks when
                // charged, or when angry (or a later MobCondition value) with a user nearby, as
                // long as the gate is open and no honey is targeted.
                if (this._isPartyTime == false)
                {
                    if (this._info.attackType != MobAttackType.Normal && this.IsChargeReady() && this._readyToAttack == true && this._targetGroundHoney == null)
                    {
                        this.ChangeState(MobState.Attack);
                    }
                    else if (this._info.attackType != MobAttackType.Normal && this._nearUserUnit != null && this._mobCondition >= MobCondition.Angry && this._readyToAttack == true && this._targetGroundHoney == null)
                    {
                        this.ChangeState(MobState.Attack);
                    }
                    else if (this.IsClimbReady() && this._info.attackType != MobAttackType.MoveAndPushBox)
                    {
                        this.ChangeState(MobState.ClimbBox);
                    }
                    else
                    {
                        ChangeState(MobState.Move);
                    }
                }
                else
                {
                    this.ChangeState(MobState.Move);
                }
            }
        }
    }

    /// <summary>
    /// Turns the model child to the heading. Shoot mobs pass 40 to RotateByDirection, where the
    /// others pass 0.
    /// </summary>
    public void AimDirection()
    {
        if (this._info.attackType == MobAttackType.Shoot)
        {
            CharacterUnlockRules.RotateByDirection(this._moveDirection, ref this._modelTransform, 40.0f);
        }
        else
        {
            CharacterUnlockRules.RotateByDirection(this._moveDirection, ref this._modelTransform, 0);
        }
    }

    /// <summary>
    /// Takes the neighbour in the heading, or the current cell when that neighbour has a box or
    /// ground 1, so Move never steps into a blocked cell.
    /// </summary>
    public void SetNextUnit()
    {
        nextMapUnit = CharacterUnlockRules.GetNeighborUnit(currentMapUnit, _moveDirection);
        if (nextMapUnit.mapBox > 0 || nextMapUnit.ground == 1)
        {
            nextMapUnit = currentMapUnit;
        }
    }

    /// <summary>
    /// Coroutines are stopped before dying so a pending scan cannot change state afterwards. The
    /// combo multiplier is capped at 9, so the most a kill scores is 9x the mob's base score. Only
    /// userIndex 1 counts toward saved kill stats, and users 1 and 2 score points.
    /// </summary>
    public void OnKilled(int userIndex, int comboCount)
    {
        this.StopAllCoroutines();
        ChangeState(MobState.Dead);

        // Example: a base score of 10 with a combo of 12 is scored at combo 9, giving 90 points.
        if (comboCount > 9)
        {
            comboCount = 9;
        }

        if (userIndex == 1)
        {            
            SaveData.AddKillMobs(1);
            if (this._info.attackType == MobAttackType.Normal)
            {
                SaveData.AddLadyBugKills(1);
            }
            if (this._info.attackType == MobAttackType.PushBox)
            {
                SaveData.AddStagbeetleKills(1);
            }
            if (this._info.attackType == MobAttackType.Shoot)
            {
                SaveData.AddFireFlyKills(1);
            }
            if (this._info.attackType == MobAttackType.MoveAndPushBox)
            {
                SaveData.AddFireAntKills(1);
            }
        }

        // Korean and Japanese get their own score popup; every other language, German included,
        // uses the default one.
        if (userIndex > 0 && userIndex <= 2)
        {
            if (CharacterUnlockRules.defaultLanguage == SystemLanguage.Korean)
            {
                this.effect = GameResources.SpawnFromPool(StringKeys.ScorePointKor);
            }
            else if (CharacterUnlockRules.defaultLanguage == SystemLanguage.Japanese)
            {
                this.effect = GameResources.SpawnFromPool(StringKeys.ScorePointJp);
            }
            else if (CharacterUnlockRules.defaultLanguage == SystemLanguage.German)
            {
                this.effect = GameResources.SpawnFromPool(StringKeys.ScorePoint);
            }
            else
            {
                this.effect = GameResources.SpawnFromPool(StringKeys.ScorePoint);
            }
            this.effect.transform.position = base.transform.position;
            this.effect.GetComponent<ScorePointManager>().ShowPoint(this._info.score, comboCount);
            GamePlayManager.Instance.AddScore(userIndex, this._info.score * comboCount);
        }

        // Occupancy is cleared here, after the Dead entry has already released the mob to its
        // pool.
        this.ClearUnits();
    }

    /// <summary>
    /// Clears the box so the corpse faces a random direction, then dies. If the mob is already
    /// Dead, ChangeState does nothing.
    /// </summary>
    public void FinishDeath()
    {
        this._targetingBox = null;
        this.ChangeState(MobState.Dead);
    }

    /// <summary>
    /// Handles a box catching the mob; only the first box counts. An unemerged mob releases its
    /// cell's spawn reservation, and the box records the mob. Coroutines, stun and anger end,
    /// occupancy is cleared and the mob enters Pushed. There UpdateState carries it at an offset
    /// chosen from the box's direction until the box stops.
    /// </summary>
    public void OnPushed(Box_Controller box)
    {
        if (this._targetingBox != null)
            return;

        if (this._hasEmerged == false)
        {
            this.currentMapUnit.mobSpawn -= 1;
            if (this.currentMapUnit.mobSpawn < 0)
            {
                this.currentMapUnit.mobSpawn = 0;
            }
        }

        if (this.effect_DigHole != null)
        {
            this.effect_DigHole.StopPlay();
            this.effect_DigHole = null;
        }

        this._targetingBox = box;
        box.AddKillMob(this);
        StopAllCoroutines();
        this.ClearUnits();

        if (this._isInvincible == true)
        {
            this._isInvincible = false;
        }

        if (this.effect_Stun != null)
        {
            this.effect_Stun.ReturnToPool();
            this.effect_Stun = null;
        }

        if (this._particleEffect_Angry != null)
        {
            this._particleEffect_Angry.ReleaseToPool();
            this._particleEffect_Angry = null;
        }

        this._moveDirection = box.MoveDirection;
        switch (this._moveDirection)
        {
            case Direction.Right:
                this._pushOffset = CharacterUnlockRules.rightOffset;
                break;
            case Direction.Left:
                this._pushOffset = CharacterUnlockRules.leftOffset;
                break;
            case Direction.Up:
                this._pushOffset = CharacterUnlockRules.upOffset;
                break;
            case Direction.Down:
                this._pushOffset = CharacterUnlockRules.downOffset;
                break;
        }

        ChangeState(MobState.Pushed);
    }

    /// <summary>
    /// Returns the first cell within the radius-3 area that has a user on it, in the order
    /// GetSurroundingUnits gives, or null.
    /// </summary>
    private MapSaveUnit FindNearUserUnit()
    {
        this._targetMapUnits = MapData_Controller.Instance.GetSurroundingUnits(this.currentMapUnit, 3);
        for (int i = 0; i < this._targetMapUnits.Count; i++)
        {
            if (this._targetMapUnits[i].userOn > 0)
            {
                return this._targetMapUnits[i];
            }
        }

        return null;
    }

    /// <summary>
    /// Runs the climb sub-states ClimbUp, Wait, ChooseDirection, Move, ClimbDown and End, plus
    /// FallDown when a box vanishes. The checks are separate ifs, not else-ifs. A sub-state set in
    /// one block is therefore handled in the same frame by a later block, for example Wait turning
    /// into ChooseDirection.
    /// </summary>
    private void UpdateClimbBox()
    {
        // FallDown lands on nextMapUnit and takes its occupancy. It then ends the climb with Idle
        // followed by a 3 s stun, with the stun last so its animation wins.
        if (this._climbState == ClimbState.FallDown)
        {
            if (this._animator.GetInteger(StringKeys.State) != ANIM_INDEX_IDLE)
            {
                this._animator.SetInteger(StringKeys.State, ANIM_INDEX_IDLE);
            }
            this._transform.localPosition = this.nextMapUnit.position;

            this.currentMapUnit = this.nextMapUnit;
            if (this._isPartyTime == true)
            {
                this._transform.localScale = this._scaleNormal * 0.5f;
            }
            else
            {
                this._transform.localScale = this._scaleNormal;
            }
            
            this.isClimbing = false;
            this.EnterUnit(this.nextMapUnit);            
            this.ChangeState(MobState.Idle);
            this.ApplyStun(3.0f);
        }

        // Progress scales with MoveSpeed. Size grows to _scaleClimb by 0.5 and shrinks back by 1.
        // At 0.25 the lerp factor is 0.5, giving 1.25 times normal size, and 0.75 gives the same
        // on the way down. Reaching 1 puts the mob on the box top, half a unit up, where it waits,
        // or falls if the box has gone.
        if (this._climbState == ClimbState.ClimbUp)
        {
            if (this._animator.GetInteger(StringKeys.State) != ANIM_INDEX_CLIMB)
            {
                this._animator.SetInteger(StringKeys.State, ANIM_INDEX_CLIMB);
            }
            this._stateTime += Time.deltaTime * this.MoveSpeed;
            if (this._stateTime >= 1.0f)
            {
                this._stateTime = 0;
                this._transform.localPosition = this.nextMapUnit.position + new Vector3(0, 0.5f, 0);
                if (this._isPartyTime == true)
                {
                    this._transform.localScale = this._scaleNormal * 0.5f;
                }
                else
                {
                    this._transform.localScale = this._scaleNormal;
                }

                currentMapUnit = nextMapUnit;
                if (this.nextMapUnit.mapBox == 0)
                {
                    this._climbState = ClimbState.FallDown;
                }
                else
                {
                    this._climbState = ClimbState.Wait;
                }
            }
            else
            {             
                if (this._stateTime >= 0.5f)
                {
                    if (this._isPartyTime == true)
                    {
                        this._transform.localScale = Vector3.Lerp(this._scaleClimb * 0.5f, this._scaleNormal * 0.5f, (this._stateTime - 0.5f) * 2);
                    }
                    else
                    {
                        this._transform.localScale = Vector3.Lerp(this._scaleClimb, this._scaleNormal, (this._stateTime - 0.5f) * 2);
                    }
                }
                else
                {
                    if (this._isPartyTime == true)
                    {
                        this._transform.localScale = Vector3.Lerp(this._scaleNormal * 0.5f, this._scaleClimb * 0.5f, this._stateTime * 2);
                    }
                    else
                    {
                        this._transform.localScale = Vector3.Lerp(this._scaleNormal, this._scaleClimb, this._stateTime * 2);
                    }
                }

                // Until 0.4 the mob still occupies its start cell, and a box landing there pushes
                // it, counting toward that box's combo. Once occupancy has moved, a vanished
                // target box makes the mob fall.
                if (this.IsOnUnit(this.currentMapUnit))
                {
                    if (this.currentMapUnit.mapBox > 0)
                    {
                        this._climbState = ClimbState.None;
                        this._targetBox = MapData_Controller.Instance.FindBoxAt(this.currentMapUnit);
                        this._targetBox.comboKill += 1;
                        this.OnPushed(this._targetBox);                        
                        this.isClimbing = false;
                        this._targetBox = null;
                        return;
                    }

                }
                else if (this.IsOnUnit(this.nextMapUnit) && this.nextMapUnit.mapBox == 0)
                {
                    this.currentMapUnit = this.nextMapUnit;
                    this._climbState = ClimbState.FallDown;
                }

                this._transform.localPosition = Vector3.Lerp(this.currentMapUnit.position, this.nextMapUnit.position + new Vector3(0, 0.5f, 0), this._stateTime);
            }

            // At 0.4, occupancy moves to the box cell once; isClimbing guards against repeating
            // it.
            if (this._stateTime >= 0.4f && isClimbing == false)
            {
                this.isClimbing = true;
                this.EnterUnit(this.nextMapUnit);
                this.KeepOnlyUnit(this.nextMapUnit);
            }
        }

        // Wait is a half-second pause on the box top, cut short by a fall if the box goes.
        if (this._climbState == ClimbState.Wait)
        {
            if (this._animator.GetInteger(StringKeys.State) != ANIM_INDEX_IDLE)
            {
                this._animator.SetInteger(StringKeys.State, ANIM_INDEX_IDLE);
            }
            if (this.currentMapUnit.mapBox == 0)
            {
                this._stateTime = 0;
                this._climbState = ClimbState.FallDown;
            }

            this._stateTime += Time.deltaTime;
            if (this._stateTime > 0.5f)
            {
                this._stateTime = 0;
                this._climbState = ClimbState.ChooseDirection;
            }
        }

        // Refreshes the honey target and the exclamation mark. After _climbChooseDelay (0.5 s for
        // Normal mobs, 0 for others) it picks a path direction other than straight back, or
        // reverses when none is left. A box ahead means walking across in Move; an empty cell
        // means ClimbDown.
        if (this._climbState == ClimbState.ChooseDirection)
        {
            if (this._targetGroundHoney != null && this._targetGroundHoney.gameObject.activeSelf == false)
            {
                this._targetGroundHoney = null;
            }

            if (this._targetGroundHoney == null && MapData_Controller.Instance.groundHoneys.Count > 0)
            {
                this._targetGroundHoney = MapData_Controller.Instance.AssignHoneyTarget(this.currentMapUnit);
            }

            if (this._targetGroundHoney == null && this._effect_ExclamationMark != null)
            {
                this._effect_ExclamationMark.ReturnToPool();
                this._effect_ExclamationMark.transform.localScale = Vector3.one;
                this._effect_ExclamationMark = null;
            }
            
            if (this._targetGroundHoney != null && this._effect_ExclamationMark == null)
            {
                this.effect = GameResources.SpawnFromPool(this.KEY_EXCLAMATION_MARK_EFFECT);
                this.effect.transform.parent = this._transform;
                this.effect.transform.localPosition = Vector3.zero;
                this._effect_ExclamationMark = this.effect.GetComponent<PoolObject_Controller>();
                this.effect = null;
            }

            if (this.currentMapUnit.mapBox == 0)
            {
                this._stateTime = 0;
                this._climbState = ClimbState.FallDown;
            }

            this._stateTime += Time.deltaTime;
            if (this._stateTime > this._climbChooseDelay)
            {
                this._stateTime = 0;
                this._findMapUnitDirections = this.GetSelectedPathDirection();
                if (this._findMapUnitDirections.Count >= 2)
                {
                    // Negating a Direction value gives its opposite, given the ±1 and ±2 values
                    // used in ScanWalkDirections.
                    this._findMapUnitDirections.Remove((Direction)((int)this._moveDirection * -1));
                }

                if (this._findMapUnitDirections.Count > 0)
                {
                    this._moveDirection = this._findMapUnitDirections[UnityEngine.Random.Range(0, this._findMapUnitDirections.Count)];
                    this.nextMapUnit = CharacterUnlockRules.GetNeighborUnit(this.currentMapUnit, this._moveDirection);
                }
                else
                {
                    this._moveDirection = (Direction)((int)this._moveDirection * -1);
                    this.nextMapUnit = CharacterUnlockRules.GetNeighborUnit(this.currentMapUnit, this._moveDirection);
                }

                this.AimDirection();
                if (this.nextMapUnit.mapBox == 0)
                {
                    this._climbState = ClimbState.ClimbDown;
                }
                else
                {
                    this._climbState = ClimbState.Move;
                }
            }
        }

        // Crosses from one box top to the next, half a unit up, and chooses again on reaching 1.
        // Losing either box under the mob starts FallDown, and occupancy moves to the next box
        // from 0.4.
        if (this._climbState == ClimbState.Move)
        {
            this._stateTime += Time.deltaTime * this.MoveSpeed;

            if (this._stateTime >= 1.0f)
            {
                this._stateTime = 0;
                this._transform.localPosition = this.nextMapUnit.position + new Vector3(0, 0.5f, 0);
                this.currentMapUnit = this.nextMapUnit;               
                this._climbState = ClimbState.ChooseDirection;
            }
            else
            {
                if (this._animator.GetInteger(StringKeys.State) != ANIM_INDEX_MOVE)
                {
                    this._animator.SetInteger(StringKeys.State, ANIM_INDEX_MOVE);
                }

                if (this.IsOnUnit(this.currentMapUnit))
                {
                    if (this.currentMapUnit.mapBox == 0)
                    {
                        this._stateTime = 0;
                        this.nextMapUnit = this.currentMapUnit;
                        this._climbState = ClimbState.FallDown;
                    }
                }
                else if (this.IsOnUnit(this.nextMapUnit) && this.nextMapUnit.mapBox == 0)
                {
                    this._stateTime = 0;
                    this.currentMapUnit = this.nextMapUnit;                    
                    this._climbState = ClimbState.FallDown;
                }
                this._transform.localPosition = Vector3.Lerp(this.currentMapUnit.position + new Vector3(0, 0.5f, 0), this.nextMapUnit.position + new Vector3(0, 0.5f, 0), this._stateTime);
            }

            if (this._stateTime >= 0.4f)
            {
                this.EnterUnit(this.nextMapUnit);
                this.KeepOnlyUnit(this.nextMapUnit);
            }
        }

        // Descends from the box top to the ground cell, growing to the climb scale until 0.5 and
        // shrinking after, with occupancy moving to the ground cell from 0.5. A box that appears
        // on the target before then lands the mob on top of it in Wait. Reaching 1 places the mob
        // on the ground and ends the climb.
        if (this._climbState == ClimbState.ClimbDown)
        {
            if (this._animator.GetInteger(StringKeys.State) != ANIM_INDEX_CLIMB)
            {
                this._animator.SetInteger(StringKeys.State, ANIM_INDEX_CLIMB);
            }
            this._stateTime += Time.deltaTime * this.MoveSpeed;
            if (this._stateTime >= 0.5f)
            {
                if (this._isPartyTime == true)
                {
                    this._transform.localScale = Vector3.Lerp(this._scaleClimb * 0.5f, this._scaleNormal * 0.5f, (this._stateTime - 0.5f) * 2);
                }
                else
                {
                    this._transform.localScale = Vector3.Lerp(this._scaleClimb, this._scaleNormal, (this._stateTime - 0.5f) * 2);
                }
                
                if (this.isClimbing == true)
                {
                    this.isClimbing = false;
                }
                this.EnterUnit(this.nextMapUnit);
                this.KeepOnlyUnit(this.nextMapUnit);
            }
            else
            {
                if (this._isPartyTime == true)
                {
                    this._transform.localScale = Vector3.Lerp(this._scaleNormal * 0.5f, this._scaleClimb * 0.5f, this._stateTime * 2);
                }
                else
                {
                    this._transform.localScale = Vector3.Lerp(this._scaleNormal, this._scaleClimb, this._stateTime * 2);
                }

                if (this.nextMapUnit.mapBox > 0)
                {
                    this.currentMapUnit = this.nextMapUnit;
                    this._transform.localPosition = this.currentMapUnit.position + new Vector3(0, 0.5f, 0);
                    this._stateTime = 0;
                    this._climbState = ClimbState.Wait;
                    if (this._isPartyTime == true)
                    {
                        this._transform.localScale = this._scaleNormal * 0.5f;
                    }
                    else
                    {
                        this._transform.localScale = this._scaleNormal;
                    }
                }
            }

            if (this._stateTime >= 1.0f)
            {
                this._stateTime = 0;
                this._transform.localPosition = this.nextMapUnit.position;
                this.currentMapUnit = this.nextMapUnit;
                if (this._isPartyTime == true)
                {
                    this._transform.localScale = this._scaleNormal * 0.5f;
                }
                else
                {
                    this._transform.localScale = this._scaleNormal;
                }
                this._climbState = ClimbState.End;
            }
            else
            {
                this._transform.localPosition = Vector3.Lerp(this.currentMapUnit.position + new Vector3(0, 0.5f, 0), this.nextMapUnit.position, this._stateTime);
            }
        }

        // End returns the mob to Idle after a random 0.5 to 1 s.
        if (this._climbState == ClimbState.End)
        {
            this._arriveTime = UnityEngine.Random.Range(0.5f, 1.0f);
            this.ChangeState(MobState.Idle);           
        }
    }

    /// <summary>
    /// Asks the map for a honey target from the current cell.
    /// </summary>
    public void OnHoneyEnter(GroundHoney honey)
    {
        this._targetGroundHoney = MapData_Controller.Instance.AssignHoneyTarget(this.currentMapUnit);
    }

    /// <summary>
    /// Forgets the leaving honey if it was the target, then asks the map for a target from the
    /// current cell.
    /// </summary>
    public void OnHoneyExit(GroundHoney honey)
    {
        if (this._targetGroundHoney == honey)
        {
            this._targetGroundHoney = null;
        }

        this._targetGroundHoney = MapData_Controller.Instance.AssignHoneyTarget(this.currentMapUnit);
    }
}
