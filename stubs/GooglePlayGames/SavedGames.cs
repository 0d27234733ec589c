// Stand-in for GooglePlayGames.BasicApi.SavedGame (Google Play Games plugin): saved games kept as files in StandIn.DataFolder/SavedGames/<name>.bin, their played time in <name>.bin.played.
using System;
using System.IO;

namespace GooglePlayGames.BasicApi.SavedGame
{
    public enum SavedGameRequestStatus { Success = 1, AuthenticationError = -3, BadInputError = -4 }

    public enum ConflictResolutionStrategy { UseLongestPlaytime }

    public interface ISavedGameMetadata
    {
        TimeSpan TotalTimePlayed { get; }
    }

    public interface ISavedGameClient
    {
        void OpenWithAutomaticConflictResolution(string filename, DataSource source, ConflictResolutionStrategy resolutionStrategy,
            Action<SavedGameRequestStatus, ISavedGameMetadata> callback);
        void ReadBinaryData(ISavedGameMetadata metadata, Action<SavedGameRequestStatus, byte[]> completedCallback);
        void CommitUpdate(ISavedGameMetadata metadata, SavedGameMetadataUpdate updateForMetadata, byte[] updatedBinaryData,
            Action<SavedGameRequestStatus, ISavedGameMetadata> callback);
    }

    // The bytes and the played time of a saved game are kept; the description has no reader.
    public struct SavedGameMetadataUpdate
    {
        internal TimeSpan? PlayedTime;

        public class Builder
        {
            TimeSpan? playedTime;

            /// <summary>
            /// The description is dropped in this stub; the plugin stores it with the saved game.
            /// </summary>
            public Builder WithUpdatedDescription(string description) { return this; }

            public Builder WithUpdatedPlayedTime(TimeSpan playedTime) { this.playedTime = playedTime; return this; }

            public SavedGameMetadataUpdate Build() { return new SavedGameMetadataUpdate { PlayedTime = playedTime }; }
        }
    }

    internal class SavedGameMetadata : ISavedGameMetadata
    {
        internal string Filename;
        public TimeSpan TotalTimePlayed { get; internal set; }
    }

    internal class SavedGameClient : ISavedGameClient
    {
        readonly PlayGamesPlatform platform;

        internal SavedGameClient(PlayGamesPlatform platform) { this.platform = platform; }

        // Read on every call, so a test can move the data folder.
        static string PathOf(string name)
        {
            return Path.Combine(UnityEngine.StandIn.DataFolder ?? "", "SavedGames", name + ".bin");
        }

        SavedGameRequestStatus Check(ISavedGameMetadata metadata)
        {
            if (!platform.IsAuthenticated()) return SavedGameRequestStatus.AuthenticationError;
            return metadata is SavedGameMetadata ? SavedGameRequestStatus.Success : SavedGameRequestStatus.BadInputError;
        }

        public void OpenWithAutomaticConflictResolution(string filename, DataSource source, ConflictResolutionStrategy resolutionStrategy,
            Action<SavedGameRequestStatus, ISavedGameMetadata> callback)
        {
            // The data source and conflict strategy are ignored and the answer comes at once; the
            // plugin opens the game through Google Play services.
            if (!platform.IsAuthenticated()) callback(SavedGameRequestStatus.AuthenticationError, null);
            else if (string.IsNullOrEmpty(filename)) callback(SavedGameRequestStatus.BadInputError, null);
            else
            {
                string played = PathOf(filename) + ".played";
                callback(SavedGameRequestStatus.Success, new SavedGameMetadata { Filename = filename,
                    TotalTimePlayed = File.Exists(played) ? TimeSpan.FromTicks(long.Parse(File.ReadAllText(played))) : TimeSpan.Zero });
            }
        }

        public void ReadBinaryData(ISavedGameMetadata metadata, Action<SavedGameRequestStatus, byte[]> completedCallback)
        {
            SavedGameRequestStatus status = Check(metadata);
            if (status != SavedGameRequestStatus.Success)
            {
                completedCallback(status, null);
                return;
            }
            string path = PathOf(((SavedGameMetadata)metadata).Filename);
            completedCallback(status, File.Exists(path) ? File.ReadAllBytes(path) : new byte[0]);
        }

        public void CommitUpdate(ISavedGameMetadata metadata, SavedGameMetadataUpdate updateForMetadata, byte[] updatedBinaryData,
            Action<SavedGameRequestStatus, ISavedGameMetadata> callback)
        {
            SavedGameRequestStatus status = Check(metadata);
            if (status != SavedGameRequestStatus.Success || updatedBinaryData == null)
            {
                callback?.Invoke(status == SavedGameRequestStatus.Success ? SavedGameRequestStatus.BadInputError : status, null);
                return;
            }
            SavedGameMetadata game = (SavedGameMetadata)metadata;
            string path = PathOf(game.Filename);
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path)));
            // The bytes go to a local file rather than to Google's cloud storage.
            File.WriteAllBytes(path, updatedBinaryData);
            if (updateForMetadata.PlayedTime.HasValue)
            {
                game.TotalTimePlayed = updateForMetadata.PlayedTime.Value;
                File.WriteAllText(path + ".played", game.TotalTimePlayed.Ticks.ToString());
            }
            callback?.Invoke(SavedGameRequestStatus.Success, game);
        }
    }
}
