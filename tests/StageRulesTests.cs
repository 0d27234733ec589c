using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class StageRulesTests : StandInFixture
{
    // A hand-built classic stage 1: the player at row 3 of the middle column, the rest from each test.
    static GamePlayManager Play(Action<MapData> layout)
    {
        StageBuilder.Intro(GameMode.ClassicMode, 1);
        var map = StageBuilder.Map("a_001_14");
        map.Unit(3, 8).userSpawn = 1;
        layout(map);
        StageBuilder.Resources();
        MoreResources();
        Scenes.RegisterAll();
        StandIn.RegisterScene(nameof(SceneKind.Scene_02_Game), GameScene);
        SceneManager.LoadScene(nameof(SceneKind.Scene_02_Game));
        var game = Run(() => GamePlayManager.Instance.State == GameState.Game_Play, 400);
        game.extraSpawn_controller.StopSpawning(); // no balloons but the tests' own
        return game;
    }

    static GamePlayManager Run(Func<bool> until, int frames)
    {
        for (int i = 0; i < frames && !until(); i++) StandIn.Step();
        Assert.True(until());
        return GamePlayManager.Instance;
    }

    static void Dump(string name) => System.IO.File.WriteAllLines("/tmp/stagerules/" + name + ".txt", StandIn.Logs);

    static MapSaveUnit At(int row, int col) => MapData_Controller.Instance.mapSaveUnitRows[row].mapSaveUnits[col];
    static Character_Controller Player => MapData_Controller.Instance.userCharacter;
    static Mob_Controller MobAt(int row, int col) => MapData_Controller.Instance.FindMobAt(At(row, col));

    // Blocked ground on the four sides of a cell, so the mob spawned there stays put.
    static void Pen(MapData map, int row, int col)
    {
        map.Unit(row, col).mobSpawn = (int)MobAttackType.Normal;
        foreach (var (r, c) in new[] { (row - 1, col), (row + 1, col), (row, col - 1), (row, col + 1) })
            if (map.Unit(r, c).mobSpawn == 0) map.Unit(r, c).ground = 1;
    }

    // The player walks one cell with an arrow key held until it gets there.
    static void Walk(KeyCode key, int row, int col)
    {
        StandIn.HoldKey(key);
        Run(() => Player.currentMapUnit == At(row, col) && Player.State == CharacterState.idle, 120);
        StandIn.ReleaseKey(key);
        StandIn.Step();
    }

    [Fact]
    public void ASlidingBoxCrushesTheMobsOnItsPathWithComboScore()
    {
        var game = Play(map =>
        {
            map.Unit(4, 8).mapBox = (int)BoxType.Box_Normal;
            map.Unit(6, 8).mobSpawn = (int)MobAttackType.Normal;
            map.Unit(8, 8).mobSpawn = (int)MobAttackType.Normal;
            map.Unit(2, 2).mapBox = (int)BoxType.Box_Normal;
        });
        StandIn.PressKey(KeyCode.X);
        StandIn.Step(60);
        Assert.Equal(100 * 1 + 100 * 2, game.scoreManager.GetScore_1P);
        Assert.Equal(2, SaveData.TrophyData.count_KillMobs);
        Assert.Equal(2, SaveData.TrophyData.count_KillLadyBug);
        Assert.Equal((int)BoxType.Box_Normal, At(11, 8).mapBox);
        Assert.Equal(0, At(4, 8).mapBox);
        // A combo of two sends a score balloon off from where the box stopped.
        Assert.Contains(MapData_Controller.Instance.items, i => i._type == ItemType.Item_Balloon_Score && i._score == 2000);
    }

    [Fact]
    public void ABombBlastReachesTwoCellsAndSetsOffTheBombsInIt()
    {
        var game = Play(map =>
        {
            map.Unit(4, 8).mapBox = (int)BoxType.Box_Bomb; // pushed against blocked ground: its fuse is lit
            map.Unit(5, 8).ground = 1;
            map.Unit(2, 10).mapBox = (int)BoxType.Box_Bomb; // inside the first blast
            Pen(map, 6, 10); // inside the first blast
            Pen(map, 1, 12); // inside the second blast only
            Pen(map, 1, 14); // outside both
        });
        StandIn.PressKey(KeyCode.X);
        StandIn.Step(30);
        Dump("bomb");
        Assert.NotNull(MobAt(6, 10));
        Assert.Equal((int)BoxType.Box_Bomb, At(4, 8).mapBox);
        StandIn.Step(40);
        Assert.Null(MobAt(6, 10));
        Assert.Equal(0, At(4, 8).mapBox);
        Assert.NotNull(MobAt(1, 12));
        Assert.Equal((int)BoxType.Box_Bomb, At(2, 10).mapBox);
        StandIn.Step(70);
        Assert.Null(MobAt(1, 12));
        Assert.Equal(0, At(2, 10).mapBox);
        Assert.NotNull(MobAt(1, 14));
        Assert.Equal(2, SaveData.TrophyData.count_UseBomb);
        // Each blast kills one mob; with no box left the stage gives its all-boxes bonus and party time.
        Assert.Equal(100 + 100 + 5000, game.scoreManager.GetScore_1P);
        Assert.True(game.isAllBoxBroken);
        Assert.True(game.isPartyTime);
    }

    // TEMP (as ClassicModeTests): the host's game scene lacks the map's materials, the letter sprites and
    // the text effects' Animator.
    static void GameScene()
    {
        typeof(Scenes).GetMethod("BuildGame", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).Invoke(null, null);
        var m = UnityEngine.Object.FindObjectOfType<MapData_Controller>();
        m.meshRender_background = new GameObject("bg").AddComponent<MeshRenderer>();
        m.meshRender_background.sharedMaterial = new Material();
        m.material_Box = new Material(); m.material_GroundSkill = new Material(); m.material_GroundInside = new Material(); m.material_GroundInside_2 = new Material(); m.material_GroundOutside = new Material();
        UnityEngine.Object.FindObjectOfType<GamePlaySceneResources>().textures_Extra = new[] { new Sprite(), new Sprite(), new Sprite(), new Sprite(), new Sprite() };
        new GameObject("TextEffect").AddComponent<Animator>().gameObject.AddComponent<UI_TextEffect_Controller>();
    }

    // Pooled prefabs beyond StageBuilder.Resources: bomb boxes, blocked ground, the items and what they spawn.
    static void MoreResources()
    {
        var bomb = StageBuilder.Prefab<Box_Controller>("Box_Bomb");
        bomb._type = BoxType.Box_Bomb;
        StageBuilder.Pool(bomb, 4);
        StageBuilder.Pool(StageBuilder.Prefab<MeshRenderer>("Ground_Outside"), 16);
        foreach (var key in new[] { "Effect_Eat", "Effect_EatBonus", "ExclamationMark" })
            StageBuilder.Pool(StageBuilder.Prefab<PoolObject_Controller>(key), 4);
        foreach (var (key, type) in new[] { ("Item_Power", ItemType.Item_Power), ("Item_Stun", ItemType.Item_Stun), ("Item_Honey", ItemType.Item_Honey),
            ("Item_BonusMaker", ItemType.Item_BonusMaker), ("Item_Bonus", ItemType.Item_Bonus) })
        {
            var item = StageBuilder.Prefab<Item_Controller>(key);
            item._type = type;
            item._score = 100;
            StageBuilder.Pool(item, 8);
        }
        // StageBuilder's balloons carry no type: each kind is the ItemType of its name.
        foreach (var type in new[] { ItemType.Item_Balloon_Score, ItemType.Item_Balloon_Water, ItemType.Item_Balloon_Mud, ItemType.Item_Balloon_Coin })
        {
            GameResources.ResourceInfos[type.ToString()].obj.GetComponent<MoveItem_Controller>()._type = type;
            foreach (var go in GameResources.PooledObjects[type.ToString()]) go.GetComponent<MoveItem_Controller>()._type = type;
        }
        var honey = StageBuilder.Prefab<GroundHoney>("GroundObject");
        honey.infos = new Info_GroundObject[0];
        StageBuilder.Pool(honey, 2);
        var water = StageBuilder.Prefab<GroundObstacle>("GroundObstacle_Water");
        water._type = ItemType.Item_Balloon_Water;
        water.objectName = "GroundObstacle_Water";
        StageBuilder.Pool(water, 2);
    }
}
