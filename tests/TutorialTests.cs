/*
 * Runs the tutorial with simulated key presses and frame steps through StandIn. Each step checks
 * the tutorial index, which buttons are visible, the game state and the saved played flag.
 * Tutorial clears the played flag, can set the menu as the previous scene, then loads in
 * Game_Ready.
 */
using UnityEngine;
using Xunit;
using static StageBuilder;

public class TutorialTests : StandInFixture
{
    // The tutorial on the shipped map (the name it asks for falls back to it): the player walks two cells right to
    // (-2, 0, 0), beside the box that one push sends down the ladybugs' corridor; opened from the menu where the test asks.
    static GamePlayManager Tutorial(bool fromMenu = false)
    {
        Intro(GameMode.TutorialMode, 1).playedTutorial = false;
        if (fromMenu) ChangeSceneManager.Instance._beforeScene = SceneKind.Scene_01_Main;
        IntroExtras();
        return Load(GameState.Game_Ready);
    }

    [Fact]
    public void AFirstStartStepsThroughTheTutorialToTheMenuAndMarksItPlayed()
    {
        var game = Tutorial();
        var tutorial = TutorialManager.Instance;
        var player = game.mapData_Controller.userCharacter;
        var start = player.currentMapUnit.position;
        Assert.Equal(0, tutorial._index);
        Assert.True(game.button_Skip.activeSelf);
        Assert.False(game.button_Pause.activeSelf);
        // Thirty idle frames leave the index at 0, so the first step waits for Z rather than a
        // timer.
        StandIn.Step(30);
        Assert.Equal(0, tutorial._index);

        StandIn.PressKey(KeyCode.Z);
        StandIn.Step(2);
        Assert.Equal(1, tutorial._index);
        StandIn.HoldKey(KeyCode.RightArrow);
        StandIn.Step(40);
        StandIn.ReleaseKey(KeyCode.RightArrow);
        StandIn.Step(2);
        Assert.Equal(2, tutorial._index);
        // Holding right during step 1 advanced the index but left the player at start, so movement
        // is not yet allowed.
        Assert.Equal(start, player.currentMapUnit.position);

        StandIn.PressKey(KeyCode.Z);
        StandIn.Step(2);
        Assert.Equal(3, tutorial._index);
        StandIn.HoldKey(KeyCode.RightArrow);
        // Run steps frames until the index reaches 4, or until 300 frames have passed.
        Run(() => tutorial._index == 4, 300);
        StandIn.ReleaseKey(KeyCode.RightArrow);
        Assert.Equal(new Vector3(-2f, 0f, 0f), player.currentMapUnit.position);

        StandIn.PressKey(KeyCode.X);
        Run(() => tutorial._index == 5, 600);
        Assert.Equal(GameState.Game_Ready, game.State);
        // At index 5 the state is still Game_Ready; this single Z press plus one frame reaches
        // Game_Clear and saves PLAYEDTUTORIAL as 1.
        StandIn.PressKey(KeyCode.Z);
        StandIn.Step();
        Assert.Equal(GameState.Game_Clear, game.State);
        Assert.Equal(1, PlayerPrefs.GetInt("PLAYEDTUTORIAL", 0));
        Run(() => Active == nameof(SceneKind.Scene_01_Main), 600);
    }

    [Fact]
    public void ATutorialOpenedFromTheMenuCanBePausedAndMarksNothing()
    {
        var game = Tutorial(true);
        Assert.True(game.button_Pause.activeSelf);
        Assert.False(game.button_Skip.activeSelf);
        // When opened from the menu, the flag keeps its default of 0.
        Assert.Equal(0, PlayerPrefs.GetInt("PLAYEDTUTORIAL", 0));
    }
}
