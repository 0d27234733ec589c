using UnityEngine;
using Xunit;

public class HowToPlayTests : StandInFixture
{
    // The program's own start up to the open menu, then the menu's fourth button.
    static HowToPlayManager Open()
    {
        StartToMenu();
        CloseLaunchPopup();
        MainSceneManager.Instance.OnMainButtonPressed(3);
        Leave();
        StandIn.Step(90);
        return Object.FindObjectOfType<HowToPlayManager>();
    }

    // A tap on an arrow as the pad reads it; the page scroll and the arrow's press animation run to their end.
    static void Press(ButtonEffect arrow)
    {
        StandIn.Tap(arrow.gameObject);
        StandIn.Step(20);
        if (arrow) arrow.EndAnimationSelect();
        StandIn.Step();
    }

    static string Page(HowToPlayManager manager) => manager.pageNumberImage.sprite.name;

    [Fact]
    public void ArrowsPageThroughTheHelpAndZGoesBack()
    {
        var help = Open();
        Assert.Equal("1", Page(help));
        Assert.Equal("3", help.maxPageNumberImage.sprite.name);
        Assert.False(help.arrow_Left.gameObject.activeSelf);

        Press(help.arrow_Right);
        Press(help.arrow_Right);
        Assert.Equal("3", Page(help));
        Assert.Equal(2 * 17.78f, help._transformCamera.localPosition.x, 3);
        Assert.False(help.arrow_Right.gameObject.activeSelf);
        Assert.True(help.arrow_Left.gameObject.activeSelf);

        help.ScrollToNextPage();
        StandIn.Step(20);
        Assert.Equal("3", Page(help));

        Press(help.arrow_Left);
        Assert.Equal("2", Page(help));
        Assert.Equal(17.78f, help._transformCamera.localPosition.x, 3);
        Assert.True(help.arrow_Right.gameObject.activeSelf);

        StandIn.PressKey(KeyCode.Z);
        Assert.Equal(nameof(SceneKind.Scene_01_Main), Leave());
    }
}
