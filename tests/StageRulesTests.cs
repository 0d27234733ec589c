using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class StageRulesTests : StandInFixture
{
    // Classic stage 1 built by hand: the player at row 3 of the middle column; each test adds its boxes and mobs.
    static GamePlayManager Play(Action<MapData> layout)
    {
        StageBuilder.Intro(GameMode.ClassicMode, 1);
        var map = StageBuilder.Map("a_001_14");
        map.Unit(3, 8).userSpawn = 1;
        layout(map);
        StageBuilder.Resources();
        Scenes.RegisterAll();
        StandIn.RegisterScene(nameof(SceneKind.Scene_02_Game), GameScene);
        SceneManager.LoadScene(nameof(SceneKind.Scene_02_Game));
        return Run(() => GamePlayManager.Instance.State == GameState.Game_Play, 400);
    }

    static GamePlayManager Run(Func<bool> until, int frames)
    {
        for (int i = 0; i < frames && !until(); i++) StandIn.Step();
        Assert.True(until());
        return GamePlayManager.Instance;
    }

    static MapSaveUnit At(int row, int col) => MapData_Controller.Instance.mapSaveUnitRows[row].mapSaveUnits[col];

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
        var log = new List<string>(); int last = 0;
        for (int i = 0; i < 60; i++) { StandIn.Step(); if (game.scoreManager.GetScore_1P != last) { last = game.scoreManager.GetScore_1P; log.Add(i + ": " + last + " " + game.State + " items " + MapData_Controller.Instance.items.Count); } }
        System.IO.File.WriteAllLines("/tmp/stagerules/log.txt", log);
        Assert.Equal(100 * 1 + 100 * 2, game.scoreManager.GetScore_1P);
        Assert.Equal(2, SaveData.TrophyData.count_KillMobs);
        Assert.Equal(2, SaveData.TrophyData.count_KillLadyBug);
        Assert.Equal((int)BoxType.Box_Normal, At(11, 8).mapBox);
    }

    // TEMP (as ClassicModeTests): the host's game scene lacks the map's materials and the letter sprites.
    static void GameScene()
    {
        typeof(Scenes).GetMethod("BuildGame", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).Invoke(null, null);
        var m = UnityEngine.Object.FindObjectOfType<MapData_Controller>();
        m.meshRender_background = new GameObject("bg").AddComponent<MeshRenderer>();
        m.meshRender_background.sharedMaterial = new Material();
        m.material_Box = new Material(); m.material_GroundSkill = new Material(); m.material_GroundInside = new Material(); m.material_GroundInside_2 = new Material(); m.material_GroundOutside = new Material();
        UnityEngine.Object.FindObjectOfType<GamePlaySceneResources>().textures_Extra = new[] { new Sprite(), new Sprite(), new Sprite(), new Sprite(), new Sprite() };
    }
}
