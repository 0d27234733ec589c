using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts on a fresh engine stand-in whose PlayerPrefs and saved games live in a folder of its own.
/// </summary>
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
        com.adjust.sdk.Adjust.TrackedEvents.Clear();
    }

    public void Dispose()
    {
        StandIn.Reset();
        Directory.Delete(folder, true);
    }
}
