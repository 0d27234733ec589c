/*
 * Saves, loads and checks a single Google Play Games saved-game snapshot, and reports load and
 * check outcomes by setting State_Progress fields on PlatformManager rather than by returning
 * values. Each public entry point first requires a signed-in player, then opens the snapshot with
 * automatic conflict resolution, and continues in a callback chain: save commits fresh bytes, load
 * reads bytes and applies them, check reads bytes only to test that they are non-empty. The only
 * state carried between calls is playtimeSavedAt, which lets each save add this run's unsaved play
 * to the snapshot's stored total.
 */
using UnityEngine;
using System;

using GooglePlayGames;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.SavedGame;
using GooglePlayGames.OurUtils;

public class GoogleCloudManager : MonoBehaviour {
    #region 변수, 프로퍼티 선언
    /// <summary>
    /// The one snapshot name used by save, load and check, so all three act on the same cloud file.
    /// </summary>
    private const string SaveFileName = "BugsBoxM_PlayerData";
    // Time.time at this run's last save: the play since then is added to the saved total.
    private float playtimeSavedAt = 0f;
    static GoogleCloudManager _instance = null;
    /// <summary>
    /// Uses an existing component found in the scene if there is one; otherwise it creates a new
    /// GameObject that survives scene loads and adds this component to it.
    /// </summary>
    public static GoogleCloudManager Instance {
        get {
            if (_instance == null) {
                _instance = (GoogleCloudManager)FindObjectOfType(typeof(GoogleCloudManager));
            }
            if (_instance == null) {
                GameObject container = new GameObject();
                container.name = "GoogleCloudManager";
                DontDestroyOnLoad(container);
                _instance = container.AddComponent<GoogleCloudManager>();
            }
            return _instance;
        }
    }
    #endregion
    #region 저장

    public void SaveGame() {
        // When the player is not signed in, the save is skipped without a popup and without
        // setting any state.
        if (!GpgsManager.Inst.IsSignedIn) {
            return;
        }

        // Save
        OpenSavedGame(SaveFileName, true);
    }

    /// <summary>
    /// isSave only chooses which callback receives the opened snapshot. With no client, a load
    /// reports None (the same value as an empty save), and a save does nothing.
    /// </summary>
    private void OpenSavedGame(string filename, bool isSave) {
        ISavedGameClient savedGameClient = PlayGamesPlatform.Instance.SavedGame;

        if (savedGameClient == null) {
            if (!isSave) {
                PlatformManager.Instance.isDoneLoadData = State_Progress.None;
            }
            else {
                //마켓이 연결되지 않았음
            }
        }
        else {
            if (isSave) {
                // UseLongestPlaytime keeps the conflicting version with the larger
                // TotalTimePlayed. This is why SaveCallback keeps adding to the stored playtime
                // instead of writing only this run's time.
                savedGameClient.OpenWithAutomaticConflictResolution(filename, DataSource.ReadCacheOrNetwork, ConflictResolutionStrategy.UseLongestPlaytime, SaveCallback);
            }
            else {
                savedGameClient.OpenWithAutomaticConflictResolution(filename, DataSource.ReadCacheOrNetwork, ConflictResolutionStrategy.UseLongestPlaytime, LoadCallback);
            }
        }
    }

    /// <summary>
    /// Example: the stored total is 3600 s, Time.time is 500 and playtimeSavedAt is 200, so 3900 s
    /// is committed and playtimeSavedAt becomes 500. On a failed open nothing changes, and the 300
    /// s carries over to the next save.
    /// </summary>
    private void SaveCallback(SavedGameRequestStatus status, ISavedGameMetadata game) {
        if (status == SavedGameRequestStatus.Success) {

            // handle reading or writing of saved game.
            byte[] data = SaveData.SaveToBytes();
            // Save을 불러와 데이터를 할당하고 Save한다.
            SaveSuccess(game, data, game.TotalTimePlayed + TimeSpan.FromSeconds(Time.time - playtimeSavedAt));
            playtimeSavedAt = Time.time;
        }
    }

    private void SaveSuccess(ISavedGameMetadata game, byte[] savedData, System.TimeSpan totalPlaytime) {
        ISavedGameClient savedGameClient = PlayGamesPlatform.Instance.SavedGame;

        // The description is stamped with the device's local time. The played time is the
        // accumulated total passed in by SaveCallback.
        SavedGameMetadataUpdate updatedMetadata = new SavedGameMetadataUpdate.Builder()
            .WithUpdatedPlayedTime(totalPlaytime)
            .WithUpdatedDescription("Saved game at " + DateTime.Now)
            .Build();

        savedGameClient.CommitUpdate(game, updatedMetadata, savedData, saveGameDataCallback);
    }

    /// <summary>
    /// The commit result is not inspected, so a failed commit is not reported anywhere.
    /// </summary>
    private void saveGameDataCallback(SavedGameRequestStatus status, ISavedGameMetadata game) {
    }
    #endregion
    #region 로드

    public void LoadGame() {
        // Load
        if (!GpgsManager.Inst.IsSignedIn) {
            // Without a sign-in the load cannot go ahead: confirming the login popup quits the
            // application.
            PopUpManager.Instance.ShowPopup(PopupKind.NeedGoogleLogin, false, (() => {
                Application.Quit();
            }));
        }
        else {
            OpenSavedGame(SaveFileName, false);
        }
    }

    /// <summary>
    /// A failed open is reported as Fail. A successful one goes on to read the snapshot's bytes.
    /// </summary>
    private void LoadCallback(SavedGameRequestStatus status, ISavedGameMetadata game) {
        if (status == SavedGameRequestStatus.Success) {
            // handle reading or writing of saved game.
            LoadSuccess(game);
        }
        else {
            // handle error
            PlatformManager.Instance.isDoneLoadData = State_Progress.Fail;
        }
    }

    private void LoadSuccess(ISavedGameMetadata game) {
        ISavedGameClient savedGameClient = PlayGamesPlatform.Instance.SavedGame;
        savedGameClient.ReadBinaryData(game, loadGameDataCallback);
    }

    void loadGameDataCallback(SavedGameRequestStatus status, byte[] data) {
        if (status == SavedGameRequestStatus.Success) {
            // A null or empty payload is reported as None, not Fail, so a player with no save yet
            // can be told apart from a read error.
            if (data == null || (data.Length == 0) || (data.LongLength == 0L)) // data가 0일때 처리를 해줘야 합니다.
            {
                PlatformManager.Instance.isDoneLoadData = State_Progress.None;
                return;
            }
            // The bytes are applied before the flag becomes Success, so anything waiting on
            // Success sees the loaded data.
            SaveData.LoadFromBytes(data);
            PlatformManager.Instance.isDoneLoadData = State_Progress.Success;
        }
        else {
            // handle error
            PlatformManager.Instance.isDoneLoadData = State_Progress.Fail;
        }
    }
    #endregion
    #region 데이터 체크

    public void HasSavedData() {
        // Load
        if (!GpgsManager.Inst.IsSignedIn) {
            // The popup callback starts a sign-in with no callbacks and then calls this method
            // again at once. If the player is still not signed in at that point, the popup is
            // shown again.
            PopUpManager.Instance.ShowPopup(PopupKind.NeedGoogleLogin, false, (() => {
                GpgsManager.Inst.SignIn(null, null);
                HasSavedData();
            }));
        }
        else {
            DoCheck(SaveFileName);
        }
    }

    private void DoCheck(string filename) {
        ISavedGameClient savedGameClient = PlayGamesPlatform.Instance.SavedGame;

        // Unlike a load, a missing client is reported as Fail.
        if (savedGameClient == null) {
            // error handling.
            PlatformManager.Instance.isHaveData = State_Progress.Fail;
        }
        else {
            savedGameClient.OpenWithAutomaticConflictResolution(filename, DataSource.ReadCacheOrNetwork, ConflictResolutionStrategy.UseLongestPlaytime, CheckCallback);
        }
    }

    private void CheckCallback(SavedGameRequestStatus status, ISavedGameMetadata game) {
        if (status == SavedGameRequestStatus.Success) {
            ISavedGameClient savedGameClient = PlayGamesPlatform.Instance.SavedGame;
            // The whole snapshot is read only to learn whether it holds any bytes. Its contents
            // are never applied.
            savedGameClient.ReadBinaryData(game, loadCheckDataCallback);
        }
        else {
            // handle error
            PlatformManager.Instance.isHaveData = State_Progress.Fail;
        }
    }

    void loadCheckDataCallback(SavedGameRequestStatus status, byte[] data) {
        if (status == SavedGameRequestStatus.Success) {
            // Null and empty payloads both count as Fail here, so isHaveData has no separate "no
            // data" value, unlike isDoneLoadData.
            if (data == null) {
                PlatformManager.Instance.isHaveData = State_Progress.Fail;
                return;
            }
            if ((data.Length == 0) || (data.LongLength == 0L)) // data가 0일때 처리를 해줘야 합니다.
            {
                PlatformManager.Instance.isHaveData = State_Progress.Fail;
                return;
            }
            PlatformManager.Instance.isHaveData = State_Progress.Success;
        }
        else {
            // handle error
            PlatformManager.Instance.isHaveData = State_Progress.Fail;
        }
    }
    #endregion
}
