using System.IO;
using GooglePlayGames;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class SaveAndSignInTests : StandInFixture
{
    public SaveAndSignInTests()
    {
        Start();
    }

    // A start of the program: fresh plugin and statics, and a scene holding what the save, sign-in and
    // result code find by scene search (the intro loads the sound manager; the result panel is the play scene's).
    static void Start()
    {
        PlayGamesPlatform.ResetStandIn();
        StandIn.RegisterScene("Save", () =>
        {
            new GameObject("GameManager").AddComponent<GameManager>();
            new GameObject("PopUpManager").AddComponent<PopUpManager>();
            new GameObject("PlatformManager").AddComponent<PlatformManager>();
            new GameObject("SoundManager").AddComponent<SoundManager>();
            new GameObject("GameResult").AddComponent<GameResultManager>();
        });
        SceneManager.LoadScene("Save");
        StandIn.Step();
        Object.FindObjectOfType<SoundManager>().Init(1f, 1f);
        SaveData.TrophyData = new TrophyPlayData();
        SaveData.Reset();
    }

    // The start-up sign-in, as the intro waits for it.
    static void SignIn()
    {
        GpgsManager.Inst.Setup();
        PlatformManager.Instance.StartCoroutine(PlatformManager.Instance.WaitForLogin());
        StandIn.Step();
        Assert.Equal(State_Progress.Success, PlatformManager.Instance.isDoneLogin);
    }

    // What the intro does when signed in: look for the cloud save, then load it.
    static void LoadFromCloud()
    {
        GoogleCloudManager.Instance.HasSavedData();
        Assert.Equal(State_Progress.Success, PlatformManager.Instance.isHaveData);
        GoogleCloudManager.Instance.LoadGame();
        Assert.Equal(State_Progress.Success, PlatformManager.Instance.isDoneLoadData);
    }

    // The next start of the program: the files stay.
    static void Restart()
    {
        StandIn.Reset();
        Start();
        SignIn();
    }

    // The play scene's manager, asked for the mode by the counters and the result; disabled, as no stage is played here.
    static GamePlayManager PlayingClassic()
    {
        GamePlayManager play = GamePlayManager.Instance;
        play.enabled = false;
        play._gameMode = GameMode.ClassicMode;
        return play;
    }

    [Fact]
    public void CloudSaveComesBackAtNextStartAndACorruptOneResetsProgress()
    {
        SignIn();
        PlayingClassic();
        SaveData.AddCoin(120);
        SaveData.AddClearedStage(3);
        SaveData.RaiseBestStage(12);
        SaveData.TrySetBestScoreClassic(4500);
        SaveData.AddLadyBugKills(7);
        SaveData.AddThreeCombo(1);
        SaveData.SavePrefs();

        Restart();
        LoadFromCloud();
        Assert.Equal(120, SaveData.coin);
        Assert.True(SaveData.HasClearedStage(3));
        Assert.Equal(12, SaveData.bestStage);
        Assert.Equal(13, GameManager.Instance.selectStage);
        Assert.Equal(4500, SaveData.BestScoreClassic);
        Assert.Equal(7, SaveData.TrophyData.count_KillLadyBug);
        Assert.Equal(1, SaveData.TrophyData.count_ThreeCombo);

        string file = Directory.GetFiles(Path.Combine(folder, "SavedGames"), "*.bin")[0];
        File.WriteAllBytes(file, File.ReadAllBytes(file)[..10]);
        Restart();
        SaveData.AddCoin(5);
        LoadFromCloud();
        Assert.Equal(0, SaveData.coin);
        Assert.Equal(0, SaveData.bestStage);
        Assert.Equal(0, SaveData.TrophyData.count_KillLadyBug);
        Assert.False(SaveData.HasClearedStage(3));
    }

    // The played time a cloud save carries (the service keeps the longest) is the play of every run, 10 s and then 5 s.
    [Fact]
    public void CloudSavePlayedTimeAddsUpEachRunsPlay()
    {
        SignIn();
        StandIn.Step(600);
        SaveData.SavePrefs();
        Restart();
        LoadFromCloud();
        StandIn.Step(300);
        SaveData.SavePrefs();

        string name = Path.GetFileNameWithoutExtension(Directory.GetFiles(Path.Combine(folder, "SavedGames"), "*.bin")[0]);
        System.TimeSpan played = default;
        PlayGamesPlatform.Instance.SavedGame.OpenWithAutomaticConflictResolution(name, GooglePlayGames.BasicApi.DataSource.ReadCacheOrNetwork,
            GooglePlayGames.BasicApi.SavedGame.ConflictResolutionStrategy.UseLongestPlaytime, (status, game) => played = game.TotalTimePlayed);
        Assert.InRange(played.TotalSeconds, 14.9, 15.2);
    }

    [Fact]
    public void NotSignedInLoadFromPrefsReadsPrefs()
    {
        PlayerPrefs.SetInt("coin", 300);
        PlayerPrefs.SetInt("bestStage", 20);
        PlayerPrefs.SetString("HaveCharacters", "0_4");

        SaveData.LoadFromPrefs();

        Assert.Equal(300, SaveData.coin);
        Assert.Equal(21, GameManager.Instance.selectStage);
        Assert.True(SaveData.HasClearedStage(4));
    }

    [Fact]
    public void LadybugKillsUnlockTheirAchievementOnceThenAllIsReported()
    {
        PlayGamesPlatform.DefinedAchievements.AddRange(new[] { "ACHIEVEMENT_ID_KILL_LADYBUG", "ACHIEVEMENT_ID_ALL" });
        SignIn();
        GpgsManager.Inst.LoadAchievements();
        PlayingClassic();

        SaveData.AddLadyBugKills(99);
        Assert.False(PlayGamesPlatform.ReportProgressCalls.ContainsKey("ACHIEVEMENT_ID_KILL_LADYBUG"));
        SaveData.AddLadyBugKills(1);
        SaveData.AddLadyBugKills(5);

        Assert.Equal(1, PlayGamesPlatform.ReportProgressCalls["ACHIEVEMENT_ID_KILL_LADYBUG"]);
        Assert.Equal(100.0, PlayGamesPlatform.ReportedAchievements["ACHIEVEMENT_ID_KILL_LADYBUG"]);
        Assert.Equal(1, PlayGamesPlatform.ReportProgressCalls["ACHIEVEMENT_ID_ALL"]);
    }

    [Fact]
    public void ResultScoreReachesTheLeaderboard()
    {
        SignIn();
        PlayingClassic()._gameStage = 2;
        ScoreManager score = new ScoreManager();
        score.AddScore(1, 2300);
        Object.FindObjectOfType<GameResultManager>().ShowResult(score);
        StandIn.Step(600);

        Assert.Equal(2300, PlayGamesPlatform.ReportedScores["LEADERBOARD_ID_TOTAL_SCORE"]);
    }

    // The combined achievement waits for every loaded one: an empty list (signed out) or a tier reached before the
    // list was loaded unlocks nothing, nor does a list where it is locked; a second load (signing in again) reads it again.
    [Fact]
    public void AllIsUnlockedOnlyWhenEveryLoadedAchievementIs()
    {
        PlayGamesPlatform.DefinedAchievements.AddRange(new[] { "ACHIEVEMENT_ID_ALL", "ACHIEVEMENT_ID_STAGE_1" });
        GpgsManager.Inst.Setup();
        GpgsManager.Inst.LoadAchievements();
        Assert.True(GpgsManager.Inst.isLoadedAchievements);
        Assert.Equal(0, SaveData.TrophyData.trophyAwardAll);

        SignIn();
        PlayingClassic();
        SaveData.ReportStageCleared(1);
        Assert.Equal(100.0, PlayGamesPlatform.ReportedAchievements["ACHIEVEMENT_ID_LEVEL_1"]);
        Assert.False(PlayGamesPlatform.ReportedAchievements.ContainsKey("ACHIEVEMENT_ID_ALL"));

        GpgsManager.Inst.LoadAchievements();
        Assert.Equal(0, SaveData.TrophyData.trophyAwardAll);

        GpgsManager.Inst.Setup();
        GpgsManager.Inst.LoadAchievements();
        Assert.True(GpgsManager.Inst.isLoadedAchievements);
        Assert.False(PlayGamesPlatform.ReportedAchievements.ContainsKey("ACHIEVEMENT_ID_ALL"));
    }
}
