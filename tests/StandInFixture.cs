using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts on a fresh engine stand-in whose PlayerPrefs and saved games live in a folder of its own.
public abstract class StandInFixture : IDisposable
{
    protected readonly string folder = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));

    protected StandInFixture()
    {
        Directory.CreateDirectory(folder);
        StandIn.PrefsPath = Path.Combine(folder, "PlayerPrefs.json");
        StandIn.Reset();
        // The SDK stand-ins keep what the game reported; each test starts with none of it.
        GooglePlayGames.PlayGamesPlatform.ResetStandIn();
        Facebook.Unity.FB.ResetStandIn();
        AdColony.Ads.ResetStandIn();
        UnityEngine.Advertisements.Advertisement.ResetStandIn();
        UnityEngine.Purchasing.UnityPurchasing.StandInApprovesPurchases = false;
        UnityEngine.Purchasing.UnityPurchasing.StandInPrices.Clear();
        com.adjust.sdk.Adjust.TrackedEvents.Clear();
        // As in a new process, the pools hold nothing of an earlier test's (destroyed) objects.
        GameResources.PooledObjects.Clear();
        GameResources.ResourceInfos.Clear();
    }

    protected static string Active => SceneManager.GetActiveScene().name;

    // The program's own start with the tutorial played: the intro (consent ticked when asked) up to the open menu.
    protected static void StartToMenu()
    {
        PlayerPrefs.SetInt("PLAYEDTUTORIAL", 1);
        Content.Register(new[] { 0 });
        Scenes.RegisterAll();
        SceneManager.LoadScene(Scenes.Intro);
        for (int i = 0; i < 3000 && Active != nameof(SceneKind.Scene_01_Main); i++)
        {
            StandIn.Step();
            var policy = PopUpManager.Instance?.popup_PrivacyPolicy;
            if (policy != null && policy.IsVisible() && !policy.AreAllAgreed()) { policy.CheckBox_Terms(); policy.CheckBox_PrivacyPolicy(); }
        }
        StandIn.Step(90);
    }

    // The daily reward or the ad prompt the menu may open with, closed.
    protected static void CloseLaunchPopup()
    {
        if (PopUpManager.Instance.isPopup) PopUpManager.Instance.ButtonCancel();
        StandIn.Step();
    }

    // Steps until the active scene changes (at most 300 frames) and returns the new one.
    protected static string Leave()
    {
        var from = Active;
        for (int i = 0; i < 300 && Active == from; i++) StandIn.Step();
        return Active;
    }

    public void Dispose()
    {
        StandIn.Reset();
        Directory.Delete(folder, true);
    }
}
