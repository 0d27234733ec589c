/*
 * Plays classic stages built by StageBuilder and checks the pause menu, the continue panel shown
 * on losing the last life, and the review prompt. After the resume button or a coin continue, the
 * time scale stays at 0 until Count sends the count animation's events, which bring back play at a
 * time scale of 1. A coin continue and a stage save each take 50 coins. The ladybug at (3, 10)
 * passed to Play is the one LoseLastLife walks the player into. The last test uses infinity mode
 * to check the review after its fourth wave.
 */
using UnityEngine;
using Xunit;
using static StageBuilder;

public class PauseContinueTests : StandInFixture
{
    /// <summary>
    /// The pause menu is a component on the game's pause object, which pausing shows and resuming
    /// hides.
    /// </summary>
    static PauseUIManager PauseMenu(GamePlayManager game) => game.object_Pause.GetComponent<PauseUIManager>();

    [Fact]
    public void PausingStopsTimeAndSoundsAndTheCountResumesPlay()
    {
        var game = Play(GameMode.ClassicMode, 3);
        var bgm = SoundManager.Instance.audioSource_BGM;
        Assert.True(bgm.isPlaying);

        // Pausing sets Game_Pause, stops time and stops the BGM source.
        game.DoPause();
        Assert.Equal(GameState.Game_Pause, game.State);
        Assert.Equal(0f, Time.timeScale);
        Assert.False(bgm.isPlaying);

        // Button 1 resumes, button 2 retries and button 0 exits, as the tests below use them.
        PauseMenu(game).SelectButton(1);
        Assert.Equal(0f, Time.timeScale); // the count runs first
        Count(game);
        Assert.Equal(GameState.Game_Play, game.State);
        Assert.Equal(1f, Time.timeScale);
        Assert.True(bgm.isPlaying);
        Assert.False(game.object_Pause.activeSelf);

        // Going to the background pauses the same way.
        StandIn.ApplicationPause(true);
        Assert.Equal(GameState.Game_Pause, game.State);
        Assert.Equal(0f, Time.timeScale);
        Assert.True(game.object_Pause.activeSelf);
    }

    [Fact]
    public void RetryFromThePauseMenuRestartsTheStage()
    {
        var game = Play(GameMode.ClassicMode, 1, (3, 10));
        StandIn.PressKey(KeyCode.X);
        // Pressing X until the score reaches 100 gives the retry something to undo.
        Run(() => game.scoreManager.GetScore_1P == 100, 300);

        game.DoPause();
        PauseMenu(game).SelectButton(2);
        Assert.Equal(1f, Time.timeScale);
        // The retry passes through Game_Init before play resumes, so both waits are needed. Stage
        // 1 keeps its two ladybugs: the map's own at (7, 8) and the one at (3, 10).
        Run(() => game.State == GameState.Game_Init, 200);
        Run(() => game.State == GameState.Game_Play, 600);
        Assert.Equal(1, game._gameStage);
        Assert.Equal(0, game.scoreManager.GetScore_1P);
        Assert.Equal(2, game.mapData_Controller.mobs.Count);
    }

    [Fact]
    public void ExitFromThePauseMenuRaisesTheBestStageAndLeavesForTheMenu()
    {
        var game = Play(GameMode.ClassicMode, 3);
        game.DoPause();
        PauseMenu(game).SelectButton(0);
        // Exiting from stage 3 records 2, the stage before the one being played, as the best
        // stage, before the main scene is reached.
        Assert.Equal(2, SaveData.bestStage);
        Run(() => Active == nameof(SceneKind.Scene_01_Main), 300);
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void ContinuingByCoinsCostsFiftyAddsLivesAndPlayGoesOn()
    {
        var game = Play(GameMode.ClassicMode, 2, (3, 10));
        SaveData.coin = 60;
        // With 60 coins the coin button is live; the tap costs 50, leaving 10, and gives two
        // lives.
        var panel = LoseLastLife(game);
        Assert.False(panel.btn_Coin.isGray);

        StandIn.Tap(panel.btn_Coin.gameObject);
        Run(() => !panel.gameObject.activeSelf, 120);
        Assert.Equal(10, SaveData.coin);
        Assert.Equal(2, game.scoreManager._life_1p);

        Count(game);
        Assert.Equal(GameState.Game_Play, game.State);
        Assert.Equal(1f, Time.timeScale);
        var player = game.mapData_Controller.userCharacter;
        Assert.Equal(CharacterState.Revival, player.State);
        Run(() => player.State == CharacterState.idle, 200);
        Assert.Equal(1, game.scoreManager._life_1p); // the revival takes one of them, as after any death
    }

    [Fact]
    public void WithTooFewCoinsTheCoinButtonIsLockedAndNothingChanges()
    {
        var game = Play(GameMode.ClassicMode, 2, (3, 10));
        // 40 is less than the 50 a continue costs, so the button is grey and a tap leaves coins,
        // lives, state and panel as they were.
        SaveData.coin = 40;
        var panel = LoseLastLife(game);
        Assert.True(panel.btn_Coin.isGray);

        StandIn.Tap(panel.btn_Coin.gameObject);
        StandIn.Step(120);
        Assert.Equal(40, SaveData.coin);
        Assert.Equal(0, game.scoreManager._life_1p);
        Assert.Equal(GameState.Game_Continue, game.State);
        Assert.True(panel.gameObject.activeSelf);
    }

    [Fact]
    public void TheVideoContinueAddsLivesOnceAStage()
    {
        var game = Play(GameMode.ClassicMode, 2, (3, 10));
        var panel = LoseLastLife(game);
        Assert.True(panel.btn_Video.gameObject.activeSelf);

        // The video button is called directly. It gives the same two lives as coins but, after
        // RefreshContinueUI, it is hidden for the rest of the stage.
        panel.Button_Video();
        Run(() => !panel.gameObject.activeSelf, 600);
        Assert.Equal(2, game.scoreManager._life_1p);
        Count(game);
        Assert.Equal(GameState.Game_Play, game.State);

        panel.RefreshContinueUI();
        Assert.False(panel.btn_Video.gameObject.activeSelf);
    }

    [Fact]
    public void SavingTheStageStoresItAndEndsTheRun()
    {
        var game = Play(GameMode.ClassicMode, 2, (3, 10));
        SaveData.coin = 70;
        var panel = LoseLastLife(game);

        // Saving stores the current stage, 2, and takes 50 of the 70 coins; the popup's OK then
        // ends the run with time running again.
        panel.Button_Save();
        Assert.Equal(2, SaveData.SavedStage);
        Assert.Equal(20, SaveData.coin);
        PopUpManager.Instance.ButtonOK();
        Assert.Equal(GameState.Game_Over, game.State);
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void TheReviewShowsAtStageFourAndNotAgainAfterOK()
    {
        // Clearing stage 4 brings Game_Review and shows the review object.
        var game = Play(GameMode.ClassicMode, 4);
        StandIn.PressKey(KeyCode.X);
        Run(() => game.State == GameState.Game_Review, 600);
        Assert.True(game._reviewManager.gameObject.activeSelf);

        game._reviewManager.Button_OK();
        Assert.Contains(StandIn.OpenedUrls, u => u.StartsWith("market://"));
        Assert.True(SaveData.ReviewGameDone);
        Run(() => game.State == GameState.Game_Play && game._gameStage == 5, 900);

        // A clear of stage 10 would bring the second prompt (one shown so far); after OK it stays away.
        game._gameStage = 10;
        // Setting Game_Clear on stage 10 directly moves on to stage 11's Transition without
        // showing the review object.
        game.SetGameState(GameState.Game_Clear);
        Run(() => game.State == GameState.Transition, 600);
        Assert.Equal(11, game._gameStage);
        Assert.False(game._reviewManager.gameObject.activeSelf);
    }

    // Infinity mode asks after a wave, with its own count, and after OK resumes the halted spawner itself (not through
    // SetGameState), so the next wave comes at once.
    [Fact]
    public void TheReviewShowsAfterInfinityWaveFourAndOKBringsWaveFive()
    {
        Intro(GameMode.InfinityMode, 1);
        IntroExtras();
        var game = Load(GameState.Game_Play);
        for (int wave = 1; wave <= 4; wave++)
        {
            // Each wave is awaited until its mobs exist, and then all of them are killed. The loop
            // runs over a copy of the list, since the kills may remove mobs from it.
            Run(() => game.mobSpawnManager.waveCount == wave && game.mapData_Controller.mobs.Count > 0, 300);
            foreach (var mob in game.mapData_Controller.mobs.ToArray()) mob.OnKilled(1, 1);
        }
        Run(() => game.State == GameState.Game_Review, 60);
        Assert.True(game._reviewManager.gameObject.activeSelf);
        // ReviewPopupCountInfinite is infinity mode's own count, and it is 1 after this first
        // prompt.
        Assert.Equal(1, SaveData.ReviewPopupCountInfinite);

        game._reviewManager.Button_OK();
        Assert.Contains(StandIn.OpenedUrls, u => u.StartsWith("market://"));
        Assert.True(SaveData.ReviewGameDone);
        Run(() => game.State == GameState.Game_Play && game.mobSpawnManager.waveCount == 5, 60);
    }
}
