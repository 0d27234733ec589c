/*
 * Starts the program from its intro scene and checks what it reads back on the next start: the
 * music, sound and vibration settings stored under StringKeys, the font and texture folder chosen
 * by device language, and a BGM that plays on after a pause. StartUp waits until the intro's own
 * SoundManager is the shared instance. OpenSettings then loads the main scene and opens the
 * settings popup from its menu. PlayerPrefs survive StandIn.Reset, which is what makes the second
 * start meaningful.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class SettingsAndLanguageTests : StandInFixture
{
    // The intro up to the point where it hands the stored volumes to SoundManager.Init.
    static IntroSceneManager StartUp()
    {
        Scenes.RegisterAll();
        SceneManager.LoadScene(Scenes.Intro);
        StandIn.Step();
        var intro = Object.FindObjectOfType<IntroSceneManager>();
        // It waits up to 600 frames; if start-up never hands over its SoundManager, the
        // Assert.Same below reports it.
        for (int i = 0; i < 600 && SoundManager.Instance != intro._soundManager; i++) StandIn.Step();
        Assert.Same(intro._soundManager, SoundManager.Instance);
        return intro;
    }

    static Setting_Controller OpenSettings()
    {
        SceneManager.LoadScene("Scene_01_Main");
        StandIn.Step();
        var main = Object.FindObjectOfType<MainSceneManager>();
        main.PressSettings();
        return main.settingPopup;
    }

    [Fact]
    public void SettingsTurnedOffStayOffAtTheNextStartUp()
    {
        StartUp();
        var settings = OpenSettings();
        // Each press turns its setting off from its default and stores 0; the privacy button only
        // opens the policy link.
        settings.PressMusicButton();
        settings.PressSoundsButton();
        settings.PressVibrateButton();
        settings.PressPrivacyButton();
        Assert.Equal(0f, PlayerPrefs.GetFloat(StringKeys.MusicVolumeKey, 1f));
        Assert.Equal(0f, PlayerPrefs.GetFloat(StringKeys.SoundsVolumeKey, 1f));
        Assert.Equal(0f, PlayerPrefs.GetFloat(StringKeys.VibrateVolumeKey, 1f));
        Assert.Equal(new[] { GameConfig.PrivacyPolicyUrl }, StandIn.OpenedUrls);

        StandIn.Reset(); // the game is closed; PlayerPrefs are read back from the file
        var intro = StartUp();
        SoundManager sound = SoundManager.Instance;
        // At the next start the stored 0 reaches the logo's audio source, the BGM source, and the
        // effect and vibration volumes.
        Assert.Equal(0f, intro._audioLogo.volume);
        Assert.Equal(0f, sound.audioSource_BGM.volume);
        Assert.Equal(0f, sound.EffectVolume);
        Assert.Equal(0f, sound.VibrationVolume);

        settings = OpenSettings();
        Assert.True(settings.checking_Music_Off.activeSelf);
        // Turning vibration back on vibrates once and stores 1.
        int vibrations = Handheld.VibrateCount;
        settings.PressVibrateButton();
        Assert.Equal(vibrations + 1, Handheld.VibrateCount);
        Assert.Equal(1f, PlayerPrefs.GetFloat(StringKeys.VibrateVolumeKey, 0f));
    }

    [Theory]
    [InlineData(SystemLanguage.Japanese, "NANUMGOTHICBOLD", "japanese")]
    [InlineData(SystemLanguage.Unknown, "BMJUA_ttf", "english")]
    public void DeviceLanguagePicksTheFontAndTheTextureFolder(SystemLanguage language, string font, string folder)
    {
        // The language is set before the intro runs the two frames in which the font and the
        // texture request are checked.
        StandIn.Language = language;
        try
        {
            Scenes.RegisterAll();
            SceneManager.LoadScene(Scenes.Intro);
            StandIn.Step(2);
            Assert.Equal(font, LanguageManager.GetFont().name);
            // The log line shows which folder under StreamingAssets the textures were requested
            // from; an unknown language falls back to english and BMJUA_ttf.
            Assert.Contains("WWW: " + Application.streamingAssetsPath + "/gamelanguagetextures/" + folder, StandIn.Logs);
        }
        finally
        {
            // Both the device language and the unlock rules' default go back to English even when
            // an assertion fails, so later tests start alike.
            StandIn.Language = CharacterUnlockRules.defaultLanguage = SystemLanguage.English;
        }
    }

    // The clear music's loop waits for its intro to end; a BGM started from a time (the party's or the bonus's) ends
    // that wait, so it plays on through a pause.
    [Fact]
    public void BgmStartedFromATimeAfterTheClearMusicOutlastsAPause()
    {
        StartUp();
        SoundManager sound = SoundManager.Instance;
        // It waits up to 600 frames for the sound manager to finish initialising before any music
        // is played.
        for (int i = 0; i < 600 && !sound.isInit; i++) StandIn.Step();
        sound.PlayCongratulationBGM();
        // The party BGM starts 5 seconds in, right after the clear music.
        sound.PlayBGM(List_BGM.BGM_PartyTime, 5f);
        sound.PauseAll();
        StandIn.Step();
        sound.ResumeAll();

        // After resuming, the party clip, not the clear music's loop, is on the BGM source and
        // playing.
        Assert.Equal(sound.list_BGM[List_BGM.BGM_PartyTime], sound.audioSource_BGM.clip);
        Assert.True(sound.audioSource_BGM.isPlaying);
    }
}
