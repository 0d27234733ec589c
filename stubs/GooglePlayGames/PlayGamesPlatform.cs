// Stand-in for GooglePlayGames.PlayGamesPlatform (Google Play Games plugin): one local player, achievements, scores and saved games kept locally.
using System;
using System.Collections.Generic;
using System.Linq;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.SavedGame;
using GooglePlayGames.OurUtils;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
    public class PlayGamesPlatform : ISocialPlatform
    {
        public const string LocalPlayerId = "local_player";

        // Test-facing state and settings.
        public static bool StandInSignInFails = Environment.GetEnvironmentVariable("STANDIN_SIGNIN_FAIL") == "1";
        public static readonly Dictionary<string, double> ReportedAchievements = new Dictionary<string, double>();
        public static readonly Dictionary<string, int> ReportProgressCalls = new Dictionary<string, int>();
        public static readonly Dictionary<string, long> ReportedScores = new Dictionary<string, long>();
        // The achievements set up for the game on the service: LoadAchievements lists each of them, unlocked or not.
        public static readonly List<string> DefinedAchievements = new List<string>();

        public static bool DebugLogEnabled;

        static PlayGamesPlatform instance;
        PlayGamesClientConfiguration config;
        bool authenticated;
        SavedGameClient savedGames;

        PlayGamesPlatform(PlayGamesClientConfiguration config) { this.config = config; }

        public static PlayGamesPlatform Instance
        {
            get { return instance ?? (instance = new PlayGamesPlatform(new PlayGamesClientConfiguration())); }
        }

        public static void InitializeInstance(PlayGamesClientConfiguration configuration)
        {
            // A second call keeps the player signed in and takes the new configuration.
            if (instance == null) instance = new PlayGamesPlatform(configuration);
            else instance.config = configuration;
        }

        public static PlayGamesPlatform Activate()
        {
            Social.Active = Instance;
            PlayGamesLog.Write("activated as Social.Active");
            return Instance;
        }

        // Clears sign-in, the instance and everything reported (saved-game files stay on disk).
        public static void ResetStandIn()
        {
            instance = null;
            if (Social.Active is PlayGamesPlatform) Social.Active = null;
            ReportedAchievements.Clear();
            ReportProgressCalls.Clear();
            ReportedScores.Clear();
            DefinedAchievements.Clear();
        }

        // The answer comes on a later frame, as the plugin's does.
        public void Authenticate(Action<bool> callback)
        {
            Later.Run(() =>
            {
                // No sign-in screen here: sign-in succeeds unless StandInSignInFails is set, where
                // the plugin signs in through Google Play services.
                authenticated = !StandInSignInFails;
                PlayGamesLog.Write(authenticated ? "signed in as " + LocalPlayerId : "sign-in failed");
                callback?.Invoke(authenticated);
            });
        }

        public bool IsAuthenticated() { return authenticated; }

        public string GetUserId() { return authenticated ? LocalPlayerId : "0"; }

        public void SignOut()
        {
            authenticated = false;
            PlayGamesLog.Write("signed out");
        }

        public ISavedGameClient SavedGame
        {
            get
            {
                if (!config.SavedGamesEnabled) return null;
                return savedGames ?? (savedGames = new SavedGameClient(this));
            }
        }

        public void ReportProgress(string id, double progress, Action<bool> callback)
        {
            ReportProgressCalls[id] = ReportProgressCalls.TryGetValue(id, out int n) ? n + 1 : 1;
            if (!authenticated)
            {
                callback?.Invoke(false);
                return;
            }
            double before;
            // Progress is only kept locally and never sent to Google Play Games; a lower report
            // leaves the higher kept value.
            if (!ReportedAchievements.TryGetValue(id, out before) || progress > before) ReportedAchievements[id] = progress;
            PlayGamesLog.Write("achievement " + id + " at " + progress);
            callback?.Invoke(true);
        }

        public void LoadAchievements(Action<IAchievement[]> callback)
        {
            // The list comes from DefinedAchievements and the kept reports instead of the service;
            // an achievement counts as completed only once 100 or more was reported.
            IAchievement[] list = authenticated
                ? DefinedAchievements.Union(ReportedAchievements.Keys)
                    .Select(id => (IAchievement)new Achievement(id, ReportedAchievements.TryGetValue(id, out double p) && p >= 100.0)).ToArray()
                : new IAchievement[0];
            callback?.Invoke(list);
        }

        public void ReportScore(long score, string board, Action<bool> callback)
        {
            if (!authenticated)
            {
                callback?.Invoke(false);
                return;
            }
            long best;
            // Kept locally only, not posted to the leaderboard service.
            if (!ReportedScores.TryGetValue(board, out best) || score > best) ReportedScores[board] = score;
            PlayGamesLog.Write("score " + score + " on " + board);
            callback?.Invoke(true);
        }

        /// <summary>
        /// Only logs here; the plugin opens the native achievements screen.
        /// </summary>
        public void ShowAchievementsUI() { Debug.Log("Play Games: achievements screen"); }

        public void ShowLeaderboardUI() { Debug.Log("Play Games: leaderboards screen"); }

        // The plugin's helper object: runs queued answers in its next Update.
        class Later : MonoBehaviour
        {
            static Later runner;
            readonly List<Action> queue = new List<Action>();

            internal static void Run(Action action)
            {
                if (runner == null)
                {
                    GameObject go = new GameObject("PlayGamesHelperObject");
                    DontDestroyOnLoad(go);
                    runner = go.AddComponent<Later>();
                }
                runner.queue.Add(action);
            }

            void Update()
            {
                Action[] now = queue.ToArray();
                queue.Clear();
                foreach (Action action in now) action();
            }
        }

        class Achievement : IAchievement
        {
            public Achievement(string id, bool completed) { this.id = id; this.completed = completed; }
            public string id { get; }
            public bool completed { get; }
        }
    }
}
