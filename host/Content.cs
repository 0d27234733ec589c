using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

// The game's content that the first commit lacks, as blank objects carrying the game's own components: the characters,
// the prefabs the map tool loads and the art folders, under the stand-in's Resources; and the ResourceManager prefab,
// whose lists hold every prefab the stage code spawns from the pool by name (boxes, mobs, items and balloons, bullets,
// effects, grounds), each with the component that the spawning code reads from it.
public static class Content
{
    // A blank body under Prefabs/Users (and its dead body under Prefabs/UsersDead, which the play shows when it
    // dies) for each character number, so a stage can be played with any of them; the art folders that
    // GameResources.Initialize and the play scene load (blank art named 0..n-1, the icons named by character);
    // and the boxes, mobs and ground tiles under the paths the map tool loads.
    public static void Register(IEnumerable<int> characters)
    {
        foreach (int number in characters)
        {
            var user = Prefab<Character_Controller>("User_" + number.ToString("00"));
            user._userNumber = 1;
            user._characterNumber = number;
            StandIn.RegisterPrefab("Prefabs/Users/" + user.name, user.gameObject);
            var dead = Prefab<CharacterDead_Controller>("UserDead_" + number.ToString("00"));
            dead._characterNumber = number;
            StandIn.RegisterPrefab("Prefabs/UsersDead/" + dead.name, dead.gameObject);
            StandIn.RegisterPrefab("_Resources/Textures/GameScene/CharacterIcons/CharacterIcons/" + number, new Sprite { name = number.ToString() });
        }

        // Five of each: one a map kind, and the boxes' and grounds' fifth (GetDefaultGroundInsideTexture, a mob's level 4).
        Art<Texture>("_Resources/Textures/GameScene/Box_Boxs", 5);
        Art<Texture>("_Resources/Textures/GameScene/Box_Grounds/GroundInside", 5);
        Art<Texture>("_Resources/Textures/GameScene/Box_Grounds/GroundSkill", 5);
        foreach (var mob in new[] { "LadyBug", "FireFly", "Stagbeetle", "FireAnt" })
            Art<Texture>("_Resources/Textures/GameScene/Characters/" + mob, 5);
        // The digits 0-9 (page, score, cooldown and combo numbers); the kill numbers come in two sets of ten.
        foreach (var numbers in new[] { "number_white_120px_group", "GameSceneTexts", "number_score", "Number_Combo" })
            Art<Sprite>("_Resources/Textures/UI/Numbers/" + numbers, 10);
        Art<Sprite>("_Resources/Textures/UI/Numbers/Number_kill", 20);

        foreach (BoxType type in Enum.GetValues(typeof(BoxType)))
            StandIn.RegisterPrefab("Prefabs/Boxes/" + type, Box(type).gameObject);
        foreach (var mob in Mobs())
            StandIn.RegisterPrefab("Prefabs/Mobs/" + mob.name, mob.gameObject);
        foreach (var path in new[] { MapTool.STR_GROUND_INSIDE, MapTool.STR_GROUND_INSIDE_2, MapTool.STR_GROUND_OUTSIDE })
            StandIn.RegisterPrefab(path, Prefab<MeshRenderer>(path.Substring(path.LastIndexOf('/') + 1)).gameObject);
    }

    // The ResourceManager prefab that the intro's GameManager starts: its lists, registered with GameResources at start.
    // A bullet of a character's own (Bullet_User_N) is not among them: it is spawned for a fire or range skill, and the
    // characters here have none.
    public static GameObject ResourceManager()
    {
        var go = StandIn.CreatePrefab("ResourceManager");
        var resources = go.AddComponent<ResourceManager>();
        var effects = new List<Component>();
        foreach (var key in new[] { StringKeys.ScorePoint, StringKeys.ScorePointKor, StringKeys.ScorePointJp })
            effects.Add(Prefab<ScorePointManager>(key));
        var counts = Prefab<SkillCountsManager>("SkillCounts");
        counts.sprites_Count = Array.ConvertAll(new int[7], i => new Sprite()); // the countdown's seven digits
        effects.Add(counts);
        var text = Prefab<UI_TextEffect_Controller>("TextEffect_Bomb");
        text.gameObject.AddComponent<Animator>();
        text.isReleaseObject = true;
        text.objectName = text.name;
        effects.Add(text);
        // What the code keeps as a pooled object: a stun's stars, holes, the exclamation mark, the ground a stag beetle breaks.
        foreach (var key in new[] { "Effect_Stun", "Hole", "ExclamationMark", "Effect_GroundPiece" })
            effects.Add(Pooled(key));
        var attack = StandIn.CreatePrefab("StagBeetleAttackMachine").AddComponent<StagBeetleAttackMachine>();
        attack._poolObjectController = Pooled(attack.gameObject);
        effects.Add(attack);
        foreach (var key in new[] { "Effect_DigHole", "Effect_DestroyBalloon" })
        {
            var anim = Prefab<SpriteAnimation>(key);
            anim.sprites = new[] { new Sprite() };
            effects.Add(anim);
        }
        // Particles: those the code plays and those it only places.
        foreach (var key in new[] { "Effect_Dust", "Effect_Walk", "Effect_Walk_Fast", "Effect_MudDrop", "Effect_Angry", "Effect_Bomb", "Effect_Bomb_Small",
            "Effect_Revival", "Effect_User_Die_Circle", StringKeys.EffectShot, StringKeys.EffectEat, StringKeys.EffectEatBonus, "Effect_EatCoin", "Effect_EatCoin_2" })
            effects.Add(Particle(key));
        resources.resourceInfos = Infos(effects, 4);

        resources.resourceBullets = Infos(new[] { Prefab<Bullet_Controller>(StringKeys.Bullet) }, 4);
        resources.resourceMobs = Infos(Mobs(), 4);

        // Items dropped by an item box and the bonus time, each of its own kind; the balloons the spawners launch and the
        // score balloon a combo sends (the extra balloon gets its letter when launched).
        var items = new List<Component>();
        foreach (var type in new[] { ItemType.Item_Power, ItemType.Item_Stun, ItemType.Item_Honey, ItemType.Item_BonusMaker, ItemType.Item_Bonus })
        {
            var item = Prefab<Item_Controller>(type.ToString());
            item._type = type;
            item._score = 100; // plain, as the tests give it: no table in the code
            items.Add(item);
        }
        foreach (var key in new[] { "Extra_Balloon", "Item_Balloon_Score", "Item_Balloon_Water", "Item_Balloon_Mud", "Item_Balloon_Coin" })
        {
            var balloon = Prefab<MoveItem_Controller>(key);
            balloon.gameObject.AddComponent<Animator>();
            if (Enum.TryParse(key, out ItemType type)) balloon._type = type;
            items.Add(balloon);
        }
        resources.resoureceItems = Infos(items, 4);

        var boxes = new List<Component>();
        foreach (BoxType type in Enum.GetValues(typeof(BoxType)))
            boxes.Add(Box(type));
        resources.resoureceBoxes = Infos(boxes, 4);

        // The tiles of an 18x12 map: blocked ground, and the snow maps' walkable ice with its light.
        var grounds = new List<ResourceInfo>(Infos(new Component[] { Prefab<MeshRenderer>("Ground_Outside"), Prefab<MeshRenderer>("Ground_Inside_2"), Particle("Effect_IceLight") }, 16));
        // The honey a skill or an item lays, and the puddles a water or mud balloon leaves.
        var obstacles = new List<Component> { Prefab<GroundHoney>("GroundObject") };
        foreach (var type in new[] { ItemType.Item_Balloon_Water, ItemType.Item_Balloon_Mud })
        {
            var obstacle = Prefab<GroundObstacle>(type == ItemType.Item_Balloon_Water ? "GroundObstacle_Water" : "GroundObstacle_Mud");
            obstacle._type = type;
            obstacle.objectName = obstacle.name;
            obstacles.Add(obstacle);
        }
        grounds.AddRange(Infos(obstacles, 4));
        resources.resoureceGrounds = grounds.ToArray();

        var dying = new List<Component>();
        foreach (var key in new[] { "DieAni_Mob_01", "DieAni_Mob_02", "DieAni_Mob_03", "DieAni_Mob_04", "DieAni_Box_12", "DieAni_Box_7", "DieAni_Box_Jelly" })
        {
            var die = Prefab<DieAnimation_Controller>(key);
            die._name = key;
            dying.Add(die);
        }
        resources.resoureceDieEffects = Infos(dying, 4);
        resources.resoureceDieParticles = Infos(new Component[] { Particle(StringKeys.EffectMobDieBlood), Particle(StringKeys.EffectBoxBroken) }, 4);
        return go;
    }

    static ResourceInfo[] Infos(IEnumerable<Component> prefabs, int size) =>
        new List<Component>(prefabs).ConvertAll(p => new ResourceInfo { name = p.name, obj = p.gameObject, size = size }).ToArray();

    static Box_Controller Box(BoxType type)
    {
        var box = Prefab<Box_Controller>(type.ToString());
        box._type = type;
        return box;
    }

    // The four kinds (Mob_0 and the MobAttackType number), each with the "Character" child its Awake looks up. The effects
    // it spawns for itself (dig hole, stun) and the player it follows are left empty: the mob fills them in play.
    // Scores: no table in the code, so those the tests gave (ladybug 100, firefly 200, stag beetle 100, fire ant 300);
    // speed 2 for each, the ladybug's in Mob_Controller.MoveSpeed's comment (the kinds differ by its own factors).
    static Mob_Controller[] Mobs()
    {
        var scores = new Dictionary<MobAttackType, int> { [MobAttackType.Normal] = 100, [MobAttackType.Shoot] = 200, [MobAttackType.PushBox] = 100, [MobAttackType.MoveAndPushBox] = 300 };
        var mobs = new List<Mob_Controller>();
        foreach (var (type, score) in scores)
        {
            var mob = Prefab<Mob_Controller>("Mob_0" + (int)type);
            mob._info = new MobInfo { attackType = type, score = score, speed = 2f };
            foreach (Component part in new Component[] { mob.effect_DigHole, mob.effect_Stun, mob._followUser })
                UnityEngine.Object.DestroyImmediate(part.gameObject);
            StandIn.CreatePrefab(StringKeys.Character).transform.SetParent(mob.transform, false);
            mobs.Add(mob);
        }
        return mobs.ToArray();
    }

    // A pooled effect that goes back to its pool by its name.
    static PoolObject_Controller Pooled(string key) => Pooled(StandIn.CreatePrefab(key));

    static PoolObject_Controller Pooled(GameObject go)
    {
        var pooled = go.AddComponent<PoolObject_Controller>();
        pooled._name = go.name;
        return pooled;
    }

    static ParticleEffect_Controller Particle(string key)
    {
        var particle = Prefab<ParticleEffect_Controller>(key);
        particle._Name = key;
        return particle;
    }

    static void Art<T>(string path, int count) where T : UnityEngine.Object, new()
    {
        for (int i = 0; i < count; i++) StandIn.RegisterPrefab(path + "/" + i, new T { name = i.ToString() });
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

    public static void Wire(Component c, int depth = 0)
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
