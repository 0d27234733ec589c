using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class PauseContinueTests : StandInFixture
{
    static PauseUIManager PauseMenu(GamePlayManager game) => game.object_Pause.GetComponent<PauseUIManager>();

    [Fact]
    public void PausingStopsTimeAndSoundsAndTheCountResumesPlay()
    {
        var game = PlayStage.Play(GameMode.ClassicMode, 3);
        var bgm = SoundManager.Instance.audioSource_BGM;
        Assert.True(bgm.isPlaying);

        game.DoPause();
        Assert.Equal(GameState.Game_Pause, game.State);
        Assert.Equal(0f, Time.timeScale);
        Assert.False(bgm.isPlaying);

        PauseMenu(game).SelectButton(1);
        Assert.Equal(0f, Time.timeScale); // the count runs first
        PlayStage.Count(game);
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
        var game = PlayStage.Play(GameMode.ClassicMode, 1, (3, 10));
        StandIn.PressKey(KeyCode.X);
        PlayStage.Run(() => game.scoreManager.GetScore_1P == 100, 300);

        game.DoPause();
        PauseMenu(game).SelectButton(2);
        Assert.Equal(1f, Time.timeScale);
        PlayStage.Run(() => game.State == GameState.Game_Init, 200);
        PlayStage.Run(() => game.State == GameState.Game_Play, 600);
        Assert.Equal(1, game._gameStage);
        Assert.Equal(0, game.scoreManager.GetScore_1P);
        Assert.Equal(2, game.mapData_Controller.mobs.Count);
    }

    [Fact]
    public void ExitFromThePauseMenuRaisesTheBestStageAndLeavesForTheMenu()
    {
        var game = PlayStage.Play(GameMode.ClassicMode, 3);
        game.DoPause();
        PauseMenu(game).SelectButton(0);
        Assert.Equal(2, SaveData.bestStage);
        PlayStage.Run(() => SceneManager.GetActiveScene().name == nameof(SceneKind.Scene_01_Main), 300);
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void ContinuingByCoinsCostsFiftyAddsLivesAndPlayGoesOn()
    {
        var game = PlayStage.Play(GameMode.ClassicMode, 2, (3, 10));
        SaveData.coin = 60;
        var panel = PlayStage.LoseLastLife(game);
        Assert.False(panel.btn_Coin.isGray);

        StandIn.Tap(panel.btn_Coin.gameObject);
        PlayStage.Run(() => !panel.gameObject.activeSelf, 120);
        Assert.Equal(10, SaveData.coin);
        Assert.Equal(2, game.scoreManager._life_1p);

        PlayStage.Count(game);
        Assert.Equal(GameState.Game_Play, game.State);
        Assert.Equal(1f, Time.timeScale);
        var player = game.mapData_Controller.userCharacter;
        Assert.Equal(CharacterState.Revival, player.State);
        PlayStage.Run(() => player.State == CharacterState.idle, 200);
        Assert.Equal(1, game.scoreManager._life_1p); // the revival takes one of them, as after any death
    }

    [Fact]
    public void WithTooFewCoinsTheCoinButtonIsLockedAndNothingChanges()
    {
        var game = PlayStage.Play(GameMode.ClassicMode, 2, (3, 10));
        SaveData.coin = 40;
        var panel = PlayStage.LoseLastLife(game);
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
        var game = PlayStage.Play(GameMode.ClassicMode, 2, (3, 10));
        var panel = PlayStage.LoseLastLife(game);
        Assert.True(panel.btn_Video.gameObject.activeSelf);

        panel.Button_Video();
        PlayStage.Run(() => !panel.gameObject.activeSelf, 600);
        Assert.Equal(2, game.scoreManager._life_1p);
        PlayStage.Count(game);
        Assert.Equal(GameState.Game_Play, game.State);

        panel.RefreshContinueUI();
        Assert.False(panel.btn_Video.gameObject.activeSelf);
    }

    [Fact]
    public void SavingTheStageStoresItAndEndsTheRun()
    {
        var game = PlayStage.Play(GameMode.ClassicMode, 2, (3, 10));
        SaveData.coin = 70;
        var panel = PlayStage.LoseLastLife(game);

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
        var game = PlayStage.Play(GameMode.ClassicMode, 4);
        StandIn.PressKey(KeyCode.X);
        PlayStage.Run(() => game.State == GameState.Game_Review, 600);
        Assert.True(game._reviewManager.gameObject.activeSelf);

        game._reviewManager.Button_OK();
        Assert.Contains(StandIn.OpenedUrls, u => u.StartsWith("market://"));
        Assert.True(SaveData.ReviewGameDone);
        PlayStage.Run(() => game.State == GameState.Game_Play && game._gameStage == 5, 900);

        // A clear of stage 10 would bring the second prompt (one shown so far); after OK it stays away.
        game._gameStage = 10;
        game.SetGameState(GameState.Game_Clear);
        PlayStage.Run(() => game.State == GameState.Transition, 600);
        Assert.Equal(11, game._gameStage);
        Assert.False(game._reviewManager.gameObject.activeSelf);
    }

    // Infinity mode asks after a wave, with its own count, and after OK resumes the halted spawner itself (not through
    // SetGameState), so the next wave comes at once.
    [Fact]
    public void TheReviewShowsAfterInfinityWaveFourAndOKBringsWaveFive()
    {
        StageBuilder.Intro(GameMode.InfinityMode, 1);
        PlayStage.Kept();
        StageBuilder.Map("Map_Infinite").Unit(3, 8).userSpawn = 1;
        var game = PlayStage.Load(GameState.Game_Play);
        // Waves 3 and 4 bring a box pusher and a shooter, each dying with its own animation.
        foreach (var type in new[] { 2, 3 }) StageBuilder.Pool(StageBuilder.Prefab<DieAnimation_Controller>("DieAni_Mob_0" + type), 4);
        for (int wave = 1; wave <= 4; wave++)
        {
            PlayStage.Run(() => game.mobSpawnManager.waveCount == wave && game.mapData_Controller.mobs.Count > 0, 300);
            foreach (var mob in game.mapData_Controller.mobs.ToArray()) mob.OnKilled(1, 1);
        }
        PlayStage.Run(() => game.State == GameState.Game_Review, 60);
        Assert.True(game._reviewManager.gameObject.activeSelf);
        Assert.Equal(1, SaveData.ReviewPopupCountInfinite);

        game._reviewManager.Button_OK();
        Assert.Contains(StandIn.OpenedUrls, u => u.StartsWith("market://"));
        Assert.True(SaveData.ReviewGameDone);
        PlayStage.Run(() => game.State == GameState.Game_Play && game.mobSpawnManager.waveCount == 5, 60);
    }
}

// The classic test's stage, what the intro keeps, the count animation's events, and losing the last life.
public static class PlayStage
{
    // One map that every classic stage falls back to: the player at row 3 of the middle column, a box below it and
    // a ladybug's hole further down that column, a second box aside; extra ladybug holes where a test asks.
    public static GamePlayManager Play(GameMode mode, int stage, params (int row, int col)[] ladybugs)
    {
        StageBuilder.Intro(mode, stage);
        Kept();
        var map = StageBuilder.Map("a_001_14");
        map.Unit(3, 8).userSpawn = 1;
        map.Unit(4, 8).mapBox = (int)BoxType.Box_Normal;
        map.Unit(2, 2).mapBox = (int)BoxType.Box_Normal;
        map.Unit(7, 8).mobSpawn = (int)MobAttackType.Normal;
        foreach (var (row, col) in ladybugs) map.Unit(row, col).mobSpawn = (int)MobAttackType.Normal;
        return Load(GameState.Game_Play);
    }

    // What else the intro leaves: the sentences, the ad managers (initialised) and the network check.
    public static void Kept()
    {
        LanguageManager.LoadResources();
        var ads = new GameObject("AdsManager").AddComponent<AdsManager>();
        ads._unityAdsManager = ads.gameObject.AddComponent<UnityAdsManager>();
        ads._adColonyManager = ads.gameObject.AddComponent<AdColonyManager>();
        ads.Initialize();
        UnityEngine.Object.DontDestroyOnLoad(new GameObject("GooglePluginManager").AddComponent<GooglePluginManager>().gameObject);
    }

    public static GamePlayManager Load(GameState until)
    {
        StageBuilder.Resources();
        foreach (var type in new[] { MobAttackType.PushBox, MobAttackType.Shoot, MobAttackType.MoveAndPushBox })
            StageBuilder.Mob(type, 100, 2f); // the later stages hold these in reserve
        Scenes.RegisterAll();
        SceneManager.LoadScene(nameof(SceneKind.Scene_02_Game));
        return Run(() => GamePlayManager.Instance.State == until, 400);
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

    public static GamePlayManager Run(Func<bool> until, int frames) => StageBuilder.Run(until, frames);
}
