using UnityEngine;
using Xunit;
using static StageBuilder;

public class ClassicModeTests : StandInFixture
{
    // Lives down to one; the mob that meets the player takes it, the continue screen is closed, and
    // the result screen counts up and stores the records.
    static void LoseAndGetResult(GamePlayManager game)
    {
        game.scoreManager._life_1p = 1;
        Run(() => game.State == GameState.Game_Continue, 1200);
        game._continueManager_Classic.Button_Close();
        Assert.Equal(GameState.Game_Over, game.State);
        Run(() => game.State == GameState.Game_Result, 200);
        StandIn.Step(400);
    }

    [Fact]
    public void PushingTheBoxOntoTheLadybugsClearsTheShippedStageAndTheNextBeginsWithTheScore()
    {
        var game = Shipped(GameMode.ClassicMode, 1);
        Walk(KeyCode.RightArrow, 6, 6);
        StandIn.PressKey(KeyCode.X);
        Run(() => game.State == GameState.Game_Clear, 600);
        // A ladybug's 100 times its place in the push's combo: 100, then 200.
        int score = game.scoreManager.GetScore_1P;
        Assert.Equal(300, score);
        Assert.Equal(0, game.scoreManager._mobCount);
        Assert.Equal(2, SaveData.TrophyData.count_KillLadyBug);

        var scores = game.scoreManager;
        Run(() => game.State == GameState.Game_Play, 600);
        Assert.Equal(2, game._gameStage);
        Assert.Same(scores, game.scoreManager);
        Assert.Equal(score, game.scoreManager.GetScore_1P);
        Assert.Equal(2, game.scoreManager._mobCount);
    }

    [Fact]
    public void LosingTheLastLifeEndsInTheResultWhichKeepsTheBestScoreAndStage()
    {
        var game = Play(GameMode.ClassicMode, 2, (3, 10));
        StandIn.PressKey(KeyCode.X);
        // Once the ladybug two cells to the right is out of its hole, the player walks into it.
        var ladybug = game.mapData_Controller.mobs.Find(m => m.currentMapUnit.position.z == 3f);
        Run(() => ladybug._state == MobState.Idle, 300);
        StandIn.HoldKey(KeyCode.RightArrow);
        LoseAndGetResult(game);
        int total = game.scoreManager.GetScore_1P;
        Assert.True(total >= 100);
        Assert.Equal(total, SaveData.BestScoreClassic);
        Assert.Equal(1, SaveData.bestStage);
        Assert.Equal(1, SaveData.ClearStageClassic);

        game.resultManager.DoBackButton();
        Run(() => Active == nameof(SceneKind.Scene_01_Main), 300);
        StandIn.Step(120);
        UnityEngine.Object.FindObjectOfType<MainSceneManager>().SelectMainOption(0);
        game = Run(() => GamePlayManager.Instance.State == GameState.Game_Play, 400);
        LoseAndGetResult(game);
        Assert.Equal(0, game.scoreManager.GetScore_1P);
        Assert.Equal(total, SaveData.BestScoreClassic);
        Assert.Equal(1, SaveData.bestStage);
    }

    // The result's close button pressed twice within the half second before the exit: the stage is left once, its
    // transition closing without starting over.
    [Fact]
    public void TheResultsCloseButtonPressedTwiceLeavesTheStageOnce()
    {
        var game = Play(GameMode.ClassicMode, 2, (3, 10));
        StandIn.HoldKey(KeyCode.RightArrow);
        LoseAndGetResult(game);
        game.resultManager.DoBackButton();
        StandIn.Step(20);
        game.resultManager.DoBackButton();
        float fill = 0f;
        for (int i = 0; i < 300 && Active == nameof(SceneKind.Scene_02_Game); i++)
        {
            StandIn.Step();
            Assert.True(Transition_Controller.Instance.GetFillAmount() >= fill);
            fill = Transition_Controller.Instance.GetFillAmount();
        }
        Assert.Equal(nameof(SceneKind.Scene_01_Main), Active);
    }

    // Stage 100, the last: once its mobs are gone the congratulations shows instead of a stage 101; its button,
    // shown after 5 s, leads to the result, which counts 50000 a remaining life and stores stage 100 as cleared.
    [Fact]
    public void ClearingStage100ShowsTheCongratulationsWhoseButtonLeadsToTheResultNotStage101()
    {
        Intro(GameMode.ClassicMode, GameConfig.MaxMapValue);
        var map = Map("bb_153_12");
        map.Unit(3, 8).userSpawn = 1;
        map.Unit(4, 8).mapBox = (int)BoxType.Box_Normal;
        // The layout table sends stage 100 fire ants only.
        StageBuilder.Resources();
        var game = Enter();
        // Every mob the stage sends is killed as a box kills it, until none is left.
        Run(() => { game.mapData_Controller.mobs.FindAll(m => !m.IsDying).ForEach(m => m.OnKilled(1, 1)); return game.State != GameState.Game_Play; }, 1200);
        Run(() => game.State == GameState.Game_Congraturation, 10);
        int kills = game.scoreManager.GetScore_1P, lives = game.scoreManager._life_1p;
        var ui = game.playSceneUIManager;
        Assert.False(ui.IsCongratulationButtonActive());
        Run(() => ui.IsCongratulationButtonActive(), 400);
        StandIn.Tap(ui.button_Congraturation.gameObject);
        Run(() => game.State == GameState.Game_Result, 120);
        StandIn.Step(400);
        Assert.Equal(GameConfig.MaxMapValue, game._gameStage);
        Assert.True(game.scoreManager.GetScore_1P >= kills + lives * 50000);
        Assert.Equal(game.scoreManager.GetScore_1P, SaveData.BestScoreClassic);
        Assert.Equal(GameConfig.MaxMapValue, SaveData.ClearStageClassic);
        Assert.Equal(GameConfig.MaxMapValue, SaveData.bestStage);

        game.resultManager.DoBackButton();
        Run(() => Active == nameof(SceneKind.Scene_01_Main), 300);
    }
}
