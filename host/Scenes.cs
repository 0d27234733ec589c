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
        StandIn.RegisterScene(nameof(SceneKind.Scene_03_StageSelect), BuildStageSelect);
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
        // The sound table lists a clip for every sound the code plays (blank art here).
        var sounds = Add<SoundManager_Resource>();
        sounds.listBGMEnum = new List<List_BGM>((List_BGM[])Enum.GetValues(typeof(List_BGM)));
        sounds.listBGMClip = sounds.listBGMEnum.ConvertAll(k => new AudioClip { name = k.ToString() });
        sounds.listEffectsEnum = new List<List_EffectSound>((List_EffectSound[])Enum.GetValues(typeof(List_EffectSound)));
        sounds.listEffectsClip = sounds.listEffectsEnum.ConvertAll(k => new AudioClip { name = k.ToString() });
        // The resource prefab listing what the stages pool (the host's content).
        Add<GameManager>().obj_ResourceManager = Content.ResourceManager();
    }

    static void BuildMain()
    {
        // The menu takes its background play (a GamePlayManager with its map) from the camera prefab it instantiates.
        var camera = StandIn.CreatePrefab("MobPlayCamera").AddComponent<MobPlayCameraManager>();
        var play = StandIn.CreatePrefab("GamePlayManager").AddComponent<GamePlayManager>();
        play.transform.SetParent(camera.transform);
        camera.object_gamePlayManager = play.gameObject;
        // Its map holds its own parents, effects and background as the prefab wires them (it spawns no player), and materials.
        var map = camera.mapDataController = play.mapData_Controller = play.gameObject.AddComponent<MapData_Controller>();
        Content.Wire(map);
        map.userCharacter = null;
        Materials(map);
        var main = Add<MainSceneManager>();
        main.prefab_mobPlayCamera = camera.gameObject;
        // Start points the menu at the live copy's map; until then it holds the prefab's (a blank one would be found as the map).
        main.mapdataController = map;
        Common();
        // The settings popup is authored hidden (the menu ignores Escape while it shows).
        (main.settingPopup = Add<Setting_Controller>()).gameObject.SetActive(false);
        // The watch-video button of the right-hand panel, with the two-digit hours, minutes and seconds of its cooldown.
        var right = main._rightButtonsManager = Add<MainRightButtonsManager>();
        right.button_WatchVideo = Button("Button_WatchVideo", main.gameObject, nameof(MainSceneManager.ShowRewardVideoPopup));
        right.image_CoolTime_Hour_WatchVideo = new[] { Add<Image>("Hour0"), Add<Image>("Hour1") };
        right.image_CoolTime_Min_WatchVideo = new[] { Add<Image>("Min0"), Add<Image>("Min1") };
        right.image_CoolTime_Sec_WatchVideo = new[] { Add<Image>("Sec0"), Add<Image>("Sec1") };
        // The background play's wipe between its maps, which it finds by name.
        Wipe();
        // The title balloons show one at a time, two at least (the last two only when signed in).
        var balloons = Add<MainTextBalloonManager>();
        balloons._balloons = new GameObject[4];
        balloons._anis = new Animator[4];
        for (int i = 0; i < 4; i++) balloons._anis[i] = (balloons._balloons[i] = new GameObject("Balloon" + i)).AddComponent<Animator>();
    }

    static void BuildGame()
    {
        // The play scene's manager runs the game itself (the menu's background copy does not).
        var game = Add<GamePlayManager>();
        game.isGamePlayScene = true;
        Common();
        // The on-screen pad (the player finds it by name). Its camera looks down from above, so the pad's centre (its
        // arrows, at the pad's origin) shows at screen x 280, in the left half; the pad raycasts a left-half touch for
        // the touch pad's collider and a right-half one for the push and skill buttons, each known by its name.
        var pad = Add<GamePadManager>("Pad");
        pad._camera = Part<Camera>(pad, "PadCamera");
        pad._camera.transform.localPosition = new Vector3(5f, 10f, 0f);
        pad._camera.transform.localRotation = Quaternion.Euler(90f, 0f, 0f);
        pad.padArrowTransform = Part<RectTransform>(pad, "PadArrows");
        foreach (var name in new[] { "PadTouchCollider", "Image_Push_Normal", "Image_Skill_Normal" }) Part<BoxCollider>(pad, name);
        // The skill countdown shows one of its seven digits (blank art) a second; its clip calls CountDown.
        pad._skillCount = Part<SkillCountsManager>(pad, "SkillCounts");
        pad._skillCount.sprites_Count = Array.ConvertAll(new int[7], i => new Sprite { name = "Count" + (i + 1) });
        new GameObject("CoinEffect_Parent");
        var map = Add<MapData_Controller>();
        map.isGamePlayScene = true;
        map.meshRender_background = Add<MeshRenderer>("Background");
        map.meshRender_background.sharedMaterial = new Material();
        Materials(map);
        // The letter balloons pick their sprite from the five letters.
        Add<GamePlaySceneResources>().textures_Extra = Array.ConvertAll(new int[5], i => new Sprite { name = "Extra" + i });
        // The shaking camera is a Camera; the player icon is authored hidden until a player shows it.
        Add<CameraEffect_Controller>().gameObject.AddComponent<Camera>();
        Add<PlayerIcon_Controller>().gameObject.SetActive(false);
        // The combo and hurry-up text plays on its own Animator.
        Add<UI_TextEffect_Controller>("TextEffect").gameObject.AddComponent<Animator>();
        // The score panel lights up the five letters, each an Image scaled by its RectTransform.
        Add<ScoreUIManager>("Score_1P").ui_sprites_Extra = Array.ConvertAll(new int[5], i =>
        {
            var letter = new GameObject("Extra" + i);
            letter.AddComponent<RectTransform>();
            return letter.AddComponent<Image>();
        });
        // The play UI has its own wipe (not the one the intro keeps), which shows one of its sprites.
        var ui = Add<PlaySceneUIManager>();
        ui.transition_GamePlayManager = Wipe();
        // The congratulations button after the last stage is authored hidden (the game shows it 5 s in) and tells the game it was pressed.
        ui.button_Congraturation = Button("Button_Congraturation", game.gameObject, nameof(GamePlayManager.PressCongraturationButton));
        ui.button_Congraturation.gameObject.SetActive(false);
        // The pause menu, the two continue offers (only classic's can save) and the review prompt are authored
        // hidden; each continue offer has its own buttons.
        game.object_Pause = Hidden<PauseUIManager>("Pause").gameObject;
        game._continueManager_Classic = Continue("Continue_Classic", true);
        game._continueManager_NotSave = Continue("Continue", false);
        game._reviewManager = Hidden<ReviewUIManager>("Review");
        // The balloons come from three spawners of their own: letters, water or mud, coins.
        game.extraSpawn_controller = Add<Spawn_Controller>("ExtraSpawn");
        (game.itemSpawn_controller = Add<Spawn_Controller>("ItemSpawn")).spawnType = SpawnItemType.SpawnItemBalloon;
        (game.coinSpawn_controller = Add<Spawn_Controller>("CoinSpawn")).spawnType = SpawnItemType.SpawnCoinBalloon;
    }

    // The map tints its background and swaps the textures of the box and ground materials it holds.
    static void Materials(MapData_Controller map)
    {
        map.material_Box = new Material();
        map.material_GroundSkill = new Material();
        map.material_GroundInside = new Material();
        map.material_GroundInside_2 = new Material();
        map.material_GroundOutside = new Material();
    }

    // The wipe a play's manager finds by name, which shows one of its sprites.
    static Transition_Controller Wipe()
    {
        var wipe = Add<Transition_Controller>("TransitionImage_GamePlayManager");
        wipe.ui_TransitionImage = wipe.gameObject.AddComponent<Image>();
        wipe.sprites_Transition = new[] { new Sprite { name = "Transition" } };
        return wipe;
    }

    static T Hidden<T>(string name) where T : Component
    {
        var c = Add<T>(name);
        c.gameObject.SetActive(false);
        return c;
    }

    static ContinueUIManager Continue(string name, bool save)
    {
        var panel = Hidden<ContinueUIManager>(name);
        panel.btn_Video = Button(name + "_Video", panel.gameObject, nameof(ContinueUIManager.Button_Video));
        panel.btn_Coin = Button(name + "_Coin", panel.gameObject, nameof(ContinueUIManager.Button_Coin));
        panel.btn_Save = Button(name + "_Save", panel.gameObject, nameof(ContinueUIManager.Button_Save));
        // Without a save button the field reads as missing: a destroyed one, as a left-empty field would get the scene's blank button.
        if (!save) UnityEngine.Object.DestroyImmediate(panel.btn_Save.gameObject);
        return panel;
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

    static void BuildStageSelect()
    {
        var select = Add<StageSelectSceneManager>();
        Common();
        // The row of five stage buttons that the scroll manager takes from its children; each shows its stage with
        // its own number digits, box effect and bobbing box (a child it looks up), which the stand-in would share.
        var row = select.scrollManager = Add<StageSelectSceneScrollManager>();
        for (int i = 0; i < 5; i++)
        {
            var button = new GameObject("StageButton" + i).AddComponent<StageButton>();
            button.transform.SetParent(row.transform, false);
            button.boxEffect = Part<EffectOnBoxImage>(button, "BoxEffect");
            Part<UIBoxFlyEffect>(button, "BoxFly");
            var number = button.stageNumberMgr = Part<ScorePointUIManager>(button, "Number");
            number.font = FontKind.White_120px;
            number.ui_sprites = new[] { Add<Image>("Digit0"), Add<Image>("Digit1"), Add<Image>("Digit2") };
        }
        // The pad's two arrows scroll the row.
        var pad = row.padScrollManager = Add<GamePadScrollManager>();
        pad.objectLeft = Pressable("Arrow_Left");
        pad.objectRight = Pressable("Arrow_Right");
        // The box picture of each map kind (blank art).
        var boxes = Add<StageSelectSceneResourceLoader>().map_Box = new SpriteResourceInfo[(int)MapKind.Lengh];
        for (int i = 0; i < boxes.Length; i++) boxes[i] = new SpriteResourceInfo { mapkind = (MapKind)i, sprite = new Sprite { name = "MapBox" + i } };
        // Its start and back buttons.
        select.stageSelectButton = Button("Button_Start", select.gameObject, nameof(StageSelectSceneManager.GameStart));
        Button("Button_Back", select.gameObject, nameof(StageSelectSceneManager.DoBackButton));
    }

    static T Part<T>(Component owner, string name) where T : Component
    {
        var c = Add<T>(name);
        c.transform.SetParent(owner.transform, false);
        return c;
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
