using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// Builds a test stage from the game's own classes, as the intro and the scene would hand it in: the
// managers the intro keeps across loads, the host's content (characters, pooled prefabs, blank art) and
// the shipped map, or a map a test lays out under Prefabs/MapDatas; then plays it: loading the scene,
// walking, pushing, the count and losing the last life.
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
        var c = UnityEngine.Object.Instantiate(Content.Prefab<T>(typeof(T).Name));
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

    // The shipped map played in the mode from the stage: the player at (-4, 0, 0), two cells left of the box that closes
    // the corridor of the two ladybugs.
    public static GamePlayManager Shipped(GameMode mode, int stage)
    {
        Intro(mode, stage);
        IntroExtras();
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

    // The resources, then the play scene up to the given state.
    public static GamePlayManager Load(GameState until)
    {
        Resources();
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
    // from layout; the test's own pools; no balloons but the tests' own.
    public static GamePlayManager Stage(Action<MapData> layout, Action pools, int character = 0)
    {
        Intro(GameMode.ClassicMode, 1);
        var map = Map("a_001_14");
        map.Unit(3, 8).userSpawn = 1;
        layout(map);
        Resources(character);
        SaveData.SelectedCharacter = character;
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

    // Turns toward a side without stepping (the cell there is blocked) and pushes, then runs the frames.
    public static void Push(KeyCode key, int frames = 60)
    {
        StandIn.HoldKey(key);
        StandIn.Step(2);
        StandIn.ReleaseKey(key);
        StandIn.PressKey(KeyCode.X);
        StandIn.Step(frames);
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

    // The host's content: the player and the art under Resources, and the ResourceManager prefab, which loads its
    // lists into GameResources as at start-up.
    public static void Resources(int characterNumber = 0)
    {
        Content.Register(new[] { characterNumber });
        var manager = UnityEngine.Object.Instantiate(Content.ResourceManager()).GetComponent<ResourceManager>();
        manager.Initialize();
        // One list entry a frame; stepped here, not by Run, whose GamePlayManager.Instance would make a manager in this scene.
        for (int i = 0; i < 200 && !manager.isInit; i++) StandIn.Step();
    }

    public static T Pool<T>(T prefab, int size) where T : Component
    {
        GameResources.RegisterResource(new ResourceInfo { name = prefab.name, obj = prefab.gameObject, size = size });
        return prefab;
    }
}
