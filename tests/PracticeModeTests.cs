/*
 * Tests of practice mode, which share one setup: Practice() readies the intro in practice mode
 * with a best stage of 4 and registers the stage resources and scenes. One test picks a stage with
 * the arrows and starts it. The other plays stage 3 to its clear, checks that no record changed,
 * and goes back to the menu.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static StageBuilder;

public class PracticeModeTests : StandInFixture
{
    // Best stage 4, the stage select starting where loading the save leaves it (stage 5); practice stage 3
    // falls back to the shipped map.
    static GameManager Practice()
    {
        var gm = Intro(GameMode.PracticeMode, 1);
        SaveData.bestStage = 4;
        gm.selectStage = SaveData.bestStage + 1;
        StageBuilder.Resources();
        Scenes.RegisterAll();
        return gm;
    }

    static bool InScene(SceneKind scene) => Active == scene.ToString();

    [Fact]
    public void ArrowsChooseUpToOnePastTheBestStageAndStartPlaysTheChosenStageInPractice()
    {
        Practice();
        SceneManager.LoadScene(nameof(SceneKind.Scene_03_StageSelect));
        StandIn.Step(30);
        // Right from stage 5 would be stage 6, which can't be chosen; two steps left then reach stage 3.
        foreach (var key in new[] { KeyCode.RightArrow, KeyCode.LeftArrow, KeyCode.LeftArrow })
        {
            StandIn.PressKey(key);
            StandIn.Step(30);
        }
        StandIn.Tap(GameObject.Find("Button_Start"));
        // Run steps up to 600 frames until both the scene and the play state hold, then gives back
        // the game.
        var game = Run(() => InScene(SceneKind.Scene_02_Game) && GamePlayManager.Instance.State == GameState.Game_Play, 600);
        Assert.Equal(3, game._gameStage);
        Assert.Equal(GameMode.PracticeMode, game._gameMode);
    }

    [Fact]
    public void APracticeClearKeepsEveryRecordAndReturnsToTheStageSelectWhoseBackLeadsToTheMenu()
    {
        Practice().selectStage = 3;
        // Snapshot of the whole save as bytes; any record the clear changed would make the later
        // comparison fail.
        var records = SaveData.SaveToBytes();
        var game = Enter();
        Walk(KeyCode.RightArrow, 6, 6);
        StandIn.PressKey(KeyCode.X);
        Run(() => game.State == GameState.Game_Clear, 600);
        Run(() => InScene(SceneKind.Scene_03_StageSelect), 600);
        Assert.Equal(records, SaveData.SaveToBytes());

        // Frames for the stage select to open before its Back button is tapped.
        StandIn.Step(30);
        StandIn.Tap(GameObject.Find("Button_Back"));
        Run(() => InScene(SceneKind.Scene_01_Main), 600);
    }
}
