using com.adjust.sdk;
using Facebook.Unity;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using Xunit;

public class CharacterSelectTests : StandInFixture
{
    // The free character 0, character 10 (on sale) and 50 (a special one, on sale).
    static readonly int[] Numbers = { 0, 10, 50 };

    // What the intro leaves before the menu opens the character select: its kept managers, the save, the
    // language tables, the store with its product keys and prices, the characters; then the scene itself.
    static CharacterSelectSceneManager Open(bool signedIn, params int[] owned)
    {
        Content.Register(Numbers);
        Scenes.RegisterAll();
        // The managers the intro scene holds and keeps across loads.
        StandIn.RegisterScene("Kept", () =>
        {
            foreach (var type in new[] { typeof(GameManager), typeof(ChangeSceneManager), typeof(AdvertisementManager), typeof(FacebookManager), typeof(Transition_Controller), typeof(SoundManager) })
                Object.DontDestroyOnLoad(new GameObject(type.Name).AddComponent(type));
            Transition_Controller.Instance.sprites_Transition = new[] { new Sprite() };
        });
        SceneManager.LoadScene("Kept");
        StandIn.Step();
        // The sounds, loaded as the intro loads them (a character dances and speaks when chosen).
        var sound = Object.FindObjectOfType<SoundManager>();
        sound.Init(1f, 1f);
        sound.StartCoroutine(sound.LoadSoundResources());
        GpgsManager.Inst.Setup();
        if (signedIn) GpgsManager.Inst.SignIn(null, null);
        SaveData.TrophyData = new TrophyPlayData();
        SaveData.LoadFromPrefs();
        foreach (int number in owned) SaveData.AddClearedStage(number);
        LanguageManager.LoadResources();
        CharacterNames.LoadCharacterKeys();
        InAppManager.Instance.InitializePurchasing();
        CharacterNames.LoadLocalizedPrices();
        GameResources.Initialize();
        SceneManager.LoadScene(nameof(SceneKind.Scene_05_CharacterSelect));
        StandIn.Step(60);
        return CharacterSelectSceneManager.Instance;
    }

    // A finger drags the strip one character to the left and lets go; the strip settles on the next one.
    static void NextCharacter()
    {
        for (int i = 0; i <= 19; i++)
        {
            StandIn.Touch(new Vector2(1000 - 20 * i, 500), i == 0 ? TouchPhase.Began : TouchPhase.Moved);
            StandIn.Step();
        }
        StandIn.Touch(new Vector2(620, 500), TouchPhase.Ended);
        StandIn.Step(30);
    }

    [Fact]
    public void SelectingAnOwnedCharacterSavesTheChoiceAndGoesBackToTheMenu()
    {
        var select = Open(true, 10);
        NextCharacter();
        select.SelectCharacter();
        StandIn.Step(120);
        Assert.Equal(10, SaveData.SelectedCharacter);
        Assert.Equal("Scene_01_Main", Active);
    }

    [Fact]
    public void SelectingALockedCharacterChangesNothingAndLeavesTheButtonsWorking()
    {
        var select = Open(true);
        NextCharacter();
        select.SelectCharacter();
        StandIn.Step(120);
        Assert.Equal(0, SaveData.SelectedCharacter);
        Assert.Equal("Scene_05_CharacterSelect", Active);
        select.GotoMainScene();
        StandIn.Step(120);
        Assert.Equal("Scene_01_Main", Active);
    }

    [Fact]
    public void BuyingWhileTheStoreAnswersUnpaidLeavesTheCharacterLockedAndFreesTheButtons()
    {
        UnityPurchasing.StandInPrices["ch_sakura"] = "₩1,100";
        var select = Open(true);
        NextCharacter();
        Assert.True(select.button_Buy.activeSelf);
        Assert.Equal("₩1,100", select._text_Price.text);
        select.BuyCharacter();
        Assert.False(SaveData.HasClearedStage(10));
        Assert.False(PopUpManager.Instance.IsLocked);
        Assert.Empty(Adjust.TrackedEvents);
        select.GotoMainScene();
        StandIn.Step(120);
        Assert.Equal("Scene_01_Main", Active);
    }

    [Fact]
    public void ABuyTheStoreApprovesOwnsAndSavesTheCharacterAndReportsTheRevenue()
    {
        var select = Open(true);
        NextCharacter();
        UnityPurchasing.StandInApprovesPurchases = true;
        select.BuyCharacter();
        Assert.False(PopUpManager.Instance.IsLocked);
        Assert.True(select.button_Select.activeSelf);
        // A special character is reported at the higher price, to both.
        NextCharacter();
        select.BuyCharacter();
        Assert.Equal(new double?[] { 1100, 2200 }, Adjust.TrackedEvents.ConvertAll(e => e.revenue));
        Assert.Equal(new[] { "LogPurchase 1100 KRW {Purchase_Character=ch_sakura}", "LogPurchase 2200 KRW {Purchase_Character=ch_mei}" },
            FB.LoggedEvents.FindAll(e => e.StartsWith("LogPurchase")));
        // The cloud save brings both back.
        SaveData.Reset();
        GoogleCloudManager.Instance.LoadGame();
        Assert.True(SaveData.HasClearedStage(10) && SaveData.HasClearedStage(50));
    }

    [Fact]
    public void BuyingWhileSignedOutAsksForTheGoogleAccount()
    {
        var select = Open(false);
        NextCharacter();
        select.BuyCharacter();
        Assert.True(PopUpManager.Instance.isPopup);
        Assert.Equal(LanguageManager.GetSentence(LanguageKind.Required_GoogleAccount), PopUpManager.Instance.viewTextField.text);
        Assert.False(SaveData.HasClearedStage(10));
    }
}
