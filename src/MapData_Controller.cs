/*
 * Builds a stage grid from a map prefab and fills it with the player character, boxes, ground
 * tiles and mobs. It also keeps every live object list that the rest of gameplay queries by grid
 * unit, and returns those objects to their pools when the map is reset. LoadStage drives the
 * sequence: clear the old objects, choose the map kind, copy the prefab's unit rows, spawn
 * objects, combine meshes, retexture the shared materials and switch weather effects. Many methods
 * write to the same scratch fields (tGO, tSavedUnit, tX, tY, tSavedUnits and others), so a value
 * in one of them is only valid until the next call that uses it.
 */
using System.Collections.Generic;
using UnityEngine;

public class MapData_Controller : MonoBehaviour {

    // StaticInstance
    static MapData_Controller _instance;
    /// <summary>
    /// Finds the component once with FindObjectOfType and caches it. If no instance exists in the
    /// scene, the result is null and the search runs again on the next access.
    /// </summary>
    public static MapData_Controller Instance
    {
        get
        {
            if (_instance == null) {
                _instance = (MapData_Controller)FindObjectOfType(typeof(MapData_Controller));
            }
            return _instance;
        }
    }

    //is Game Play?
    public bool isGamePlayScene;

    //MapSaveUnit
    public MapSaveUnitColumn[] mapSaveUnitRows;

    //Mob List
    public List<Box_Controller> boxes = new List<Box_Controller>();
    /// <summary>
    /// Holds only mobs that are in play. Mobs made by SpawnMobBatch wait in reserveMobs and join
    /// this list when ReleaseReserveMobs gives them a unit.
    /// </summary>
    public List<Mob_Controller> mobs = new List<Mob_Controller>();
    /// <summary>
    /// Parked mobs waiting to be released. ReleaseReserveMobs always takes index 0, and each mob's
    /// Spawn is expected to call RemoveReserveMob so that the next pass gets a different mob.
    /// </summary>
    List<Mob_Controller> reserveMobs = new List<Mob_Controller>();
    public Character_Controller userCharacter;

    //Ground List
    public List<GameObject> grounds = new List<GameObject>();
    public List<GameObject> grounds_Impossible = new List<GameObject>();

    //UserBullet List
    public List<BulletUser_Controller> userBullets = new List<BulletUser_Controller>();

    //Bullet List
    public List<Bullet_Controller> bullets = new List<Bullet_Controller>();

    //Item List
    public List<Item_Controller> items = new List<Item_Controller>();

    //Obstacle List
    public List<GroundObstacle> obstacles = new List<GroundObstacle>();

    //GroundHoney
    public List<GroundHoney> groundHoneys = new List<GroundHoney>();

    //Mapping Parents
    public GameObject usersParent;
    /// <summary>
    /// Spawned objects are parented under these roots, so their local positions equal the unit
    /// positions stored in the map data.
    /// </summary>
    public GameObject boxesParent;
    public GameObject mobsParent;
    public GameObject groundPossibleParent;
    public GameObject groundPossibleIceParent;
    public GameObject groundImpossibleParent;

    //Background MeshRenderer
    public MeshRenderer meshRender_background;

    //Map Size Per Random
    public int min_Width;
    /// <summary>
    /// Bounds of the map's used area in grid indices, set by LoadMapData. PickEdgeUnit draws from
    /// them with an exclusive upper end.
    /// </summary>
    public int min_Height;
    public int max_Width;
    public int max_Height;

    //Box Count Max
    public int maxBoxCount;

    //Pool Keys
    readonly string kMap = "Map_Infinite";
    /// <summary>
    /// Pool keys for mobs are this prefix plus a number; for example, a mobSpawn value of 3 gives
    /// "Mob_03".
    /// </summary>
    readonly string kMobs = "Mob_0";
    readonly string kUser = "User_{0:00}";

    //Stage Number
    public int _stage;

    //Is Test?
    public bool _isTest;

    //Texture Materials
    public Material material_Box;
    public Material material_GroundSkill;
    public Material material_GroundInside;
    public Material material_GroundInside_2;
    public Material material_GroundOutside;

    //Map Kind
    public MapKind _mapKind;

    //Bgm
    public List_BGM _bgm;

    //Effect
    public GameObject effect_Snow;
    public GameObject effect_Magma;
    public GameObject effect_SandWind;
    public CloudGameSceneManager effect_Cloud;

    //Temp References
    Box_Controller tBox;
    /// <summary>
    /// Pool keys for the ground tiles, the ice light and the obstacles. Spawned ground tiles are
    /// returned using their GameObject name as the key.
    /// </summary>
    string tGroundInside2 = "Ground_Inside_2";
    string tIceLight = "Effect_IceLight";
    string tGround = "Ground_Outside";
    string tObsWater = "GroundObstacle_Water";
    string tObsMud = "GroundObstacle_Mud";
    /// <summary>
    /// Number of users passed to LoadStage. SpawnMapObjects places the character only when this is
    /// at least 1, and the value is reused when the stage reloads itself.
    /// </summary>
    int tUserCount;
    GameObject tGO;
    MapSaveUnit tSavedUnit;
    int tIndex;
    int tMobCount;
    int tX, tY;
    int check;

    /// <summary>
    /// Count of interior cells, with the border ring excluded. For example, a 10 by 10 map gives 8
    /// * 8 = 64. PickBoxUnits stops once it has tried this many distinct coordinates.
    /// </summary>
    int maximumPushedBoxCount = (GameConfig.MapHeight - 2) * (GameConfig.MapWidth - 2);
    MeshRenderer tMeshRenderer;
    List<Vector2> tVectors;
    Vector2 tVector2;
    List<MapSaveUnit> tSavedMapEdges;
    List<MapSaveUnit> tSavedUnits;
    public CombineChildren combineManager_IceGround;
    public CombineChildren combineManager_OutGround;
    MapData tMapData;

    //Find User Spawn
    public MapSaveUnit FindUnitByUserSpawn(int userSpawn) {
        // Scans rows first, then columns, and returns the first unit whose userSpawn matches;
        // returns null if no unit matches.
        for (int height = 0; height < GameConfig.MapHeight; height++) {
            for (int width = 0; width < GameConfig.MapWidth; width++) {
                if (mapSaveUnitRows[height].mapSaveUnits[width].userSpawn == userSpawn) {
                    return mapSaveUnitRows[height].mapSaveUnits[width];
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Every box whose type is not Box_Candy is counted, whether or not its GameObject is active.
    /// </summary>
    public int CountNonCandyBoxes() {
        return boxes.FindAll(x => x._type != BoxType.Box_Candy).Count;
    }

    //Map Effects
    public void ApplyMapEffects() {
        // Snow, Desert and Magma each show their own particle effect and hide the clouds. Every
        // other map kind shows clouds and switches off all three effects.
        if (_mapKind == MapKind.Snow_001) {
            effect_Snow.SetActive(true);
            effect_Cloud.HideClouds();
            effect_SandWind.SetActive(false);
            effect_Magma.SetActive(false);
        } else if (_mapKind == MapKind.Desert_001) {
            effect_Snow.SetActive(false);
            effect_Cloud.HideClouds();
            effect_SandWind.SetActive(true);
            effect_Magma.SetActive(false);
        } else if (_mapKind == MapKind.Magma_001) {
            effect_Magma.SetActive(true);
            effect_Snow.SetActive(false);
            effect_Cloud.HideClouds();
            effect_SandWind.SetActive(false);
        } else {
            effect_Snow.SetActive(false);
            effect_Cloud.ShowClouds();
            effect_SandWind.SetActive(false);
            effect_Magma.SetActive(false);
        }
    }

    //MapDataSetting
    public bool LoadStage(int stage, int userCount, bool isTest) {
        // Stage, user count and test flag are stored first because SpawnMapObjects reads them and
        // may call LoadStage again with the same values. ClearMapObjects runs with false because
        // ApplyMapEffects sets every effect at the end.
        _stage = stage;
        tUserCount = userCount;
        _isTest = isTest;
        Instance.groundHoneys.Clear();
        ClearMapObjects(false);
        if (isGamePlayScene) {
            if (GamePlayManager.Instance._gameMode == GameMode.InfinityMode) {
                // Random.Range with integer arguments excludes the upper end, so Infinity mode
                // picks MapKind values 0 to 3.
                _mapKind = (MapKind)Random.Range(0, 4);
                _bgm = List_BGM.BGM_Infinite;
            } else if (GamePlayManager.Instance._gameMode == GameMode.TutorialMode) {
                _mapKind = MapKind.Forest_001;
                _bgm = SoundManager.Instance.GetMapBgm(_mapKind);
            } else {
                _mapKind = GameConfig.GetMapKind(_stage);
                _bgm = SoundManager.Instance.GetMapBgm(_mapKind);
            }
        } else {
            // Outside the gameplay scene, only the map kind is chosen from the stage; the
            // background music stays as it was.
            _mapKind = GameConfig.GetMapKind(_stage);
        }
        // If no prefab is found, the method returns false right after the clear, and the map is
        // left empty. Meshes are combined only after SpawnMapObjects has parented the tiles under
        // their roots.
        if (LoadMapData()) {
            if (mapSaveUnitRows != null)
                SpawnMapObjects();
            combineManager_IceGround.CombineAll();
            combineManager_OutGround.CombineAll();
            // These assignments change shared materials, so every renderer that uses them switches
            // to the new map kind's textures at once.
            meshRender_background.sharedMaterial.mainTexture = GameResources.GetMapBackgroundTexture(_mapKind);
            material_Box.mainTexture = GameResources.GetBoxTexture(_mapKind);
            material_GroundSkill.mainTexture = GameResources.GetGroundSkillTexture(_mapKind);
            material_GroundInside.mainTexture = GameResources.GetGroundInsideTexture(_mapKind);
            material_GroundInside_2.mainTexture = GameResources.GetDefaultGroundInsideTexture();
            material_GroundOutside.color = GameResources.GetMapColor(_mapKind);
            ApplyMapEffects();
            return true;
        }
        return false;
    }

    //MapDataLoad
    bool LoadMapData() {
        // Infinity mode always loads the one prefab under kMap, and every other case loads the
        // prefab for the stage number.
        if (isGamePlayScene && GamePlayManager.Instance._gameMode == GameMode.InfinityMode) {
            tGO = GameResources.GetMapPrefab(kMap);
        } else {
            tGO = GameResources.GetMapPrefab(_stage);
        }
        if (tGO != null) {
            tMapData = tGO.GetComponent<MapData>();
            // Later code writes occupancy flags onto the units, so they are written to the object
            // returned by Clone and not to the prefab's own component.
            tMapData = tMapData.Clone();
            mapSaveUnitRows = tMapData.mapSaveUnitRows;
            tMapData.CalculateBounds();
            // Converts the map data's bounds into grid indices. For example, with MapWidth 20 and
            // min_Width -3, this gives -3 + 10 - 1 = 6.
            min_Width = tMapData.min_Width + (GameConfig.MapWidth / 2) - 1;
            max_Width = tMapData.max_Width + (GameConfig.MapWidth / 2) - 1;
            // Height bounds are negated and swapped, because row index grows opposite to the map
            // data's height. With MapHeight 20, a max_Height of 4 and a min_Height of -5, this
            // gives min_Height 6 and max_Height 15.
            min_Height = -tMapData.max_Height + (GameConfig.MapHeight / 2);
            max_Height = -tMapData.min_Height + (GameConfig.MapHeight / 2);
            return true;
        }
        return false;
    }

    //MapDataRestart
    public void StopAllMobCoroutines() {
        for (int index = 0; index < mobs.Count; index++) {
            mobs[index].StopAllCoroutines();
        }
    }
    /// <summary>
    /// Each kind of object goes back through its own release call: boxes are pooled under their
    /// type name, and ground tiles and items under their GameObject name. The lists are emptied
    /// only after every entry has been handled. The character's effects are returned and the
    /// reference is dropped, but the character object is not pooled here.
    /// </summary>
    public void ClearMapObjects(bool initEffects) {
        if (userCharacter != null) {
            userCharacter.ReturnEffectsToPool();
            userCharacter = null;
        }
        for (int index = 0; index < boxes.Count; index++) {
            GameResources.ReturnToPool(boxes[index]._type.ToString(), boxes[index].gameObject);
        }
        for (int index = 0; index < mobs.Count; index++) {
            mobs[index].Release();
        }
        for (int index = 0; index < grounds.Count; index++) {
            GameResources.ReturnToPool(grounds[index].gameObject.name, grounds[index].gameObject);
        }
        for (int index = 0; index < grounds_Impossible.Count; index++) {
            GameResources.ReturnToPool(grounds_Impossible[index].gameObject.name, grounds_Impossible[index].gameObject);
        }
        for (int index = 0; index < items.Count; index++) {
            GameResources.ReturnToPool(items[index].gameObject.name, items[index].gameObject);
        }
        for (int index = 0; index < obstacles.Count; index++) {
            obstacles[index].Despawn(false);
        }
        for (int index = 0; index < bullets.Count; index++) {
            bullets[index].Recycle(false);
        }
        for (int index = 0; index < userBullets.Count; index++) {
            userBullets[index].ReturnToPool();
        }
        for (int index = 0; index < groundHoneys.Count; index++) {
            groundHoneys[index].Deactivate(false);
        }
        GameResources.RecycleVisibleChildren();
        boxes.Clear();
        mobs.Clear();
        grounds.Clear();
        grounds_Impossible.Clear();
        items.Clear();
        obstacles.Clear();
        bullets.Clear();
        userBullets.Clear();
        groundHoneys.Clear();
        // Pass true when leaving the map entirely. LoadStage passes false because ApplyMapEffects
        // sets every effect afterwards.
        if (initEffects) {
            effect_SandWind.SetActive(false);
            effect_Snow.SetActive(false);
            effect_Cloud.HideClouds();
            effect_Magma.SetActive(false);
        }
    }

    //Make Mobs
    List<Mob_Controller> tMobControllers;
    Mob_Controller tMobController;
    /// <summary>
    /// Multiplier for the table counts. It is set to 1 in SpawnMobs, so each batch spawns exactly
    /// the table value.
    /// </summary>
    float tStageRandMobCount;
    /// <summary>
    /// Replaces the mob list with a new one. In Infinity mode during gameplay, no mobs are created
    /// here at all.
    /// </summary>
    void SpawnMobs() {
        mobs = new List<Mob_Controller>();
        if (GamePlayManager.Instance._gameMode != GameMode.InfinityMode || !isGamePlayScene) {
            reserveMobs = new List<Mob_Controller>();
            // Stages 1 to 4 place mobs where the map marks them. Later stages create parked
            // reserve mobs in batches, counted from GameConfig.MobCountTable.
            if (_stage <= 4) {
                for (int height = 0; height < GameConfig.MapHeight; height++) {
                    for (int width = 0; width < GameConfig.MapWidth; width++) {
                        // Rows may hold fewer units than MapWidth, so columns past a row's length
                        // are skipped.
                        if (width >= mapSaveUnitRows[height].mapSaveUnits.Length)
                            continue;
                        tSavedUnit = mapSaveUnitRows[height].mapSaveUnits[width];
                        if (tSavedUnit.mobSpawn != 0) {
                            tGO = GameResources.SpawnFromPool(kMobs + tSavedUnit.mobSpawn);
                            tGO.transform.parent = mobsParent.transform;
                            tGO.transform.localPosition = tSavedUnit.position;
                            tGO.SetActive(true);
                            tMobController = tGO.GetComponent<Mob_Controller>();
                            if (tMobController != null) {
                                tMobController.Spawn(tSavedUnit, _mapKind);
                                mobs.Add(tMobController);
                                GamePlayManager.Instance.AddMobCount(1);
                                tMobController = null;
                            }
                        }
                    }
                }
                GamePlayManager.Instance.UpdateMobCountUi(1);
            } else {
                // The table row is the stage number minus one, and any stage above 100 reuses row
                // 69. Columns 0 to 3 give the counts for the four attack types, in the order
                // below.
                tIndex = _stage - 1;
                if (tIndex >= 100)
                    tIndex = 69;
                tStageRandMobCount = 1f;
                tMobCount = GameConfig.MobCountTable[tIndex, 0];
                SpawnMobBatch(MobAttackType.Normal, (int)(tMobCount * tStageRandMobCount));
                tMobCount = GameConfig.MobCountTable[tIndex, 1];
                SpawnMobBatch(MobAttackType.PushBox, (int)(tMobCount * tStageRandMobCount));
                tMobCount = GameConfig.MobCountTable[tIndex, 2];
                SpawnMobBatch(MobAttackType.Shoot, (int)(tMobCount * tStageRandMobCount));
                tMobCount = GameConfig.MobCountTable[tIndex, 3];
                SpawnMobBatch(MobAttackType.MoveAndPushBox, (int)(tMobCount * tStageRandMobCount));
                if (_stage > 30) {
                    // Adds to the mob count without spawning a mob. For example, stage 31 adds
                    // 30/5 - 5 = 1 and stage 41 adds 3; from stage 71 on, the value 9 or more is
                    // capped at 8.
                    tIndex = (_stage - 1) / 5 - 5;
                    if (tIndex > 8)
                        tIndex = 8;
                    GamePlayManager.Instance.AddMobCount((int)(tIndex * tStageRandMobCount));
                }
                GamePlayManager.Instance.UpdateMobCountUi(1);
            }
        }
    }

    //Load Map Datas
    public void SpawnMapObjects() {
        // Mobs are spawned before the grid scan. The scan then sets mobOn, bulletOn,
        // stagbeetleAttackOn and bulletUserOn back to 0 on every unit it visits.
        maxBoxCount = 0;
        SpawnMobs();
        int boxCount = 0;
        for (int height = 0; height < GameConfig.MapHeight; height++) {
            for (int width = 0; width < GameConfig.MapWidth; width++) {
                if (width >= mapSaveUnitRows[height].mapSaveUnits.Length)
                    continue;
                tSavedUnit = mapSaveUnitRows[height].mapSaveUnits[width];
                tSavedUnit.mobOn = 0;
                tSavedUnit.bulletOn = 0;
                tSavedUnit.stagbeetleAttackOn = 0;
                tSavedUnit.bulletUserOn = 0;
                //UserCharacter
                if (tUserCount > 0 && tSavedUnit.userSpawn == 1 && tUserCount >= 1) {
                    // The character is placed only on the unit whose userSpawn is 1. It is
                    // rescaled and its rotation reset each time, then Respawn gives it this
                    // controller and its start unit.
                    userCharacter = GameResources.FindCharacter(SaveData.SelectedCharacter);
                    tGO = userCharacter != null ? userCharacter.gameObject : null;
                    if (tGO != null) {
                        tGO.transform.parent = usersParent.transform;
                        tGO.transform.localPosition = tSavedUnit.position;
                        tGO.transform.localScale = new Vector3(1.5f, 1.5f, 1.5f);
                        tGO.transform.localRotation = Quaternion.Euler(Vector3.zero);
                        tGO.SetActive(true);
                        userCharacter.enabled = true;
                        userCharacter.Respawn(this, tSavedUnit);
                        tGO = null;
                    } else {
                        // If the selected character cannot be found, the choice goes back to
                        // character 0, as at the intro, the whole stage is loaded again and this
                        // scan stops.
                        SaveData.SelectedCharacter = 0;
                        LoadStage(_stage, tUserCount, _isTest);
                        // Returning here matters: the nested LoadStage has already rebuilt every
                        // list and overwritten the shared scratch fields, so continuing this scan
                        // would place objects a second time.
                        return;
                    }
                }
                //Spawn Boxes
                if (tSavedUnit.mapBox > 0) {
                    boxCount++;
                    // A unit's mapBox value is cast to BoxType, and the name of that value is the
                    // pool key. ClearMapObjects uses the same name when it returns the box.
                    tGO = GameResources.SpawnFromPool(((BoxType)tSavedUnit.mapBox).ToString());
                    tGO.transform.parent = boxesParent.transform;
                    tGO.transform.localPosition = tSavedUnit.position;
                    tGO.SetActive(true);
                    tBox = tGO.GetComponent<Box_Controller>();
                    if (tBox != null) {
                        tBox.PlaceOnMap(tSavedUnit);
                        boxes.Add(tBox);
                        tBox = null;
                    }
                    tGO = null;
                }
                //Spawn Possible Ground
                if (tSavedUnit.ground == 2) {
                    // Walkable ground (value 2) spawns visible tiles only on Snow maps. Each tile
                    // gets an ice light offset by -0.5, 0.2, -0.5, and the lights are not added to
                    // any list.
                    if (_mapKind == MapKind.Snow_001) {
                        tGO = GameResources.SpawnFromPool(tGroundInside2);
                        tGO.transform.parent = groundPossibleIceParent.transform;
                        tGO.transform.localPosition = tSavedUnit.position;
                        grounds.Add(tGO);
                        tMeshRenderer = tGO.GetComponent<MeshRenderer>();
                        // The material is assigned only when a MeshRenderer has to be added. A
                        // pooled tile that already has one keeps its current material.
                        if (tMeshRenderer == null) {
                            tMeshRenderer = tGO.AddComponent<MeshRenderer>();
                            tMeshRenderer.material = material_GroundInside_2;
                        }
                        tGO = GameResources.SpawnFromPool(tIceLight);
                        tGO.transform.position = tSavedUnit.position + new Vector3(-0.5f, 0.2f, -0.5f);
                    }
                    tMeshRenderer = null;
                    tGO = null;
                }
                //Spawn Impossible Ground
                if (tSavedUnit.ground == 1) {
                    // Blocked ground (value 1) is raised by 0.3 and added to grounds_Impossible,
                    // so ClearMapObjects can return it to the pool under its object name.
                    tGO = GameResources.SpawnFromPool(tGround);
                    tGO.transform.parent = groundImpossibleParent.transform;
                    tGO.transform.localPosition = tSavedUnit.position + new Vector3(0, 0.3f, 0);
                    grounds_Impossible.Add(tGO);
                    tMeshRenderer = tGO.GetComponent<MeshRenderer>();
                    if (tMeshRenderer == null) {
                        tMeshRenderer = tGO.AddComponent<MeshRenderer>();
                        tMeshRenderer.material = material_GroundOutside;
                    }
                    tMeshRenderer = null;
                    tGO = null;
                }
                tSavedUnit = null;
            }
        }
    }

    /// <summary>
    /// Pushes only the active box whose collider units include this unit. If none does, nothing
    /// happens.
    /// </summary>
    public void PushBoxAt(MapSaveUnit unit, Direction pushDirection, int pushCount, bool isSlow) {
        tBox = FindBoxAt(unit);
        if (tBox != null) {
            tBox.PushBox(pushDirection, true, pushCount, isSlow, 0, true);
        }
        tBox = null;
    }

    //Get One Box
    public Box_Controller FindBoxAt(MapSaveUnit unit) {
        // Boxes can span several units, so the match uses the box's collider map rather than its
        // position. Inactive pooled boxes are ignored.
        return boxes.Find(x => x.HasColliderMap(unit) && x.gameObject.activeSelf);
    }

    //Get One Mob
    public Mob_Controller FindMobAt(MapSaveUnit unit) {
        // Returns the first active mob on the unit, or null. Use FindMobsAt when several mobs can
        // share a unit.
        return mobs.Find(x => x.IsOnUnit(unit) && x.gameObject.activeSelf);
    }
    public List<Mob_Controller> FindMobsAt(MapSaveUnit unit) {
        return mobs.FindAll(x => x.IsOnUnit(unit) && x.gameObject.activeSelf);
    }

    //Get One Item
    public List<Item_Controller> FindItemsAt(MapSaveUnit unit) {
        // Only active items whose ItemType value is above 6 and that cover the unit are returned.
        return items.FindAll(x => (int)x._type > 6 && x.HasUnit(unit) && x.gameObject.activeSelf);
    }
    public List<Item_Controller> FindBonusItems() {
        return items.FindAll(x => x._type == ItemType.Item_Bonus && x.gameObject.activeSelf);
    }
    public Item_Controller FindBonusItemAt(MapSaveUnit unit) {
        return items.Find(x => x._type == ItemType.Item_Bonus && x.HasUnit(unit) && x.gameObject.activeSelf);
    }
    /// <summary>
    /// Matches active items whose ItemType value is at most 8, or that are Item_Balloon_Coin, and
    /// that cover the unit.
    /// </summary>
    public List<Item_Controller> FindBalloonItemsAt(MapSaveUnit unit) {
        return items.FindAll(x => ((int)x._type <= 8 || x._type == ItemType.Item_Balloon_Coin) && x.HasUnit(unit) && x.gameObject.activeSelf);
    }

    //Get One UserBullet
    public BulletUser_Controller FindUserBulletAt(MapSaveUnit unit) {
        // Active user bullets only. Returns null if none covers the unit.
        return userBullets.Find(x => x.ContainsUnit(unit) && x.gameObject.activeSelf);
    }

    //Get One Bullet
    public Bullet_Controller FindBulletAt(MapSaveUnit unit) {
        // Returns the first active enemy bullet that reports it is tracking this unit.
        return bullets.Find(x => x.IsTrackingUnit(unit) && x.gameObject.activeSelf);
    }

    //Get Is Crush Mobs
    public List<Mob_Controller> KillMobsOnBox(Box_Controller box) {
        // Every mob that is on any of the box's collider units and is not climbing gets OnPushed,
        // and each one adds 1 to the box's comboKill. The list is returned even when empty, and it
        // is also kept in the tMobControllers field.
        tMobControllers = mobs.FindAll(x => x.IsOnAnyUnit(box.colliderMapUnits) && !x.isClimbing);
        if (tMobControllers.Count > 0) {
            for (int i = 0; i < tMobControllers.Count; i++) {
                box.comboKill++;
                tMobControllers[i].OnPushed(box);
            }
        }
        return tMobControllers;
    }

    //Get One Right
    public MapSaveUnit ShiftUnitRight(MapSaveUnit unit, int distance) {
        // All four shift methods find the unit's row and column with a full scan and keep the last
        // match. A unit not in the grid leaves both at 0, so the corner unit is returned.
        tX = 0;
        tY = 0;
        for (int height = 0; height < GameConfig.MapHeight; height++) {
            for (int width = 0; width < GameConfig.MapWidth; width++) {
                if (mapSaveUnitRows[height].mapSaveUnits[width] == unit) {
                    tX = height;
                    tY = width;
                }
            }
        }
        // The column moves only when the whole distance fits; otherwise the same unit is returned.
        // With width 10 and distance 2, column 7 becomes 9 but column 8 stays 8.
        if (tY < GameConfig.MapWidth - distance) {
            tY = tY + distance;
        }
        return mapSaveUnitRows[tX].mapSaveUnits[tY];
    }

    //Get One Left
    public MapSaveUnit ShiftUnitLeft(MapSaveUnit unit, int distance) {
        tX = 0;
        tY = 0;
        for (int height = 0; height < GameConfig.MapHeight; height++) {
            for (int width = 0; width < GameConfig.MapWidth; width++) {
                if (mapSaveUnitRows[height].mapSaveUnits[width] == unit) {
                    tX = height;
                    tY = width;
                }
            }
        }
        // Moves left only when the column is at least the distance. Column 1 with distance 2 stays
        // at 1.
        if (tY > 0 + distance - 1) {
            tY = tY - distance;
        }
        return mapSaveUnitRows[tX].mapSaveUnits[tY];
    }

    //Get One Up
    public MapSaveUnit ShiftUnitUp(MapSaveUnit unit, int distance) {
        tX = 0;
        tY = 0;
        for (int height = 0; height < GameConfig.MapHeight; height++) {
            for (int width = 0; width < GameConfig.MapWidth; width++) {
                if (mapSaveUnitRows[height].mapSaveUnits[width] == unit) {
                    tX = height;
                    tY = width;
                }
            }
        }
        // Up means a lower row index, and the row moves only when it is at least the distance.
        if (tX > 0 + distance - 1) {
            tX = tX - distance;
        }
        return mapSaveUnitRows[tX].mapSaveUnits[tY];
    }

    //Get One Down
    public MapSaveUnit ShiftUnitDown(MapSaveUnit unit, int distance) {
        tX = 0;
        tY = 0;
        for (int height = 0; height < GameConfig.MapHeight; height++) {
            for (int width = 0; width < GameConfig.MapWidth; width++) {
                if (mapSaveUnitRows[height].mapSaveUnits[width] == unit) {
                    tX = height;
                    tY = width;
                }
            }
        }
        // Down means a higher row index, and the row moves only if the result stays at most
        // MapHeight - 1.
        if (tX < GameConfig.MapHeight - distance) {
            tX = tX + distance;
        }
        return mapSaveUnitRows[tX].mapSaveUnits[tY];
    }

    //Make Reserve Mobs
    public void SpawnMobBatch(MobAttackType attackType, int count) {
        // Each mob is parked at local position 20, 20, 0 in state None until it is released. The
        // mob count grows by the requested count even when the pooled object has no
        // Mob_Controller.
        for (int mobIndex = 0; mobIndex < count; mobIndex++) {
            tGO = GameResources.SpawnFromPool(kMobs + (int)attackType);
            tGO.transform.parent = mobsParent.transform;
            tGO.transform.localPosition = new Vector3(20f, 20f, 0f);
            tGO.SetActive(true);
            tMobController = tGO.GetComponent<Mob_Controller>();
            if (tMobController != null) {
                reserveMobs.Add(tMobController);
                tMobController.ChangeState(MobState.None);
                tMobController = null;
            }
            tGO = null;
        }
        GamePlayManager.Instance.AddMobCount(count);
    }

    /// <summary>
    /// Each reserve mob is expected to call this from its Spawn, so that ReleaseReserveMobs moves
    /// on to the next mob.
    /// </summary>
    public void RemoveReserveMob(Mob_Controller mob) {
        reserveMobs.Remove(mob);
    }

    //Summon Mobs
    public void ReleaseReserveMobs(int count) {
        // Units are picked before the loop, so if there are fewer reserve mobs than count, the
        // extra units go unused.
        tSavedUnits = PickRandomFreeUnits(count);
        // Each pass moves the reserve mob at index 0. That mob is expected to leave reserveMobs
        // during Spawn, through RemoveReserveMob, so the next pass takes a new one.
        for (int i = 0; i < count; i++) {
            if (reserveMobs.Count > 0) {
                mobs.Add(reserveMobs[0]);
                reserveMobs[0].Spawn(tSavedUnits[i], _mapKind);
            }
        }
    }
    /// <summary>
    /// Does not touch reserveMobs: it spawns a fresh mob through GameResources.SpawnMob and puts it
    /// straight into play on one random free unit.
    /// </summary>
    public void SpawnReserveMob(MobAttackType attackType) {
        tSavedUnits = PickRandomFreeUnits(1);
        tGO = GameResources.SpawnMob(attackType);
        tGO.transform.parent = mobsParent.transform;
        tMobController = tGO.GetComponent<Mob_Controller>();
        tMobController.Spawn(tSavedUnits[0], _mapKind);
        mobs.Add(tMobController);
        tMobController = null;
    }
    public void ReleaseEightReserveMobs() {
        ReleaseReserveMobs(8);
    }
    /// <summary>
    /// Releases every parked mob at once. Nothing happens when the reserve is empty.
    /// </summary>
    public void ReleaseAllReserveMobs() {
        if (reserveMobs.Count > 0) {
            ReleaseReserveMobs(reserveMobs.Count);
        }
    }

    //Mobs Ceremony
    public void CeremonyAllMobs() {
        // Mobs that are dying, dead, hidden or being pushed are skipped; StunMobs uses the same
        // filter.
        for (int mobCount = 0; mobCount < mobs.Count; mobCount++) {
            if (!mobs[mobCount].IsDying && mobs[mobCount]._state != MobState.Dead && mobs[mobCount]._state != MobState.Hide && mobs[mobCount]._state != MobState.Pushed)
                mobs[mobCount].Ceremony();
        }
    }
    public void StunMobs(float stunTime) {
        for (int mobCount = 0; mobCount < mobs.Count; mobCount++) {
            if (!mobs[mobCount].IsDying && mobs[mobCount]._state != MobState.Dead && mobs[mobCount]._state != MobState.Hide && mobs[mobCount]._state != MobState.Pushed)
                mobs[mobCount].ApplyStun(stunTime);
        }
    }

    //Ground Honey
    public GroundHoney AssignHoneyTarget(MapSaveUnit unit) {
        // With no honey the result is null, and with one honey that honey is returned without any
        // distance check. Otherwise the nearest honey to the unit wins.
        if (groundHoneys.Count <= 0)
            return null;
        if (groundHoneys.Count == 1)
            return groundHoneys[0];
        GroundHoney tResult = null;
        // Starting value for the nearest distance. Honey 1000 units or more away is never chosen,
        // so the result can be null.
        float tDistance = 1000f;
        for (int i = 0; i < groundHoneys.Count; i++) {
            float tCompare = Vector3.Distance(unit.position, groundHoneys[i].currentMap.position);
            if (tCompare < tDistance) {
                tResult = groundHoneys[i];
                tDistance = tCompare;
            }
        }
        return tResult;
    }
    /// <summary>
    /// Entering honey reaches only mobs that have emerged. Leaving honey reaches every mob that is
    /// neither dying nor dead, so mobs still underground also get the exit.
    /// </summary>
    public void NotifyHoney(bool isEnter, GroundHoney honey) {
        if (isEnter) {
            for (int i = 0; i < mobs.Count; i++) {
                if (!mobs[i].IsDying && mobs[i].HasEmerged && mobs[i]._state != MobState.Dead) {
                    mobs[i].OnHoneyEnter(honey);
                }
            }
        } else {
            for (int i = 0; i < mobs.Count; i++) {
                if (!mobs[i].IsDying && mobs[i]._state != MobState.Dead) {
                    mobs[i].OnHoneyExit(honey);
                }
            }
        }
    }
    /// <summary>
    /// Only emerged, living mobs switch to StopAndIdle.
    /// </summary>
    public void StopDiggingMobs() {
        for (int i = 0; i < mobs.Count; i++) {
            if (!mobs[i].IsDying && mobs[i].HasEmerged && mobs[i]._state != MobState.Dead) {
                mobs[i].ChangeState(MobState.StopAndIdle);
            }
        }
    }

    //Get Surrounding Units
    public List<MapSaveUnit> GetSurroundingUnits(MapSaveUnit unit, int range) {
        // Returns a square of units, clamped to the grid, centered on the unit and including the
        // unit itself. With range 1, a unit in the middle gives 9 units and a corner unit gives 4.
        // A new list is built on each call.
        tSavedMapEdges = new List<MapSaveUnit>();
        int hPoint = 0;
        int lPoint = 0;
        for (int height = 0; height < GameConfig.MapHeight; height++) {
            for (int width = 0; width < GameConfig.MapWidth; width++) {
                if (mapSaveUnitRows[height].mapSaveUnits[width] == unit) {
                    hPoint = height;
                    lPoint = width;
                }
            }
        }
        // Each side is clamped separately, so a unit at row 0 gets rows 0 to range instead of a
        // shifted window.
        int startHeight = (hPoint - range >= 0) ? hPoint - range : 0;
        int startWidth = (lPoint - range >= 0) ? lPoint - range : 0;
        int endHeight = (hPoint + range < GameConfig.MapHeight) ? hPoint + range : GameConfig.MapHeight - 1;
        int endWidth = (lPoint + range < GameConfig.MapWidth) ? lPoint + range : GameConfig.MapWidth - 1;
        for (int heightAround = startHeight; heightAround <= endHeight; heightAround++) {
            for (int widthAround = startWidth; widthAround <= endWidth; widthAround++) {
                tSavedMapEdges.Add(mapSaveUnitRows[heightAround].mapSaveUnits[widthAround]);
            }
        }
        return tSavedMapEdges;
    }

    //Set Party Mode
    public void SetAllPartyMode(bool isParty) {
        // Living mobs get the party flag. userCharacter must be set, because it is checked without
        // a null test.
        for (int i = 0; i < mobs.Count; i++) {
            tMobController = mobs[i];
            if (!tMobController.IsDying) {
                tMobController.SetPartyMode(isParty);
            }
        }
        tMobController = null;
        if (!userCharacter.IsDeadState()) {
            userCharacter.SetPartyTime(isParty);
        }
    }

    //Random Free Units
    public List<MapSaveUnit> PickRandomFreeUnits(int count) {
        // Draws random cells until count distinct units have been found. Each unit must not be
        // blocked ground, a mob spawn, occupied by the user or holding a box, and no unit in the 3
        // by 3 square around it may be a mob spawn. The loop ends only when enough units qualify,
        // and a count of 0 still draws once and may return one unit.
        List<MapSaveUnit> pickedUnits = new List<MapSaveUnit>();
        List<MapSaveUnit> aroundUnits = new List<MapSaveUnit>();
        do {
            tX = Random.Range(0, GameConfig.MapHeight);
            tY = Random.Range(0, GameConfig.MapWidth);
            tSavedUnit = mapSaveUnitRows[tX].mapSaveUnits[tY];
            if (tSavedUnit.ground != 1 && tSavedUnit.mobSpawn == 0 && !pickedUnits.Contains(tSavedUnit) && tSavedUnit.userOn == 0 && tSavedUnit.mapBox == 0) {
                aroundUnits = GetSurroundingUnits(tSavedUnit, 1);
                bool isNearMobSpawn = false;
                for (int i = 0; i < aroundUnits.Count; i++) {
                    if (aroundUnits[i].mobSpawn > 0) {
                        isNearMobSpawn = true;
                        break;
                    }
                }
                if (!isNearMobSpawn)
                    pickedUnits.Add(tSavedUnit);
            }
        } while (pickedUnits.Count < count);
        return pickedUnits;
    }

    //Random Empty Units
    public List<MapSaveUnit> PickRandomEmptyUnits(int count) {
        // Only units with no box, no user and ground value 0 qualify. Outside Infinity mode, units
        // with a mob on them are also skipped. The loop ends when exactly count units have been
        // collected.
        tSavedUnits = new List<MapSaveUnit>();
        while (true) {
            tX = Random.Range(0, GameConfig.MapHeight);
            tY = Random.Range(0, GameConfig.MapWidth);
            tSavedUnit = mapSaveUnitRows[tX].mapSaveUnits[tY];
            if (tSavedUnit.mapBox == 0 && tSavedUnit.userOn == 0 && tSavedUnit.ground == 0 && !tSavedUnits.Contains(tSavedUnit)) {
                if (GamePlayManager.Instance._gameMode != GameMode.InfinityMode && tSavedUnit.mobOn > 0)
                    continue;
                tSavedUnits.Add(tSavedUnit);
            }
            if (tSavedUnits.Count == count)
                break;
        }
        return tSavedUnits;
    }

    //All Empty Units
    public List<MapSaveUnit> GetEmptyUnits() {
        // Scans the whole grid and returns every unit with no item, no user, no box and no mob
        // spawn that is not blocked ground. The list is empty if none qualify.
        tSavedUnits = new List<MapSaveUnit>();
        for (int height = 0; height < GameConfig.MapHeight; height++) {
            for (int width = 0; width < GameConfig.MapWidth; width++) {
                tSavedUnit = mapSaveUnitRows[height].mapSaveUnits[width];
                if (tSavedUnit.itemOn == 0 && tSavedUnit.userOn == 0 && tSavedUnit.mapBox == 0 && tSavedUnit.ground != 1 && tSavedUnit.mobSpawn == 0) {
                    tSavedUnits.Add(tSavedUnit);
                }
                tSavedUnit = null;
            }
        }
        return tSavedUnits;
    }

    //Random Box Units
    public List<MapSaveUnit> PickBoxUnits(int count, bool isEmpty) {
        // Draws from interior rows and columns only. With isEmpty, it collects units with no box;
        // otherwise it collects units whose mapBox is exactly 1.
        tSavedUnits = new List<MapSaveUnit>();
        tVectors = new List<Vector2>();
        while (tSavedUnits.Count < count) {
            tX = Random.Range(1, GameConfig.MapHeight - 1);
            tY = Random.Range(1, GameConfig.MapWidth - 1);
            // Find returns Vector2.zero when no entry matches, and drawn coordinates start at 1,
            // so zero means this cell has not been tried yet.
            tVector2 = tVectors.Find(vec => vec.x == tX && vec.y == tY);
            if (tVector2 == Vector2.zero) {
                tSavedUnit = mapSaveUnitRows[tX].mapSaveUnits[tY];
                if (isEmpty) {
                    if (tSavedUnit.mapBox == 0 && !tSavedUnits.Contains(tSavedUnit))
                        tSavedUnits.Add(tSavedUnit);
                } else if (tSavedUnit.mapBox == 1 && !tSavedUnits.Contains(tSavedUnit)) {
                    tSavedUnits.Add(tSavedUnit);
                }
                tVectors.Add(new Vector2(tX, tY));
            }
            // Stops once every interior cell has been tried, so the result can hold fewer than
            // count units.
            if (tVectors.Count >= maximumPushedBoxCount)
                break;
        }
        tSavedUnit = null;
        return tSavedUnits;
    }

    //Random Edge Unit
    public MapSaveUnit PickEdgeUnit(Direction direction) {
        // The row or column along the chosen edge comes from the bounds set in LoadMapData, and
        // the max value itself is never drawn.
        if (direction == Direction.Left) {
            tX = Random.Range(min_Height, max_Height);
            tY = 0;
        } else if (direction == Direction.Right) {
            tX = Random.Range(min_Height, max_Height);
            tY = GameConfig.MapWidth - 1;
        } else if (direction == Direction.Up) {
            tX = 0;
            tY = Random.Range(min_Width, max_Width);
        } else {
            tX = GameConfig.MapHeight - 1;
            tY = Random.Range(min_Width, max_Width);
        }
        return mapSaveUnitRows[tX].mapSaveUnits[tY];
    }

    //Set GroundObstacle
    public void SpawnGroundObstacle(MapSaveUnit unit, ItemType itemType) {
        // The obstacle gets its unit and the 3 by 3 square around it. Water and mud balloons
        // choose the pool key for the obstacle.
        tSavedMapEdges = GetSurroundingUnits(unit, 1);
        if (itemType == ItemType.Item_Balloon_Water) {
            tGO = GameResources.SpawnFromPool(tObsWater);
        } else if (itemType == ItemType.Item_Balloon_Mud) {
            tGO = GameResources.SpawnFromPool(tObsMud);
        }
        tGO.transform.position = unit.position;
        GroundObstacle obstacleController = tGO.GetComponent<GroundObstacle>();
        obstacleController.Spawn(unit, tSavedMapEdges);
        obstacles.Add(obstacleController);
        tSavedMapEdges = null;
        tGO = null;
    }

    //GetBoxInside
    public List<MapSaveUnit> FindLooseBoxUnits(MapData mapData, int maxCount) {
        // Selects interior units that hold a box in the given map data but are now empty, whose
        // unit one row up is also empty, and that have fewer than two boxed neighbours.
        tSavedMapEdges = new List<MapSaveUnit>();
        for (int h = 1; h < GameConfig.MapHeight - 1; h++) {
            for (int w = 1; w < GameConfig.MapWidth - 1; w++) {
                // h - 1 is always valid because the scan starts at row 1.
                if (mapData.mapSaveUnitRows[h].mapSaveUnits[w].mapBox > 0 && mapSaveUnitRows[h].mapSaveUnits[w].mapBox == 0 && mapSaveUnitRows[h - 1].mapSaveUnits[w].mapBox == 0 && !HasNearbyBoxes(mapSaveUnitRows[h].mapSaveUnits[w]))
                    tSavedMapEdges.Add(mapSaveUnitRows[h].mapSaveUnits[w]);
            }
        }
        // Random units are removed until at most maxCount remain. If there are fewer candidates,
        // all of them are kept.
        while (tSavedMapEdges.Count > maxCount) {
            check = Random.Range(0, tSavedMapEdges.Count);
            tSavedMapEdges.RemoveAt(check);
        }
        return tSavedMapEdges;
    }
    /// <summary>
    /// Checks the four neighbours given by the Direction values -2, -1, 1 and 2 through
    /// CharacterUnlockRules.GetNeighborUnit. Returns true when two or more of them hold a box.
    /// </summary>
    bool HasNearbyBoxes(MapSaveUnit unit) {
        check = 0;
        for (int i = -2; i <= 2; i++) {
            if (i == 0) continue;
            if (CharacterUnlockRules.GetNeighborUnit(unit, (Direction)i).mapBox > 0) {
                check++;
            }
        }
        if (check >= 2)
            return true;
        else
            return false;
    }
}
