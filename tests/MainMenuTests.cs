using System;
using System.IO;
using System.Reflection;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MainMenuTests : StandInFixture
{
    MainSceneManager menu;

    // The program's own start: the intro (tutorial played, consent ticked when asked) up to the open menu.
    public MainMenuTests()
    {
        StartToMenu();
        menu = MainSceneManager.Instance;
        Assert.Equal(nameof(SceneKind.Scene_01_Main), Active);
    }

    // Back to the menu, as the other scenes go back to it (the characters handed back first, as a play does when it ends).
    void ReopenMenu()
    {
        foreach (var character in GameResources.Characters) GameResources.AttachUserCharacter(character.gameObject);
        ChangeSceneManager.Instance.LoadScene(SceneKind.Scene_01_Main);
        StandIn.Step(90);
        menu = MainSceneManager.Instance;
    }

    [Fact]
    public void EachModeButtonLoadsItsSceneWithItsMode()
    {
        var expected = new[] {
            (SceneKind.Scene_02_Game, GameMode.ClassicMode), (SceneKind.Scene_02_Game, GameMode.InfinityMode),
            (SceneKind.Scene_03_StageSelect, GameMode.PracticeMode), (SceneKind.Scene_04_HowToPlay, GameMode.None) };
        for (int key = 0; key < 4; key++)
        {
            if (key > 0) ReopenMenu();
            CloseLaunchPopup();
            GameManager.Instance.selectedMode = GameMode.TutorialMode;
            menu.OnMainButtonPressed(key);
            Assert.Equal(expected[key].Item1.ToString(), Leave());
            Assert.Equal(expected[key].Item2, GameManager.Instance.selectedMode);
        }
    }

    [Fact]
    public void ClassicWithASavedStageAsksFirstAndLoadsTheSavedStage()
    {
        CloseLaunchPopup();
        SaveData.SavedStage = 7;
        menu.OnMainButtonPressed(0);
        StandIn.Step(60);
        Assert.True(menu.classicmodeStartPopup.gameObject.activeSelf);
        Assert.Equal(nameof(SceneKind.Scene_01_Main), Active);

        menu.classicmodeStartPopup.Button_StartSaveStage();
        Assert.Equal(nameof(SceneKind.Scene_02_Game), Leave());
        Assert.Equal(GameMode.ClassicMode, GameManager.Instance.selectedMode);
        Assert.Equal(7, GameManager.Instance.startStage);
    }

    [Fact]
    public void DailyRewardIsGivenOnceADay()
    {
        CloseLaunchPopup();
        // Taken just before midnight: it is due again once the date has changed, as the menu opens.
        SaveData.DailyRewardTime = DateTime.Now.Date.AddMinutes(-1);
        int coins = SaveData.coin;
        ReopenMenu();
        Assert.True(PopUpManager.Instance.isPopup);
        PopUpManager.Instance.ButtonOK();
        Assert.Equal(coins + GameConfig.DailyRewardCoins, SaveData.coin);

        ReopenMenu();
        CloseLaunchPopup();
        Assert.False(menu.TryDailyReward());
        Assert.Equal(coins + GameConfig.DailyRewardCoins, SaveData.coin);
    }

    [Fact]
    public void WatchVideoRewardsCoinsThenGreysItsButtonUntilTheCooldownEnds()
    {
        CloseLaunchPopup();
        var button = menu._rightButtonsManager.button_WatchVideo;
        Assert.False(button.isGray);

        int coins = SaveData.coin;
        StandIn.Tap(button.gameObject);
        StandIn.Step(60);
        Assert.True(PopUpManager.Instance.isPopup);
        PopUpManager.Instance.ButtonOK();
        StandIn.Step(60);
        Assert.Equal(coins + 5, SaveData.coin);
        Assert.True(SaveData.VideoWatchTime > DateTime.Now.AddMinutes(4));
        Assert.True(button.isGray);

        // A second tap during the cooldown is refused.
        PopUpManager.Instance.ButtonOK();
        StandIn.Step();
        StandIn.Tap(button.gameObject);
        StandIn.Step(60);
        Assert.False(PopUpManager.Instance.isPopup);
        Assert.Equal(coins + 5, SaveData.coin);

        SaveData.VideoWatchTime = DateTime.Now.AddSeconds(-1);
        StandIn.Step();
        Assert.False(button.isGray);
    }

    // The ad SDK reports an ad closed without the ad: the manager still asks for ads and saves what the ad changed.
    [Fact]
    public void AnAdClosedWithoutItsAdStillSaves()
    {
        CloseLaunchPopup();
        var closed = (Action<AdColony.InterstitialAd>)typeof(AdColony.Ads).GetField("OnClosed", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
        SaveData.coin = 77;
        closed(null);

        SaveData.coin = 0;
        SaveData.LoadFromBytes(File.ReadAllBytes(Directory.GetFiles(Path.Combine(folder, "SavedGames"), "*.bin")[0]));
        Assert.Equal(77, SaveData.coin);
    }

    // A cooldown of an hour or more: its hour digits show.
    [Fact]
    public void TheVideoCooldownShowsItsHours()
    {
        CloseLaunchPopup();
        var right = menu._rightButtonsManager;
        var hours = right.image_CoolTime_Hour_WatchVideo;
        SaveData.VideoWatchTime = DateTime.Now.AddHours(12).AddMinutes(5);
        right.RefreshCoolTime();
        StandIn.Step();
        Assert.Same(GameResources.NumberSprites[1], hours[0].sprite);
        Assert.Same(GameResources.NumberSprites[2], hours[1].sprite);
    }

    // One balloon to show (the scene's last two are for signed-in players only): it shows again and again, and the
    // menu goes on.
    [Fact]
    public void ASingleBalloonShowsAgainWithoutFreezingTheMenu()
    {
        CloseLaunchPopup();
        var balloons = new GameObject("Balloons").AddComponent<MainTextBalloonManager>();
        var balloon = new GameObject("Balloon");
        balloons._balloons = new[] { balloon };
        balloons._anis = new[] { balloon.AddComponent<Animator>() };
        StandIn.Step();
        balloons.StartBalloonLoop();
        // The first showing ends after 1 + 5 + 1 s; a frozen loop never lets the steps return.
        var steps = Task.Run(() => StandIn.Step(60 * 9));
        Assert.True(steps.Wait(TimeSpan.FromSeconds(20)));
        Assert.True(balloon.activeSelf);
    }

    // A status (a load result) and a timed message, each followed within its second by another popup: that popup
    // stays open until it is answered.
    [Fact]
    public void ATimedPopupsHideDoesNotCloseTheNextPopup()
    {
        CloseLaunchPopup();
        var popup = PopUpManager.Instance;
        int answered = 0;
        popup.ShowLoadStatus(PopupKind.LoadSuccessfully, 1f);
        StandIn.Step(30);
        popup.ShowPopup(PopupKind.QuitGame, true, () => answered++);
        StandIn.Step(90);
        Assert.True(popup.isPopup);
        popup.ButtonOK();

        popup.ShowTimedMessage("saved", 1f);
        StandIn.Step(30);
        popup.ShowPopup(PopupKind.QuitGame, true, () => answered++);
        StandIn.Step(90);
        Assert.True(popup.isPopup);
        popup.ButtonOK();
        Assert.Equal(2, answered);
    }

    // The shown character swapped for another (a cloud load's selection, as RefreshCoinDisplay brings it), and handed
    // back and asked for again.
    [Fact]
    public void TheMenusCharacterCanBeSwappedHandedBackAndShownAgain()
    {
        Content.Register(new[] { 10 });
        GameResources.Initialize();
        ReopenMenu();
        CloseLaunchPopup();
        var shown = menu.main_CharacterManager;
        shown.AnimationCharacter();
        SaveData.SelectedCharacter = 10;
        menu.RefreshCoinDisplay();
        var character = GameResources.FindCharacter(10);
        Assert.Same(shown.parent_Character, character.transform.parent);
        shown.AnimationCharacter();
        Assert.Equal(100, character.GetComponentInChildren<Animator>().GetInteger(StringKeys.State));

        shown.DestroyCurrentCharacter();
        Assert.NotSame(shown.parent_Character, character.transform.parent);
        shown.Reset();
        Assert.Same(shown.parent_Character, character.transform.parent);
    }
}
