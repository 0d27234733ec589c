using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Builds a test stage from the game's own classes, as the intro, the scene and the prefabs would hand
/// it in: the managers the intro keeps across loads, a map prefab under Prefabs/MapDatas, the player
/// under Prefabs/Users, the pooled prefabs through GameResources.RegisterResource and blank art.
/// </summary>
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

    // Steps frames until the condition holds (at most frames), then asserts it, with the last log lines if it does not.
    public static GamePlayManager Run(Func<bool> until, int frames)
    {
        for (int i = 0; i < frames && !until(); i++) StandIn.Step();
        Xunit.Assert.True(until(), string.Join("\n", StandIn.Logs.GetRange(Math.Max(0, StandIn.Logs.Count - 15), Math.Min(15, StandIn.Logs.Count))));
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
