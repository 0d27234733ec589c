/*
 * Builds an infinity-mode stage, kills the first wave outright to bring the second in early, then
 * loses and checks the saved best score and wave. A second play that loses without reaching those
 * records must leave them unchanged. TableMobs ties the expected mob count to
 * GameConfig.MobCountTable.
 */
using System;
using UnityEngine;
using Xunit;
using static StageBuilder;

public class InfinityModeTests : StandInFixture
{
    // Waves in GameConfig.MobCountTable row (wave - 1): the sum of its four mob columns.
    static int TableMobs(int wave)
    {
        int sum = 0;
        // Wave 1 reads row 0, columns 0 to 3.
        for (int c = 0; c < 4; c++) sum += GameConfig.MobCountTable[wave - 1, c];
        return sum;
    }

    [Fact]
    public void KillingTheWaveBringsTheNextEarlyAndTheResultKeepsTheBestScoreAndWave()
    {
        var game = Play();
        // An infinity play carries stage -1 rather than a stage number.
        Assert.Equal(-1, game._gameStage);
        Run(() => game.mobSpawnManager.waveCount == 1 && game.mapData_Controller.mobs.Count > 0, 300);
        Assert.Equal(TableMobs(1), game.scoreManager._mobCount);

        KillAll(game);
        Run(() => game.mobSpawnManager.waveCount == 2, 60); // a second at most, not the 60 s timer
        Assert.Equal(TableMobs(2), game.scoreManager._mobCount);

        Lose(game);
        int total = game.scoreManager.GetScore_1P;
        Assert.True(total > 0);
        Assert.Equal(total, SaveData.BestScoreInfinity);
        // The loss comes during wave 2, so 2 is stored as the best wave.
        Assert.Equal(2, SaveData.BestWaveInfinity);

        game.resultManager.DoBackButton();
        Run(() => Active == nameof(SceneKind.Scene_01_Main), 300);
        StandIn.Step(120);
        UnityEngine.Object.FindObjectOfType<MainSceneManager>().SelectMainOption(1);
        game = Run(() => GamePlayManager.Instance.State == GameState.Game_Play, 400);
        Lose(game);
        // The second play's score must stay below the first total, so the stored records are
        // expected not to move.
        Assert.True(game.scoreManager.GetScore_1P < total);
        Assert.Equal(total, SaveData.BestScoreInfinity);
        Assert.Equal(2, SaveData.BestWaveInfinity);
    }

    static GamePlayManager Play()
    {
        Intro(GameMode.InfinityMode, 1);
        var map = Map("Map_Infinite");
        map.Unit(3, 8).userSpawn = 1;
        map.Unit(4, 8).mapBox = (int)BoxType.Box_Normal;
        map.Unit(6, 4).mapBox = (int)BoxType.Box_Normal;
        map.Unit(8, 12).mapBox = (int)BoxType.Box_Normal;
        StageBuilder.Resources();
        return Enter();
    }

    static void KillAll(GamePlayManager game)
    {
        // The loop runs over a copy, so it does not depend on the list staying unchanged while
        // mobs are killed. Dying or dead mobs are skipped, so each mob is killed only once.
        foreach (var mob in game.mapData_Controller.mobs.ToArray())
            if (!mob.IsDying && mob._state != MobState.Dead) mob.OnKilled(1, 1);
    }

    // One life left and the continue offer closed: game over, then the result counts up and stores the records.
    static void Lose(GamePlayManager game)
    {
        // With one life, the next catch leads to the continue offer or game over instead of a
        // respawn.
        game.scoreManager._life_1p = 1;
        // The player walks at the nearest mob until one catches it.
        KeyCode held = KeyCode.None;
        // The 3000-frame cap stops the chase if no mob ever catches the player.
        for (int i = 0; i < 3000 && game.State == GameState.Game_Play; i++)
        {
            var me = game.mapData_Controller.userCharacter.currentMapUnit.position;
            var mob = game.mapData_Controller.mobs.Find(m => m._state == MobState.Idle || m._state == MobState.Move);
            var key = KeyCode.None;
            if (mob != null)
            {
                var d = mob.currentMapUnit.position - me;
                // The key follows the axis with the larger gap, and ties go to x. For d = (2, 0,
                // -3), |2| < |3| selects z, and since d.z < 0 the key is DownArrow.
                key = Math.Abs(d.x) >= Math.Abs(d.z) ? (d.x > 0 ? KeyCode.RightArrow : KeyCode.LeftArrow) : (d.z > 0 ? KeyCode.UpArrow : KeyCode.DownArrow);
            }
            // Keys are released and held only when the direction changes, so a held key is not
            // pressed again every frame.
            if (key != held)
            {
                if (held != KeyCode.None) StandIn.ReleaseKey(held);
                if (key != KeyCode.None) StandIn.HoldKey(key);
                held = key;
            }
            StandIn.Step();
        }
        // The key is released so it stays up once the chase ends.
        if (held != KeyCode.None) StandIn.ReleaseKey(held);
        Run(() => game.State == GameState.Game_Continue || game.State == GameState.Game_Over, 4000);
        // If the continue offer appears, closing it leads on to game over.
        if (game.State == GameState.Game_Continue) game._continueManager_NotSave.Button_Close();
        Run(() => game.State == GameState.Game_Result, 300);
        StandIn.Step(400);
    }
}
