using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// Builds a test stage from the game's own classes, as the intro, the scene and the prefabs would hand
// it in: the managers the intro keeps across loads, a map prefab under Prefabs/MapDatas, the player
// under Prefabs/Users, the pooled prefabs through GameResources.RegisterResource and blank art;
// then plays it: loading the scene, walking, pushing, the count and losing the last life.
public static class StageBuilder
{
    // What the intro leaves behind before it loads Scene_02_Game.
    public static GameManager Intro(GameMode mode, int startStage)
    {
        var gm = Kept<GameManager>();
        gm.playedTutorial = true;
        gm.selectedMode = mode;
        gm.startStage = startStage;
        SaveData.Reset();
        UnityEngine.Random.InitState(1);
        Kept<ChangeSceneManager>();
        Kept<AdvertisementManager>();
        Kept<Transition_Controller>().sprites_Transition = new[] { new Sprite() };
        var sound = Kept<SoundManager>();
        var clips = sound.soundManager_Resource;
        foreach (List_BGM b in Enum.GetValues(typeof(List_BGM))) { clips.listBGMEnum.Add(b); clips.listBGMClip.Add(new AudioClip()); }
        foreach (List_EffectSound e in Enum.GetValues(typeof(List_EffectSound))) { clips.listEffectsEnum.Add(e); clips.listEffectsClip.Add(new AudioClip()); }
        sound.Init(1f, 1f);
        sound.StartCoroutine(sound.LoadSoundResources());
        return gm;
    }

    static T Kept<T>() where T : Component
    {
        var c = UnityEngine.Object.Instantiate(Prefab<T>(typeof(T).Name));
        UnityEngine.Object.DontDestroyOnLoad(c.gameObject);
        return c;
    }

    // A map prefab for a stage, named as GameResources.GetMapPrefab(stage) looks it up ("a_001_14" for stage 1).
    public static MapData Map(string name)
    {
        var go = StandIn.CreatePrefab(name);
        var map = go.AddComponent<MapData>();
        map.CreateGrid();
        StandIn.RegisterPrefab("Prefabs/MapDatas/" + name, go);
        return map;
    }

    // One map that every classic stage falls back to: the player at row 3 of the middle column, a box below it and
    // a ladybug's hole further down that column, a second box aside; extra ladybug holes where a test asks.
    public static void ClassicMap(params (int row, int col)[] ladybugs)
    {
        var map = Map("a_001_14");
        map.Unit(3, 8).userSpawn = 1;
        map.Unit(4, 8).mapBox = (int)BoxType.Box_Normal;
        map.Unit(2, 2).mapBox = (int)BoxType.Box_Normal;
        map.Unit(7, 8).mobSpawn = (int)MobAttackType.Normal;
        foreach (var (row, col) in ladybugs) map.Unit(row, col).mobSpawn = (int)MobAttackType.Normal;
    }

    // That map played in the mode from the stage, with what else the intro keeps.
    public static GamePlayManager Play(GameMode mode, int stage, params (int row, int col)[] ladybugs)
    {
        Intro(mode, stage);
        IntroExtras();
        ClassicMap(ladybugs);
        return Load(GameState.Game_Play);
    }

    // What else the intro leaves: the sentences, the ad managers (initialised) and the network check.
    public static void IntroExtras()
    {
        LanguageManager.LoadResources();
        var ads = new GameObject("AdsManager").AddComponent<AdsManager>();
        ads._unityAdsManager = ads.gameObject.AddComponent<UnityAdsManager>();
        ads._adColonyManager = ads.gameObject.AddComponent<AdColonyManager>();
        ads.Initialize();
        UnityEngine.Object.DontDestroyOnLoad(new GameObject("GooglePluginManager").AddComponent<GooglePluginManager>().gameObject);
    }

    // The resources with the mobs the later stages hold in reserve, then the play scene up to the given state.
    public static GamePlayManager Load(GameState until)
    {
        Resources();
        foreach (var type in new[] { MobAttackType.PushBox, MobAttackType.Shoot, MobAttackType.MoveAndPushBox })
            Mob(type, 100, 2f);
        return Enter(until);
    }

    // Loads the play scene as the program does and steps until the game reaches the state.
    public static GamePlayManager Enter(GameState until = GameState.Game_Play)
    {
        Scenes.RegisterAll();
        SceneManager.LoadScene(nameof(SceneKind.Scene_02_Game));
        return Run(() => GamePlayManager.Instance?.State == until, 400);
    }

    // A hand-built classic stage 1 with the player (the given character) at row 3 of the middle column and the rest
    // from layout; blocked ground, honey and the test's own pools; no balloons but the tests' own.
    public static GamePlayManager Stage(Action<MapData> layout, Action pools, int character = 0)
    {
        Intro(GameMode.ClassicMode, 1);
        var map = Map("a_001_14");
        map.Unit(3, 8).userSpawn = 1;
        layout(map);
        Resources(character);
        SaveData.SelectedCharacter = character;
        Pool(Prefab<MeshRenderer>("Ground_Outside"), 16);
        var honey = Prefab<GroundHoney>("GroundObject");
        honey.infos = new Info_GroundObject[0];
        Pool(honey, 2);
        pools();
        var game = Enter();
        game.extraSpawn_controller.StopSpawning();
        return game;
    }

    public static MapSaveUnit At(int row, int col) => MapData_Controller.Instance.mapSaveUnitRows[row].mapSaveUnits[col];
    public static Character_Controller Player => MapData_Controller.Instance.userCharacter;

    // The player walks one cell with an arrow key held until it gets there.
    public static void Walk(KeyCode key, int row, int col)
    {
        StandIn.HoldKey(key);
        Run(() => Player.currentMapUnit == At(row, col) && Player.State == CharacterState.idle, 120);
        StandIn.ReleaseKey(key);
        StandIn.Step();
    }

    // Turns toward a side without stepping (the cell there is blocked) and pushes.
    public static void Push(KeyCode key)
    {
        StandIn.HoldKey(key);
        StandIn.Step(2);
        StandIn.ReleaseKey(key);
        StandIn.PressKey(KeyCode.X);
        StandIn.Step(60);
    }

    // What the count animation's events call, in order.
    public static void Count(GamePlayManager game)
    {
        var ui = game.playSceneUIManager.gameObject;
        foreach (var e in new[] { "PlaySoundEffectCount_01", "PlaySoundEffectCount_02", "PlaySoundEffectCount_03", "CountFinish" })
            ui.SendMessage(e);
    }

    // Kills the first ladybug, walks into the one at (3, 10) with one life left and returns the continue screen.
    public static ContinueUIManager LoseLastLife(GamePlayManager game)
    {
        StandIn.PressKey(KeyCode.X);
        var ladybug = game.mapData_Controller.mobs.Find(m => m.currentMapUnit.position.x == 2f);
        Run(() => ladybug._state == MobState.Idle, 300);
        StandIn.HoldKey(KeyCode.RightArrow);
        game.scoreManager._life_1p = 1;
        Run(() => game.State == GameState.Game_Continue, 1200);
        StandIn.ReleaseKey(KeyCode.RightArrow);
        Assert.Equal(0f, Time.timeScale);
        var panel = game._gameMode == GameMode.ClassicMode ? game._continueManager_Classic : game._continueManager_NotSave;
        Assert.True(panel.gameObject.activeSelf);
        return panel;
    }

    // Steps frames until the condition holds (at most frames), then asserts it, with the last log lines if it does not.
    public static GamePlayManager Run(Func<bool> until, int frames)
    {
        for (int i = 0; i < frames && !until(); i++) StandIn.Step();
        Assert.True(until(), string.Join("\n", StandIn.Logs.GetRange(Math.Max(0, StandIn.Logs.Count - 15), Math.Min(15, StandIn.Logs.Count))));
        return GamePlayManager.Instance;
    }

    public static MapSaveUnit Unit(this MapData map, int row, int col) => map.mapSaveUnitRows[row].mapSaveUnits[col];

    // The player prefab, the pooled prefabs the stage code spawns and the art it indexes; then GameResources
    // loads them as ResourceManager does at start-up.
    public static void Resources(int characterNumber = 0)
    {
        var user = Prefab<Character_Controller>("User_" + characterNumber.ToString("00"));
        user._userNumber = 1;
        user._characterNumber = characterNumber;
        StandIn.RegisterPrefab("Prefabs/Users/" + user.name, user.gameObject);

        Art<Texture>("_Resources/Textures/GameScene/Box_Boxs", 5);
        Art<Texture>("_Resources/Textures/GameScene/Box_Grounds/GroundInside", 5);
        Art<Texture>("_Resources/Textures/GameScene/Box_Grounds/GroundSkill", 5);
        foreach (var mob in new[] { "LadyBug", "FireFly", "Stagbeetle", "FireAnt" })
            Art<Texture>("_Resources/Textures/GameScene/Characters/" + mob, 5);
        Art<Sprite>("_Resources/Textures/UI/Numbers/Number_kill", 20);
        foreach (var numbers in new[] { "number_white_120px_group", "number_score", "Number_Combo" })
            Art<Sprite>("_Resources/Textures/UI/Numbers/" + numbers, 10);
        GameResources.PooledObjects.Clear();
        GameResources.ResourceInfos.Clear();
        GameResources.Initialize();

        var box = Prefab<Box_Controller>("Box_Normal");
        box._type = BoxType.Box_Normal;
        Pool(box, 4);
        Mob(MobAttackType.Normal, 100, 2f);
        Pool(Prefab<ScorePointManager>(StringKeys.ScorePoint), 4);
        foreach (var key in new[] { "Effect_Dust", "Effect_Walk", "Effect_Walk_Fast", "Effect_MobDieBlood", "Effect_BoxBroken", "Effect_Angry" })
            Pool(Prefab<ParticleEffect_Controller>(key), 4);
        foreach (var key in new[] { "Hole", "Effect_Revival", "Effect_User_Die_Circle", "Effect_Stun", "DieAni_Box_12", "DieAni_Box_7", "Effect_Eat", "Effect_EatCoin", "Effect_EatCoin_2" })
            Pool(Prefab<PoolObject_Controller>(key), 4);
        Pool(Prefab<DieAnimation_Controller>("DieAni_Mob_01"), 4);
        foreach (var key in new[] { "Effect_DestroyBalloon", "Effect_DigHole" })
        {
            var anim = Prefab<SpriteAnimation>(key);
            anim.sprites = new[] { new Sprite() };
            Pool(anim, 4);
        }
        foreach (var key in new[] { "Extra_Balloon", "Item_Balloon_Water", "Item_Balloon_Mud", "Item_Balloon_Coin", "Item_Balloon_Score" })
        {
            var balloon = Prefab<MoveItem_Controller>(key);
            balloon.gameObject.AddComponent<Animator>();
            Pool(balloon, 4);
        }
    }

    public static Mob_Controller Mob(MobAttackType type, int score, float speed)
    {
        var mob = Prefab<Mob_Controller>("Mob_0" + (int)type);
        mob._info = new MobInfo { attackType = type, score = score, speed = speed };
        UnityEngine.Object.DestroyImmediate(mob.effect_DigHole.gameObject); // taken from the pool when the mob digs out
        StandIn.CreatePrefab(StringKeys.Character).transform.SetParent(mob.transform, false);
        return Pool(mob, 4);
    }

    static void Art<T>(string path, int count) where T : UnityEngine.Object, new()
    {
        for (int i = 0; i < count; i++) StandIn.RegisterPrefab(path + "/" + i, new T { name = i.ToString() });
    }

    public static T Pool<T>(T prefab, int size) where T : Component
    {
        GameResources.RegisterResource(new ResourceInfo { name = prefab.name, obj = prefab.gameObject, size = size });
        return prefab;
    }

    // A prefab whose empty references point at parts of its own, as the editor wires them: a child
    // object carrying each referenced component (renderers with a material), or a child object.
    public static T Prefab<T>(string name) where T : Component
    {
        var go = StandIn.CreatePrefab(name);
        var c = go.AddComponent<T>();
        Wire(c, 0);
        return c;
    }

    static void Wire(Component c, int depth)
    {
        if (c is Renderer r && r.sharedMaterial == null) r.sharedMaterial = new Material();
        if (depth > 2 || c.GetType().Assembly == typeof(GameObject).Assembly) return;
        for (Type t = c.GetType(); t != typeof(MonoBehaviour) && t != null; t = t.BaseType)
            foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                if (!(f.IsPublic || f.IsDefined(typeof(SerializeField))) || f.GetValue(c) as UnityEngine.Object != null) continue;
                if (f.FieldType != typeof(GameObject) && (!typeof(Component).IsAssignableFrom(f.FieldType) || f.FieldType.IsAbstract)) continue;
                var child = StandIn.CreatePrefab(f.Name);
                child.transform.SetParent(c.transform, false);
                if (f.FieldType == typeof(GameObject)) { f.SetValue(c, child); continue; }
                var part = f.FieldType == typeof(Transform) ? child.transform : child.AddComponent(f.FieldType);
                f.SetValue(c, part);
                Wire(part, depth + 1);
            }
    }
}
