using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static StageBuilder;

public class InputTests : StandInFixture
{
    // What the buttons sent, in order.
    static readonly List<string> sent = new List<string>();

    // A button's target: logs what it is sent; a group entry frees its group after firing, as the game's entries do.
    class Receiver : MonoBehaviour
    {
        public int index;
        void Pressed() => sent.Add(name);
        void SelectButton() => sent.Add("select " + index);
        void UnSelectButton() => sent.Add("unselect " + index);
        void Pick() { sent.Add("pick " + index); GetComponent<ButtonController_Group>().ResetState(); }
    }

    // A scene with a camera, the popup manager, the sound manager and the buttons that build() makes.
    static void Scene(System.Action build)
    {
        sent.Clear();
        StandIn.RegisterScene("Input", () => { new GameObject("Camera").AddComponent<Camera>(); new GameObject("Popups").AddComponent<PopUpManager>(); new GameObject("Sound").AddComponent<SoundManager>(); build(); });
        SceneManager.LoadScene("Input");
        StandIn.Step();
        var sound = Object.FindObjectOfType<SoundManager>();
        sound.Init(1f, 1f);
        sound.list_Effects = new Dictionary<List_EffectSound, AudioClip>();
    }

    static T Button<T>(string name) where T : Component
    {
        var go = new GameObject(name);
        go.AddComponent<BoxCollider>();
        go.AddComponent<Animator>();
        return go.AddComponent<T>();
    }

    // A raycast button whose press animation (ButtonEffect) sits on its own object, as the scenes wire it.
    static ButtonController Button(string name, bool popup = false)
    {
        var b = Button<ButtonController>(name);
        b._target = b.gameObject;
        b._button = b.gameObject.AddComponent<ButtonEffect>();
        b.gameObject.AddComponent<Receiver>();
        b.sendMessage = "Pressed";
        b._isPopupButton = popup;
        return b;
    }

    [Fact]
    public void ATapSendsOnceAfterHalfASecondAndNotWhileAPopupIsOpenUnlessAPopupButton()
    {
        ButtonController ok = null, popup = null;
        Scene(() => { ok = Button("ok"); popup = Button("popup", true); });
        StandIn.Tap(ok.gameObject);
        StandIn.Step(25);
        Assert.Empty(sent);
        StandIn.Step(10);
        Assert.Equal(new[] { "ok" }, sent);
        StandIn.Tap(ok.gameObject);
        StandIn.Step(60);
        Assert.Equal(new[] { "ok" }, sent);

        ok.ResetState();
        PopUpManager.Instance.ShowPopup("open");
        StandIn.Tap(ok.gameObject);
        StandIn.Step(60);
        StandIn.Tap(popup.gameObject);
        StandIn.Step(60);
        Assert.Equal(new[] { "ok", "popup" }, sent);
    }

    [Fact]
    public void AReleaseOffTheButtonCancelsIt()
    {
        ButtonController ok = null, other = null;
        Scene(() => { ok = Button("ok"); other = Button("other"); });
        StandIn.Mouse(Vector2.zero, true, ok.gameObject);
        StandIn.Step();
        StandIn.Mouse(Vector2.zero, false, other.gameObject);
        StandIn.Step(60);
        Assert.Empty(sent);
        Assert.False(ok.IsSelecting);
    }

    // Three entries; a press on one while another is firing is refused; each sends its index, by mouse and by touch.
    [Fact]
    public void AGroupKeepsOneButtonSelectedAndSendsItsIndex()
    {
        var group = new ButtonController_Group[3];
        Scene(() =>
        {
            for (int i = 0; i < 3; i++)
            {
                group[i] = Button<ButtonController_Group>("entry" + i);
                group[i].gameObject.AddComponent<Receiver>().index = i;
                group[i]._target = group[i].gameObject;
                group[i].sendMessage = "Pick";
                group[i].groupButtons = group;
            }
        });
        StandIn.Tap(group[1].gameObject);
        StandIn.Step(3);
        StandIn.Tap(group[2].gameObject);
        StandIn.Step(60);
        Assert.Equal(new[] { "select 1", "pick 1" }, sent);

        sent.Clear();
        StandIn.Touch(Vector2.zero, TouchPhase.Began, group[2].gameObject);
        StandIn.Step();
        StandIn.Touch(Vector2.zero, TouchPhase.Ended);
        StandIn.Step(60);
        Assert.Equal(new[] { "select 2", "pick 2" }, sent);
    }

    // Classic stage 1 with the player at row 3 of the middle column, a box below it, one two to its right and a ladybug
    // far off; the host's pad camera shows the pad's centre at screen x 280. X pushes the box below first (the player
    // faces down), then the pad steers right up to the other box and the pad's push button pushes that one.
    [Fact]
    public void APadTouchRightOfItsCentreMovesThePlayerRightNotInTheDeadZoneAndXOrThePushButtonPushesABox()
    {
        Intro(GameMode.ClassicMode, 1);
        var map = Map("a_001_14");
        map.Unit(3, 8).userSpawn = 1;
        map.Unit(4, 8).mapBox = (int)BoxType.Box_Normal;
        map.Unit(3, 10).mapBox = (int)BoxType.Box_Normal;
        map.Unit(11, 1).mobSpawn = (int)MobAttackType.Normal;
        StageBuilder.Resources();
        var game = Enter();
        var player = game.mapData_Controller.userCharacter;
        float x = player.transform.position.x;
        var right = game.mapData_Controller.boxes.Find(b => b.transform.position.x > x);
        var below = game.mapData_Controller.boxes.Find(b => b != right);
        var belowUnit = below.currentMapUnit;
        var rightUnit = right.currentMapUnit;
        StandIn.PressKey(KeyCode.X);
        StandIn.Step(60);
        Assert.NotSame(belowUnit, below.currentMapUnit);

        var pad = GameObject.Find("Pad").GetComponent<GamePadManager>();
        StandIn.Touch(new Vector2(290f, 360f), TouchPhase.Began, GameObject.Find("PadTouchCollider"));
        StandIn.Step(30);
        Assert.Equal(Direction.None, pad._touchDirection);
        Assert.Equal(x, player.transform.position.x);
        StandIn.Touch(new Vector2(400f, 360f), TouchPhase.Moved);
        StandIn.Step(30);
        Assert.Equal(Direction.Right, pad._touchDirection);
        Assert.True(player.transform.position.x > x);
        StandIn.Touch(new Vector2(400f, 360f), TouchPhase.Ended);
        StandIn.Step();
        Assert.Same(rightUnit, right.currentMapUnit);
        StandIn.Touch(new Vector2(1000f, 360f), TouchPhase.Began, GameObject.Find("Image_Push_Normal"));
        StandIn.Step();
        StandIn.Touch(new Vector2(1000f, 360f), TouchPhase.Ended);
        StandIn.Step(60);
        Assert.NotSame(rightUnit, right.currentMapUnit);
    }
}
