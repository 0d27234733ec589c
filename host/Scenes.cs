using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

// The scenes of the build: one builder a scene name, each making that scene's manager and what the scene's
// code finds only by scene search or by name. Everything else is a blank scene object from the stand-in.
public static class Scenes
{
    public const string Intro = "Scene_00_Intro";

    public static void RegisterAll()
    {
        StandIn.RegisterScene(Intro, BuildIntro);
        StandIn.RegisterScene(nameof(SceneKind.Scene_01_Main), BuildMain);
        StandIn.RegisterScene(nameof(SceneKind.Scene_02_Game), BuildGame);
        StandIn.RegisterScene(nameof(SceneKind.Scene_03_StageSelect), () => { Add<StageSelectSceneManager>(); Common(); });
        StandIn.RegisterScene(nameof(SceneKind.Scene_04_HowToPlay), BuildHowToPlay);
        StandIn.RegisterScene(nameof(SceneKind.Scene_05_CharacterSelect), BuildCharacterSelect);
        StandIn.RegisterScene(nameof(SceneKind.Scene_06_OpenCharacterBox), BuildOpenCharacterBox);
    }

    static T Add<T>(string name = null) where T : Component => new GameObject(name ?? typeof(T).Name).AddComponent<T>();

    // A pressable object as a scene authors it: a collider for the tap's raycast and the Animator its press plays on.
    static GameObject Pressable(string name)
    {
        var go = new GameObject(name);
        go.AddComponent<BoxCollider>();
        go.AddComponent<Animator>();
        return go;
    }

    // A raycast button of its own (the stand-in would share one blank button a scene): its ButtonEffect on the same
    // object, sending message to target once pressed, ready again after.
    static ButtonController Button(string name, GameObject target, string message)
    {
        var go = Pressable(name);
        var button = go.AddComponent<ButtonController>();
        button._button = go.AddComponent<ButtonEffect>();
        button._target = target;
        button.sendMessage = message;
        button._reset = true;
        return button;
    }

    // Every scene holds its own popup panel and platform manager: the code finds them by scene search only.
    static void Common()
    {
        // The privacy popup is authored hidden; it shows when the code opens it.
        var privacy = Add<Popup_PrivacyPolicy>();
        privacy.gameObject.SetActive(false);
        Add<PopUpManager>().popup_PrivacyPolicy = privacy;
        Add<PlatformManager>();
        // Made first, so it is the one blank button the scene's other button fields share: with its press Animator and effect.
        Button("ButtonController", null, "");
    }

    static void BuildIntro()
    {
        Add<IntroSceneManager>();
        Common();
        var ads = Add<AdsManager>();
        ads._unityAdsManager = ads.gameObject.AddComponent<UnityAdsManager>();
        ads._adColonyManager = ads.gameObject.AddComponent<AdColonyManager>();
        Add<ChangeSceneManager>();
        Add<AdvertisementManager>();
        Add<FacebookManager>();
        // The wipe picks one of its sprites each time it shows: the scene hands it at least one.
        Add<Transition_Controller>().sprites_Transition = new[] { new Sprite { name = "Transition" } };
        Add<GooglePluginManager>();
        // The digit sprites 0-9 (blank art) that GameResources.Initialize loads for page, score and cooldown numbers.
        for (int i = 0; i <= 9; i++)
            StandIn.RegisterPrefab("_Resources/Textures/UI/Numbers/number_white_120px_group/" + i, new Sprite { name = i.ToString() });
        // The sound table lists a clip for every sound the code plays (blank art here).
        var sounds = Add<SoundManager_Resource>();
        sounds.listBGMEnum = new List<List_BGM>((List_BGM[])Enum.GetValues(typeof(List_BGM)));
        sounds.listBGMClip = sounds.listBGMEnum.ConvertAll(k => new AudioClip { name = k.ToString() });
        sounds.listEffectsEnum = new List<List_EffectSound>((List_EffectSound[])Enum.GetValues(typeof(List_EffectSound)));
        sounds.listEffectsClip = sounds.listEffectsEnum.ConvertAll(k => new AudioClip { name = k.ToString() });
        var resources = StandIn.CreatePrefab("ResourceManager");
        resources.AddComponent<ResourceManager>();
        Add<GameManager>().obj_ResourceManager = resources;
    }

    static void BuildMain()
    {
        // The menu takes its background play (a GamePlayManager with its map) from the camera prefab it instantiates;
        // the stage maps it loads are content that the first commit lacks, so it logs their absence.
        var camera = StandIn.CreatePrefab("MobPlayCamera").AddComponent<MobPlayCameraManager>();
        var play = StandIn.CreatePrefab("GamePlayManager").AddComponent<GamePlayManager>();
        play.transform.SetParent(camera.transform);
        camera.object_gamePlayManager = play.gameObject;
        camera.mapDataController = play.mapData_Controller = play.gameObject.AddComponent<MapData_Controller>();
        var main = Add<MainSceneManager>();
        main.prefab_mobPlayCamera = camera.gameObject;
        Common();
        // The settings popup is authored hidden (the menu ignores Escape while it shows).
        (main.settingPopup = Add<Setting_Controller>()).gameObject.SetActive(false);
        // The watch-video button of the right-hand panel, with the two-digit minutes and seconds of its cooldown.
        var right = main._rightButtonsManager = Add<MainRightButtonsManager>();
        right.button_WatchVideo = Button("Button_WatchVideo", main.gameObject, nameof(MainSceneManager.ShowRewardVideoPopup));
        right.image_CoolTime_Min_WatchVideo = new[] { Add<Image>("Min0"), Add<Image>("Min1") };
        right.image_CoolTime_Sec_WatchVideo = new[] { Add<Image>("Sec0"), Add<Image>("Sec1") };
        // The title balloons show one at a time, two at least (the last two only when signed in).
        var balloons = Add<MainTextBalloonManager>();
        balloons._balloons = new GameObject[4];
        balloons._anis = new Animator[4];
        for (int i = 0; i < 4; i++) balloons._anis[i] = (balloons._balloons[i] = new GameObject("Balloon" + i)).AddComponent<Animator>();
    }

    static void BuildGame()
    {
        // The play scene's manager runs the game itself (the menu's background copy does not).
        Add<GamePlayManager>().isGamePlayScene = true;
        Common();
        Add<GamePadManager>("Pad");
        new GameObject("CoinEffect_Parent");
        Add<MapData_Controller>().isGamePlayScene = true;
        Add<GamePlaySceneResources>();
        // The shaking camera is a Camera; the player icon is authored hidden until a player shows it.
        Add<CameraEffect_Controller>().gameObject.AddComponent<Camera>();
        Add<PlayerIcon_Controller>().gameObject.SetActive(false);
    }

    static void BuildHowToPlay()
    {
        // Three help pages the camera steps across; the two arrows are the pad's left and right.
        var help = Add<HowToPlayManager>();
        Common();
        help._transformCamera = Add<Camera>("Main Camera").transform;
        help.objects_Page = new[] { new GameObject("Page1"), new GameObject("Page2"), new GameObject("Page3") };
        var pad = help.padScrollManager = Add<GamePadScrollManager>();
        pad.objectLeft = (help.arrow_Left = Pressable("Arrow_Left").AddComponent<ButtonEffect>()).gameObject;
        pad.objectRight = (help.arrow_Right = Pressable("Arrow_Right").AddComponent<ButtonEffect>()).gameObject;
    }

    static void BuildCharacterSelect()
    {
        // The strip of seven character slots, 400 apart around the centre; each slot moves by its own RectTransform.
        var select = Add<CharacterSelectSceneManager>();
        Common();
        select.buttons_List = new CharacterListButton[7];
        for (int i = 0; i < 7; i++)
        {
            var go = new GameObject("CharacterListButton" + i);
            go.AddComponent<RectTransform>().localPosition = new Vector3((i - 3) * 400, 0, 0);
            select.buttons_List[i] = go.AddComponent<CharacterListButton>();
        }
    }

    static void BuildOpenCharacterBox()
    {
        // Its three buttons: open a box, get ready for another, back.
        var box = Add<OpenCharacterBoxSceneManager>();
        Common();
        box.button_OpenBox = Button("Button_OpenBox", box.gameObject, nameof(OpenCharacterBoxSceneManager.OpenBox));
        box.button_NewBox = Button("Button_NewBox", box.gameObject, nameof(OpenCharacterBoxSceneManager.SettingNewBox));
        box.button_Back = Button("Button_Back", box.gameObject, nameof(OpenCharacterBoxSceneManager.GotoMainScene));
    }
}
