using System;
using System.Collections.Generic;
using UnityEngine;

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
        StandIn.RegisterScene(nameof(SceneKind.Scene_04_HowToPlay), () => { Add<HowToPlayManager>(); Common(); });
        StandIn.RegisterScene(nameof(SceneKind.Scene_05_CharacterSelect), () => { Add<CharacterSelectSceneManager>(); Common(); });
        StandIn.RegisterScene(nameof(SceneKind.Scene_06_OpenCharacterBox), () => { Add<OpenCharacterBoxSceneManager>(); Common(); });
    }

    static T Add<T>(string name = null) where T : Component => new GameObject(name ?? typeof(T).Name).AddComponent<T>();

    // Every scene holds its own popup panel and platform manager: the code finds them by scene search only.
    static void Common()
    {
        // The privacy popup is authored hidden; it shows when the code opens it.
        var privacy = Add<Popup_PrivacyPolicy>();
        privacy.gameObject.SetActive(false);
        Add<PopUpManager>().popup_PrivacyPolicy = privacy;
        Add<PlatformManager>();
        // The raycast buttons play their press animation on an Animator of their own object.
        Add<ButtonController>().gameObject.AddComponent<Animator>();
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
        Add<MainSceneManager>().prefab_mobPlayCamera = camera.gameObject;
        Common();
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
}
