/*
 * Holds the player's saved progress in static fields and moves it between memory, a binary blob
 * and PlayerPrefs. SaveToBytes and LoadFromBytes write and read the same fields in one fixed
 * order, so the two must change together, and a failed read falls back to Reset. LoadFromPrefs
 * fills the same fields from separate PlayerPrefs keys, while SavePrefs writes only the tutorial
 * flag and then calls GoogleCloudManager to save. The trophy methods add to counters on TrophyData
 * and send the running totals to GpgsManager, and most of them skip practice mode. Cleared stages
 * live in a private list that is stored as underscore-joined ids.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public static class SaveData
{
    /// <summary>
    /// Kept apart from TrophyData.bestStage. Both load paths set GameManager.Instance.selectStage
    /// to this plus one.
    /// </summary>
    public static int bestStage = 0;
    public static int BestScoreClassic = 0;
    public static int ClearStageClassic = 0;
    public static int BestScoreInfinity = 0;
    public static int BestWaveInfinity = 0;
    /// <summary>
    /// Every save, load and reset path calls into this object, and the trophy methods below write
    /// its counters directly.
    /// </summary>
    public static TrophyPlayData TrophyData;
    public static int ReviewPopupCountClassic = 0;
    /// <summary>
    /// Returns 0 while the list is still null, before any load or Reset. The other list methods
    /// read it without that check.
    /// </summary>
    public static int GetClearedStageCount()
    {
        if (clearedStages == null)
            return 0;
        return clearedStages.Count;
    }
    /// <summary>
    /// Stays null until ParseClearedStages or Reset runs. Both leave at least one entry in it.
    /// </summary>
    private static List<int> clearedStages = null;
    public static void MarkDailyRewardTaken()
    {
        // Stored as local time and written as text by SaveToBytes.
        DailyRewardTime = DateTime.Now;
    }
    public static void StartVideoCooldown()
    {
        // Holds the time the cooldown ends, not the time the video was watched. A call at time T
        // stores T plus GameConfig.VideoCooldownMinutes.
        VideoWatchTime = DateTime.Now.AddMinutes(GameConfig.VideoCooldownMinutes);
    }
    public static int coin = 0;
    public static void AddCoin(int amount)
    {
        // No bounds check, so a negative amount subtracts coins.
        coin += amount;
    }
    public static int SelectedCharacter = 0;
    public static DateTime VideoWatchTime;
    public static DateTime DailyRewardTime;
    public static bool PrivacyPolicyAgreed;
    public static bool ReviewGameDone;
    public static int ReviewPopupCountInfinite;
    public static int SavedStage;
    /// <summary>
    /// The only key that SavePrefs writes itself.
    /// </summary>
    private static readonly string KeyPlayedTutorial = "PLAYEDTUTORIAL";

    /// <summary>
    /// Joins the ids with "_", so [0, 3, 7] gives "0_3_7" and an empty list gives an empty string.
    /// Throws if the list is still null.
    /// </summary>
    public static string SerializeClearedStages()
    {
        string infos = string.Empty;
        for (int i = 0; i < clearedStages.Count; i++)
        {
            if (i != 0)
                infos += "_";

            infos += string.Format("{0}", clearedStages[i]);
        }
        return infos;
    }
    public static void ParseClearedStages(string text)
    {
        // Pieces that fail int.TryParse are dropped, so "0_x_5" gives [0, 5]. Duplicate ids are
        // kept as they are.
        string[] strs = text.Split('_');
        clearedStages = new List<int>();
        for (int i = 0; i < strs.Length; i++)
        {
            int getId = 0;
            if (int.TryParse(strs[i], out getId))
                clearedStages.Add(getId);
        }

        // An empty or fully unreadable string seeds the list with 0 and sets SelectedCharacter
        // back to 0. Both load paths read SelectedCharacter before this call, so this reset wins.
        if (clearedStages.Count == 0)
        {
            clearedStages.Add(0);
            SelectedCharacter = 0;
        }
    }

    public static bool HasClearedStage(int stage)
    {
        // Throws if called before any load or Reset has built the list.
        return clearedStages.Contains(stage);
    }
    public static void AddClearedStage(int stage)
    {
        // The Contains check keeps this path from adding duplicates. It is a linear scan over the
        // list.
        if (!clearedStages.Contains(stage))
            clearedStages.Add(stage);
    }


    /// <summary>
    /// LoadFromPrefs reads these keys. Renaming one hides any stored value, and the default of 0
    /// comes back.
    /// </summary>
    private static readonly string KeyBestStage = "bestStage";
    private static readonly string KeyBestScoreClassic = "BestScore_ClassicMode";
    private static readonly string KeyClearStageClassic = "ClearStage_ClassicMode";
    private static readonly string KeyBestScoreInfinity = "BestScore_InfinityMode";
    private static readonly string KeyBestWaveInfinity = "BestWave_InfinityMode";
    /// <summary>
    /// The write order below is the whole format. LoadFromBytes reads the same types in the same
    /// order, and BinaryWriter stores each string with a length prefix.
    /// </summary>
    public static byte[] SaveToBytes()
    {
        MemoryStream ms = new MemoryStream();
        BinaryWriter bw = new BinaryWriter(ms);

        bw.Write(bestStage);
        bw.Write(BestScoreClassic);
        bw.Write(ClearStageClassic);
        bw.Write(BestScoreInfinity);
        bw.Write(BestWaveInfinity);
        bw.Write(TrophyData.SaveDatasToString());
        bw.Write(coin);
        bw.Write(SelectedCharacter);
        bw.Write(SerializeClearedStages());

        // Times are stored as text in the default ToString format and read back with
        // DateTime.TryParse by the two parse helpers.
        bw.Write(VideoWatchTime.ToString());
        bw.Write(DailyRewardTime.ToString());

        bw.Write(PrivacyPolicyAgreed);
        bw.Write(ReviewGameDone);
        bw.Write(ReviewPopupCountClassic);
        bw.Write(ReviewPopupCountInfinite);
        bw.Write(SavedStage);


        bw.Close();
        // GetBuffer returns the stream's whole internal buffer, which may be longer than what was
        // written. LoadFromBytes reads by position and never reaches the trailing bytes.
        return ms.GetBuffer();
    }

    /// <summary>
    /// Data that is short or in the wrong layout makes a read throw inside the try. Fields already
    /// assigned are then overwritten by Reset.
    /// </summary>
    public static void LoadFromBytes(byte[] data)
    {
        MemoryStream ms = new MemoryStream(data);
        BinaryReader br = new BinaryReader(ms);
        try
        {
            bestStage = br.ReadInt32();
            BestScoreClassic = br.ReadInt32();
            ClearStageClassic = br.ReadInt32();
            BestScoreInfinity = br.ReadInt32();
            BestWaveInfinity = br.ReadInt32();
            TrophyData.LoadDatas(br.ReadString());
            coin = br.ReadInt32();
            SelectedCharacter = br.ReadInt32();
            ParseClearedStages(br.ReadString());

            ParseVideoWatchTime(br.ReadString());
            ReadDailyRewardTime(br.ReadString());

            PrivacyPolicyAgreed = br.ReadBoolean();
            ReviewGameDone = br.ReadBoolean();
            ReviewPopupCountClassic = br.ReadInt32();
            ReviewPopupCountInfinite = br.ReadInt32();
            SavedStage = br.ReadInt32();

            // Runs only after every field has been read. For example, bestStage 12 selects stage
            // 13.
            GameManager.Instance.selectStage = bestStage + 1;
        }
        catch (Exception ex)
        {
            // The exception text is shown for one second before the defaults are restored.
            PopUpManager.Instance.ShowTimedMessage("ReadFromBuffer ex = " + ex.Message, 1f);
            Reset();
        }
        // Runs after both the success path and the catch path.
        br.Close();
    }

    public static void ReadDailyRewardTime(string text)
    {
        // TryParse writes straight into the field. On failure, or on an empty string, the field is
        // set to one day before now. Reset instead sets it to now.
        if (string.IsNullOrEmpty(text) || !DateTime.TryParse(text, out DailyRewardTime))
            DailyRewardTime = DateTime.Now.AddDays(-1);
    }
    public static void ParseVideoWatchTime(string text)
    {
        // Unlike the daily time, the fallback here is now and not a day back.
        if (string.IsNullOrEmpty(text) || !DateTime.TryParse(text, out VideoWatchTime))
            VideoWatchTime = DateTime.Now;
    }

    /// <summary>
    /// Restores every field to its default and rebuilds the cleared list as [0]. selectStage
    /// becomes 1, which matches bestStage 0 plus one. PlayerPrefs and the cloud save are not
    /// touched.
    /// </summary>
    public static void Reset()
    {
        bestStage = 0;
        BestScoreClassic = 0;
        ClearStageClassic = 0;
        BestScoreInfinity = 0;
        BestWaveInfinity = 0;
        TrophyData.Reset();
        coin = 0;
        GameManager.Instance.selectStage = 1;
        SelectedCharacter = 0;
        clearedStages = new List<int>();
        clearedStages.Add(0);

        VideoWatchTime = DateTime.Now;
        DailyRewardTime = DateTime.Now;

        PrivacyPolicyAgreed = false;
        ReviewGameDone = false;
        ReviewPopupCountClassic = 0;
        ReviewPopupCountInfinite = 0;

        SavedStage = 0;
    }


    private static readonly string KeySaveGameStage = "SaveGameStage";
    /// <summary>
    /// Missing keys fall back to defaults. A missing HaveCharacters gives "0", which parses to [0].
    /// </summary>
    public static void LoadFromPrefs()
    {
        bestStage = PlayerPrefs.GetInt(KeyBestStage, 0);
        BestScoreClassic = PlayerPrefs.GetInt(KeyBestScoreClassic, 0);
        ClearStageClassic = PlayerPrefs.GetInt(KeyClearStageClassic, 0);
        BestScoreInfinity = PlayerPrefs.GetInt(KeyBestScoreInfinity, 0);
        BestWaveInfinity = PlayerPrefs.GetInt(KeyBestWaveInfinity, 0);
        TrophyData.LoadPrefs();

        SelectedCharacter = PlayerPrefs.GetInt(KeySelectCharacter, 0);
        ParseClearedStages(PlayerPrefs.GetString(KeyHaveCharacters, "0"));
        coin = PlayerPrefs.GetInt(KeyCoin, 0);
        // GetString with no default returns an empty string for a missing key, so the parse
        // helpers use their fallback times.
        ParseVideoWatchTime(PlayerPrefs.GetString(KeyTimeCanWatchVideo));
        ReadDailyRewardTime(PlayerPrefs.GetString(KeyTimeGotDailyReward));
        // Booleans are stored as ints, and only a stored 1 counts as true.
        PrivacyPolicyAgreed = PlayerPrefs.GetInt(KeyAgreePrivacyPolicy, 0) == 1 ? true : false;
        ReviewGameDone = PlayerPrefs.GetInt(KeyReviewGame, 0) == 1 ? true : false;
        ReviewPopupCountClassic = PlayerPrefs.GetInt(KeyReviewPopupCountClassic, 0);
        ReviewPopupCountInfinite = PlayerPrefs.GetInt(KeyReviewPopupCountInfinite, 0);
        SavedStage = PlayerPrefs.GetInt(KeySaveGameStage, 0);
        // Set last, from the bestStage value just read.
        GameManager.Instance.selectStage = bestStage + 1;
    }

    private static readonly string KeyTimeGotDailyReward = "TimeGotDailyReward";
    private static readonly string KeySelectCharacter = "SelectCharacter";
    private static readonly string KeyHaveCharacters = "HaveCharacters";
    private static readonly string KeyCoin = "coin";
    private static readonly string KeyAgreePrivacyPolicy = "AgreePrivacyPolicy";
    private static readonly string KeyReviewGame = "ReviewGame";
    private static readonly string KeyReviewPopupCountClassic = "ReviewGamePopupCount_Classic";
    private static readonly string KeyReviewPopupCountInfinite = "ReviewGamePopupCount_Infinite";

    private static readonly string KeyTimeCanWatchVideo = "TimeCanWatchVideo";

    /// <summary>
    /// Writes the tutorial flag to PlayerPrefs and then hands off to GoogleCloudManager.SaveGame.
    /// No other field is written here.
    /// </summary>
    public static void SavePrefs()
    {
        PlayerPrefs.SetInt(KeyPlayedTutorial, GameManager.Instance.playedTutorial ? 1 : 0);

        GoogleCloudManager.Instance.SaveGame();
    }

    public static void DeleteAllPrefs()
    {
        // Save flushes the deletion to disk at once instead of waiting for an automatic save.
        PlayerPrefs.DeleteAll();
        PlayerPrefs.Save();
    }

    
    #region call_trophy_counter

    /// <summary>
    /// Only ever raises the value. A lower or equal stage is ignored.
    /// </summary>
    public static void RaiseBestStage(int stage)
    {
        if (bestStage < stage)
            bestStage = stage;
    }

    /// <summary>
    /// Returns true only when the score is strictly higher. An equal score returns false and
    /// changes nothing.
    /// </summary>
    public static bool TrySetBestScoreClassic(int score)
    {
        if (score > BestScoreClassic)
        {
            BestScoreClassic = score;
            return true;
        }
        return false;
    }

    /// <summary>
    /// Reads and writes TrophyData.trophyAwardAll directly, with no check.
    /// </summary>
    public static int TrophyAwards
    {
        get
        {
            return TrophyData.trophyAwardAll;
        }
        set
        {
            TrophyData.trophyAwardAll = value;
        }
    }

    /// <summary>
    /// Overwrites the value with no comparison, so it can lower it.
    /// </summary>
    public static void SetClearStageClassic(int stage)
    {
        ClearStageClassic = stage;
    }

    public static bool TrySetBestScoreInfinity(int score)
    {
        if (score > BestScoreInfinity)
        {
            BestScoreInfinity = score;
            return true;
        }
        return false;
    }

    /// <summary>
    /// Overwrites the value with no comparison. ReportWave then keeps TrophyData.bestWave as a
    /// separate maximum.
    /// </summary>
    public static void SetBestWaveInfinity(int wave)
    {
        BestWaveInfinity = wave;
        ReportWave(BestWaveInfinity);
    }

    /// <summary>
    /// Practice mode changes nothing. TrophyData.bestStage keeps the highest stage seen. Only
    /// stages 1, 26, 51 and 76 are reported, all with the same call, so stage 30 updates the
    /// maximum but reports nothing.
    /// </summary>
    public static void ReportStageCleared(int stage)
    {
        if (GamePlayManager.Instance._gameMode == GameMode.PracticeMode)
            return;

        if (TrophyData.bestStage < stage)
        {
            TrophyData.bestStage = stage;
        }
        if (stage == 1)
        {
            GpgsManager.Inst.ReportLevelProgress(stage);
        }
        else
        if (stage == 26)
        {
            GpgsManager.Inst.ReportLevelProgress(stage);
        }
        else
        if (stage == 51)
        {
            GpgsManager.Inst.ReportLevelProgress(stage);
        }
        else
        if (stage == 76)
        {
            GpgsManager.Inst.ReportLevelProgress(stage);
        }
    }

    public static void ReportClassicStage(int stage)
    {
        if (GamePlayManager.Instance._gameMode == GameMode.PracticeMode)
            return;

        // The false argument is passed to every progress report in this region except the stage
        // and wave milestones.
        GpgsManager.Inst.ReportStageProgress(stage, false);
    }

    /// <summary>
    /// Sends the given score as it is, with no comparison to BestScoreClassic.
    /// </summary>
    public static void ReportClassicScore(int score)
    {
        if (GamePlayManager.Instance._gameMode == GameMode.PracticeMode)
            return;

        GpgsManager.Inst.ReportScoreProgress(score);
    }


    /// <summary>
    /// This add-and-report pattern repeats below. The running total is sent, not the increment, so
    /// a total of 40 plus a count of 3 sends 43.
    /// </summary>
    public static void AddKillMobs(int count)
    {
        if (GamePlayManager.Instance._gameMode == GameMode.PracticeMode)
            return;

        TrophyData.count_KillMobs += count;
        GpgsManager.Inst.ReportKillMobsProgress(TrophyData.count_KillMobs, false);
    }


    /// <summary>
    /// Uses the overload of ReportKillMobsProgress that takes a MobAttackType. Each kind of mob
    /// keeps its own counter, separate from count_KillMobs.
    /// </summary>
    public static void AddLadyBugKills(int count)
    {
        if (GamePlayManager.Instance._gameMode == GameMode.PracticeMode)
            return;

        TrophyData.count_KillLadyBug += count;
        GpgsManager.Inst.ReportKillMobsProgress(MobAttackType.Normal, TrophyData.count_KillLadyBug, false);
    }

    public static void AddFireAntKills(int count)
    {
        if (GamePlayManager.Instance._gameMode == GameMode.PracticeMode)
            return;

        TrophyData.count_KillFireAnt += count;
        GpgsManager.Inst.ReportKillMobsProgress(MobAttackType.MoveAndPushBox, TrophyData.count_KillFireAnt, false);
    }

    public static void AddStagbeetleKills(int count)
    {
        if (GamePlayManager.Instance._gameMode == GameMode.PracticeMode)
            return;

        TrophyData.count_KillStagbeetle += count;
        GpgsManager.Inst.ReportKillMobsProgress(MobAttackType.PushBox, TrophyData.count_KillStagbeetle, false);
    }

    /// <summary>
    /// The attack type passed here is the only thing that separates this report from the other
    /// per-mob ones.
    /// </summary>
    public static void AddFireFlyKills(int count)
    {
        if (GamePlayManager.Instance._gameMode == GameMode.PracticeMode)
            return;

        TrophyData.count_KillFireFly += count;
        GpgsManager.Inst.ReportKillMobsProgress(MobAttackType.Shoot, TrophyData.count_KillFireFly, false);
    }

    public static void AddBombUses(int count)
    {
        if (GamePlayManager.Instance._gameMode == GameMode.PracticeMode)
            return;

        TrophyData.count_UseBomb += count;
        GpgsManager.Inst.ReportBombProgress(TrophyData.count_UseBomb, false);
    }

    public static void AddStunUses(int count)
    {
        if (GamePlayManager.Instance._gameMode == GameMode.PracticeMode)
            return;

        TrophyData.count_UseStun += count;
        GpgsManager.Inst.ReportStunProgress(TrophyData.count_UseStun, false);
    }

    /// <summary>
    /// Follows the same practice-mode check and running-total report as the other counters.
    /// </summary>
    public static void AddCandyBoxUses(int count)
    {
        if (GamePlayManager.Instance._gameMode == GameMode.PracticeMode)
            return;

        TrophyData.count_UseCandyBox += count;
        GpgsManager.Inst.ReportCandyBoxProgress(TrophyData.count_UseCandyBox, false);
    }

    public static void AddBugStepOns(int count)
    {
        if (GamePlayManager.Instance._gameMode == GameMode.PracticeMode)
            return;

        TrophyData.count_StepOnBugs += count;
        GpgsManager.Inst.ReportStepOnBugsProgress(TrophyData.count_StepOnBugs, false);
    }

    public static void AddWaterBalloonUses(int count)
    {
        if (GamePlayManager.Instance._gameMode == GameMode.PracticeMode)
            return;

        TrophyData.count_UseWaterBalloon += count;
        // Water and mud balloons share ReportBalloonProgress and are told apart by the ItemType
        // argument.
        GpgsManager.Inst.ReportBalloonProgress(ItemType.Item_Balloon_Water, TrophyData.count_UseWaterBalloon, false);
    }

    public static void AddMudBalloonUses(int count)
    {
        if (GamePlayManager.Instance._gameMode == GameMode.PracticeMode)
            return;

        TrophyData.count_UseMudBalloon += count;
        GpgsManager.Inst.ReportBalloonProgress(ItemType.Item_Balloon_Mud, TrophyData.count_UseMudBalloon, false);
    }

    /// <summary>
    /// Counts eaten extra balloons. AddExtraMade below keeps a separate counter.
    /// </summary>
    public static void AddExtraBalloonEats(int count)
    {
        if (GamePlayManager.Instance._gameMode == GameMode.PracticeMode)
            return;

        TrophyData.count_EatEXTRABalloon += count;
        GpgsManager.Inst.ReportExtraBalloonProgress(TrophyData.count_EatEXTRABalloon, false);
    }

    public static void AddExtraMade(int count)
    {
        if (GamePlayManager.Instance._gameMode == GameMode.PracticeMode)
            return;

        TrophyData.count_MakeEXTRA += count;
        GpgsManager.Inst.ReportMakeExtraProgress(TrophyData.count_MakeEXTRA, false);
    }

    /// <summary>
    /// Unlike the counter methods, this has no practice-mode check. Only wave 10 is reported, while
    /// bestWave tracks the maximum for any wave.
    /// </summary>
    public static void ReportWave(int wave)
    {
        if (TrophyData.bestWave < wave)
        {
            TrophyData.bestWave = wave;
        }
        
        if (wave == 10)
        {
            GpgsManager.Inst.ReportWaveProgress(wave);
        }
    } 

    public static void AddNormalBoxBreaks(int count)
    {
        if (GamePlayManager.Instance._gameMode == GameMode.PracticeMode)
            return;

        TrophyData.count_BreakNormalBox += count;
        GpgsManager.Inst.ReportNormalBoxProgress(TrophyData.count_BreakNormalBox, false);
    }

    public static void AddJellyBoxBreaks(int count)
    {
        if (GamePlayManager.Instance._gameMode == GameMode.PracticeMode)
            return;

        TrophyData.count_BreakJellyBox += count;
        GpgsManager.Inst.ReportJellyBoxProgress(TrophyData.count_BreakJellyBox, false);
    }

    /// <summary>
    /// Kept apart from the normal and jelly box counters, so one break may be passed to more than
    /// one of these methods.
    /// </summary>
    public static void AddAllBoxBreaks(int count)
    {
        if (GamePlayManager.Instance._gameMode == GameMode.PracticeMode)
            return;

        TrophyData.count_BreakAllBox += count;
        GpgsManager.Inst.ReportAllBoxProgress(TrophyData.count_BreakAllBox, false);
    }

    public static void AddIceTileWalks(int count)
    {
        if (GamePlayManager.Instance._gameMode == GameMode.PracticeMode)
            return;

        TrophyData.count_WalkOnIceTile += count;
        GpgsManager.Inst.ReportIceWalkProgress(TrophyData.count_WalkOnIceTile, false);
    }

    /// <summary>
    /// The count argument is not used. Each call adds exactly one, and the report takes no false
    /// argument.
    /// </summary>
    public static void AddThreeCombo(int count)
    {
        if (GamePlayManager.Instance._gameMode == GameMode.PracticeMode)
            return;

        TrophyData.count_ThreeCombo++;
        GpgsManager.Inst.ReportThreeComboProgress(TrophyData.count_ThreeCombo);
    }
    #endregion
}
