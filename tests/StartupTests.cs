using GooglePlayGames;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static StageBuilder;

public class StartupTests : StandInFixture
{
    // Starts the app (signed out) and runs the intro as the host does, up to the consent form, ticking what the test asks for.
    static GameObject StartUp(params string[] ticks)
    {
        PlayGamesPlatform.ResetStandIn();
        Content.Register(new[] { 0 });
        Scenes.RegisterAll();
        SceneManager.LoadScene(Scenes.Intro);
        GameObject form = null;
        for (int i = 0; i < 3000 && form == null && Active != nameof(SceneKind.Scene_01_Main); i++)
        {
            StandIn.Step();
            form = GameObject.Find("Popup_PrivacyPolicy");
        }
        foreach (var tick in ticks) form.SendMessage(tick);
        StandIn.Step(300);
        return form;
    }

    [Fact]
    public void FirstRunAsksConsentAndPlaysTheTutorialOnTheShippedMap_LaterRunOpensTheMenuWithTheCloudSave()
    {
        StartUp("CheckBox_Terms");
        Assert.Equal(Scenes.Intro, Active);
        GameObject.Find("Popup_PrivacyPolicy").SendMessage("CheckBox_PrivacyPolicy");
        StandIn.Step(300);
        Assert.Equal(nameof(SceneKind.Scene_02_Game), Active);
        Assert.Equal(1, PlayerPrefs.GetInt("PLAYEDTUTORIAL"));
        // The tutorial's first step, on the shipped map: the player at its spawn; a key moves on to the next step.
        var game = Run(() => GamePlayManager.Instance.State == GameState.Game_Ready, 600);
        Assert.Equal(0, TutorialManager.Instance._index);
        Assert.Equal(new Vector3(-4f, 0f, 0f), game.mapData_Controller.userCharacter.currentMapUnit.position);
        StandIn.PressKey(KeyCode.Z);
        StandIn.Step(2);
        Assert.Equal(1, TutorialManager.Instance._index);

        // The play's own cloud save, holding 120 coins; then the app starts again from nothing.
        SaveData.coin = 120;
        SaveData.SavePrefs();
        StandIn.Step(10);
        SaveData.Reset();
        StandIn.Reset();

        Assert.Null(StartUp());
        Assert.Equal(nameof(SceneKind.Scene_01_Main), Active);
        Assert.Equal(120, SaveData.coin);
        Assert.True(SaveData.PrivacyPolicyAgreed);
    }

    [Fact]
    public void SceneChangeShowsTheAdWhenItsTimeIsUp()
    {
        PlayerPrefs.SetInt("PLAYEDTUTORIAL", 1);
        StartUp("CheckBox_Terms", "CheckBox_PrivacyPolicy");
        Assert.Equal(nameof(SceneKind.Scene_01_Main), Active);
        StandIn.Step(120 * 60);
        Assert.True(AdvertisementManager.Instance._ready_120Ads);

        ChangeSceneManager.Instance.LoadScene(SceneKind.Scene_03_StageSelect);
        StandIn.Step(5);

        Assert.Equal(nameof(SceneKind.Scene_03_StageSelect), Active);
        Assert.Contains(StandIn.Logs, l => l.Contains("ad shown"));
        Assert.False(AdvertisementManager.Instance._ready_120Ads);
    }

    // The intro loaded again: its copy of the ad gate leaves the kept one, whose three ads are used up.
    [Fact]
    public void IntroLoadedAgainKeepsTheUsedUpAdGate()
    {
        PlayerPrefs.SetInt("PLAYEDTUTORIAL", 1);
        StartUp("CheckBox_Terms", "CheckBox_PrivacyPolicy");
        var gate = AdvertisementManager.Instance;
        for (int i = 0; i < 9; i++) gate.TryConsumeAdSlot();

        SceneManager.LoadScene(Scenes.Intro);
        StandIn.Step(2);

        Assert.Same(gate, AdvertisementManager.Instance);
        Assert.False(AdvertisementManager.Instance.TryConsumeAdSlot());
    }
}
