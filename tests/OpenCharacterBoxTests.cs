/*
 * Drives the character box screen the way a player reaches it: from start-up to the menu, then
 * through the box button, with the coins set just before. One box costs 100 coins, so 250 allows
 * two openings (250 to 150 to 50) and 50 allows none. Owned counts which of the three character
 * numbers SaveData reports through HasClearedStage. The reveal animation's two calls,
 * ShowCharacter then ShowCharacterEnd, are made by hand before the won character is read.
 */
using UnityEngine;
using Xunit;

public class OpenCharacterBoxTests : StandInFixture
{
    // The free character 0 and two to win.
    static readonly int[] Numbers = { 0, 10, 20 };

    // The program's own start up to the open menu with the given coins, then the menu's box button.
    static OpenCharacterBoxSceneManager Open(int coins)
    {
        // Only these three characters are registered, and character 0 is owned from the start, so
        // a box can give only 10 or 20.
        Content.Register(Numbers);
        StartToMenu();
        CloseLaunchPopup();
        SaveData.coin = coins;
        MainSceneManager.Instance.GoOpenCharacterBoxScene();
        Leave();
        // Ninety frames pass for the scene change before the manager is found by scene search.
        StandIn.Step(90);
        return Object.FindObjectOfType<OpenCharacterBoxSceneManager>();
    }

    static void Tap(ButtonController button)
    {
        StandIn.Tap(button.gameObject);
        // Forty frames after each tap let it be handled before anything is asserted.
        StandIn.Step(40);
    }

    static int Owned()
    {
        int owned = 0;
        foreach (int number in Numbers) if (SaveData.HasClearedStage(number)) owned++;
        return owned;
    }

    [Fact]
    public void TwoBoxesSpendTheirCoinsAndTheNewCharacterCanBeSelected()
    {
        var box = Open(250);
        Assert.False(box.button_OpenBox.isGray);

        Tap(box.button_OpenBox);
        Assert.Equal(150, SaveData.coin);
        Assert.Equal(2, Owned());
        // The box's animation reveals what came out.
        box.ShowCharacter();
        box.ShowCharacterEnd();
        // The revealed character is the first child of the display parent, and its number must be
        // one that was not owned before.
        var won = box._transform_Parent_Character.GetChild(0).GetComponent<Character_Controller>()._characterNumber;
        Assert.NotEqual(0, won);
        Assert.True(SaveData.HasClearedStage(won));
        Assert.True(box.object_New.activeSelf);

        // The new-box button brings the open button back for a second purchase.
        Tap(box.button_NewBox);
        Assert.True(box.button_OpenBox.gameObject.activeSelf);
        Tap(box.button_OpenBox);
        Assert.Equal(50, SaveData.coin);
        box.ShowCharacter();
        box.ShowCharacterEnd();
        won = box._transform_Parent_Character.GetChild(0).GetComponent<Character_Controller>()._characterNumber;

        // Selecting leaves for the main menu with the second winner stored as the selected
        // character.
        box.SelectCharacter();
        Assert.Equal(nameof(SceneKind.Scene_01_Main), Leave());
        Assert.Equal(won, SaveData.SelectedCharacter);
    }

    [Fact]
    public void TooFewCoinsGreyTheBoxAndBackReturnsToTheMenu()
    {
        var box = Open(50);
        Assert.True(box.button_OpenBox.isGray);
        Assert.True(box.object_NotEnoughCoin.activeSelf);

        Tap(box.button_OpenBox);
        // OpenBox is called directly too, past the grey button, and still no coins are spent and
        // no character is added.
        box.OpenBox();
        Assert.Equal(50, SaveData.coin);
        Assert.Equal(1, Owned());

        box.GotoMainScene();
        Assert.Equal(nameof(SceneKind.Scene_01_Main), Leave());
    }
}
