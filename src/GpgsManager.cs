using GooglePlayGames;
using GooglePlayGames.BasicApi;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;

public class GpgsManager : MonoBehaviour
{
    public bool isLoadedAchievements = false;

    private const float BOX_GOAL_COUNT = 3.0f;
    private Dictionary<string, bool> dicAchievements = new Dictionary<string, bool>();
    private VoidDelegate OnDoneOp = null;
    private VoidDelegate OnFailOp = null;

    private static GpgsManager instance = null;

    #region 구글 리더보드 정보
    private bool trophyAwardAll = false;    //모든 업적을 달성했는지

    //각 업적마다 달성 스테이지
    private readonly int[] trophyStageCount = new int[] { 10, 50, 100 };
    //업적마다 ID값
    private readonly string[] trophyAwardBestStage = new string[] { "ACHIEVEMENT_ID_STAGE_1", "ACHIEVEMENT_ID_STAGE_2", "ACHIEVEMENT_ID_STAGE_3" };
    //Wave 업적 달성 단계 별 스테이지
    private readonly int[] trophyLevelStageCount = new int[] { 1, 26, 51, 76 };
    //Wave 업적 달성 단계 별 ID값
    private readonly string[] trophyAwardLevel = new string[] { "ACHIEVEMENT_ID_LEVEL_1", "ACHIEVEMENT_ID_LEVEL_2", "ACHIEVEMENT_ID_LEVEL_3", "ACHIEVEMENT_ID_LEVEL_4" };
    //점수 업적 달성 단계 별 목표
    private readonly int[] trophyScoreCount = new int[] { 10000, 50000, 100000 };
    //점수 업적 달성 단계 별 ID
    private readonly string[] trophyAwardScore = new string[] { "ACHIEVEMENT_ID_SCORE_1", "ACHIEVEMENT_ID_SCORE_2", "ACHIEVEMENT_ID_SCORE_3" };
    //몹 처치 업적 달성 목표
    private readonly int[] trophyKillMobsCount = new int[] { 100, 1000 };
    //몹 처치 업적 달성 ID
    private readonly string[] trophyAwardKillMobs = new string[] { "ACHIEVEMENT_ID_KILL_MOBS_1", "ACHIEVEMENT_ID_KILL_MOBS_2" };
    //폭탄 업적 달성 목표
    private readonly int[] trophyBombCount = new int[] { 10, 50, 100 };
    //폭탄 업적 달성 ID
    private readonly string[] trophyAwardBomb = new string[] { "ACHIEVEMENT_ID_BOMB_1", "ACHIEVEMENT_ID_BOMB_2", "ACHIEVEMENT_ID_BOMB_3" };
    //스턴 업적 달성 목표
    private readonly int trophyStunCount = 100;
    //캔디 박스 업적 달성 단계 별 목표
    private readonly int[] trophyCandyBoxCount = new int[] { 1, 10, 50 };
    //캔디 박스 업적 달성 단계 ID값
    private readonly string[] trophyAwardCandyBox = new string[] { "ACHIEVEMENT_ID_CANDY_BOX_1", "ACHIEVEMENT_ID_CANDY_BOX_2", "ACHIEVEMENT_ID_CANDY_BOX_3" };
    //버그 밟기 업적 달성 목표
    private readonly int trophyStepOnBugsCount = 250;
    //풍선 획득 업적 달성 단계별 목표
    private readonly int[] trophyBalloonCount = new int[] { 50, 100 };
    //엑스트라 생성 업적 달성 단계별 목표
    private readonly int[] trophyMakeExtraCount = new int[] { 1, 50 };
    //엑스트라 생성 업적 ID 값
    private readonly string[] trophyAwardMakeExtra = new string[] { "ACHIEVEMENT_ID_MAKE_EXTRA_1", "ACHIEVEMENT_ID_MAKE_EXTRA_2" };
    //웨이브 업적 달성 목표
    private readonly int trophyWaveCount = 10;
    //일반 박스 파괴 업적 달성 단계
    private readonly int[] trophyNormalBoxCount = new int[] { 100, 1000 };
    //일반 박스 파괴 업적 ID 값
    private readonly string[] trophyAwardNormalBox = new string[] { "ACHIEVEMENT_ID_NORMAL_BOX_1", "ACHIEVEMENT_ID_NORMAL_BOX_2" };
    //전체 박스 파괴 업적 달성 단계
    private readonly int[] trophyAllBoxCount = new int[] { 10, 50 };
    //전체 박스 파괴 업적 ID
    private readonly string[] trophyAwardAllBox = new string[] { "ACHIEVEMENT_ID_ALL_BOX_1", "ACHIEVEMENT_ID_ALL_BOX_2" };
    //얼음 타일 걷기 업적 달성 단계
    private readonly int[] trophyIceWalkCount = new int[] { 10, 50, 100 };
    //얼음 타일 걷기 업적 ID
    private readonly string[] trophyAwardIceWalk = new string[] { "ACHIEVEMENT_ID_ICE_WALK_1", "ACHIEVEMENT_ID_ICE_WALK_2", "ACHIEVEMENT_ID_ICE_WALK_3" };
    //3연속 킬 업적 달성 목표
    private readonly int trophyAwardThreeComboCount = 3;
    #endregion

    public static GpgsManager Inst
    {
        get
        {
            // Prefer an instance that already exists in the scene. Otherwise create a persistent
            // object, so that later calls find the same one.
            if (instance == null)
                instance = FindObjectOfType(typeof(GpgsManager)) as GpgsManager;

            if (instance == null)
            {
                var obj = new GameObject();
                obj.name = "GPGSMgr";
                DontDestroyOnLoad(obj);
                instance = obj.AddComponent<GpgsManager>();
            }

            return instance;
        }
    }

    public void Setup()
    {
        isLoadedAchievements = false;

        // Keeps this component alive across scene loads, so that pending authentication and
        // achievement callbacks still reach it.
        DontDestroyOnLoad(this);
        InitializePlatform();
    }

    public bool IsSignedIn
    {
        get
        {
            return PlayGamesPlatform.Instance.IsAuthenticated();
        }
    }

    public void InitializePlatform()
    {
        PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder()
               .EnableSavedGames().Build();

        // The instance must be initialized before Activate, so that Social.Active uses this
        // configuration.
        PlayGamesPlatform.InitializeInstance(config);
        // Enabled debugging tool.
        PlayGamesPlatform.DebugLogEnabled = true;
        // Activate the Play Games platform. This will make it the default
        // implementation of Social.Active
        PlayGamesPlatform.Activate();
    }

    public string GetUserId()
    {
        if (IsSignedIn)
            return PlayGamesPlatform.Instance.GetUserId();
        else
            return "Null";
    }

    public void SignIn(VoidDelegate onDone, VoidDelegate onFail)
    {
        // If the player is already signed in, neither callback is called.
        if (!IsSignedIn)
        {
            OnDoneOp = onDone;
            OnFailOp = onFail;

            // The callbacks are stored in fields. A second SignIn call made before the first
            // finishes overwrites them, and only the latest pair runs.
            PlayGamesPlatform.Instance.Authenticate(ActionAuthenticated);
        }
    }

    void ActionAuthenticated(bool result) 
    {
        if (result)
        {
            if (OnDoneOp != null) OnDoneOp();
        }
        else
        {
            if (OnFailOp != null) OnFailOp();
        }

        // The callbacks are cleared after one use, so a later authentication result will not call
        // them again.
        OnDoneOp = null;
        OnFailOp = null;
    }

    public void SignOut()
    {
        if (IsSignedIn)
            (Social.Active as PlayGamesPlatform).SignOut();
    }

    public void ShowLeaderboard()
    {
        if (IsSignedIn)
            PlayGamesPlatform.Instance.ShowLeaderboardUI();
    }

    public void ReportTotalScore(int score)
    {
        if (IsSignedIn)
            PlayGamesPlatform.Instance.ReportScore(score, "LEADERBOARD_ID_TOTAL_SCORE", null);
    }

    public void ReportSecondaryScore(int score)
    {
        if (IsSignedIn)
            PlayGamesPlatform.Instance.ReportScore(score, "LEADERBOARD_ID_SECONDARY_SCORE", null);
    }

    /// <summary>
    /// This does not check IsSignedIn. isLoadedAchievements becomes true only when the callback has
    /// run.
    /// </summary>
    public void LoadAchievements()
    {
        PlayGamesPlatform.Instance.LoadAchievements(ActionAchievements);
    }

    void ActionAchievements(IAchievement[] achievements)
    {
        for (int i = 0; i < achievements.Length; i++)
        {
            if (achievements[i].id == "ACHIEVEMENT_ID_ALL")
            {
                trophyAwardAll = achievements[i].completed;
                // The saved flag follows the service: 1 only when the combined achievement is
                // completed.
                SaveData.TrophyData.trophyAwardAll = trophyAwardAll ? 1 : 0;
            }
            else
            { 
                // A second load overwrites the ids already stored.
                dicAchievements[achievements[i].id] = achievements[i].completed;
            }
        }

        if (!trophyAwardAll)
        {
            // An empty dictionary (the service returned only the combined achievement, or
            // nothing at all) unlocks nothing.
            if (dicAchievements.Count > 0 && !dicAchievements.ContainsValue(false))
            {
                //하나도 false값이 없다면   
                Social.ReportProgress("ACHIEVEMENT_ID_ALL", 100.0f, null);

                trophyAwardAll = true;
                SaveData.TrophyData.trophyAwardAll = 1;
            }
        }

        isLoadedAchievements = true;
    }

    void MarkAchievementDone(string id)
    {
        // Ids that were never loaded are not added. Until LoadAchievements has filled the
        // dictionary, completions are not tracked locally.
        if (dicAchievements.ContainsKey(id))
        {
            dicAchievements[id] = true;
        }

        // This check runs even when the id was not in the dictionary and nothing changed. So it
        // can report the combined achievement again on every call once all entries are true.
        // Before the achievements are loaded the dictionary is empty, and nothing is unlocked.
        if (dicAchievements.Count > 0 && !dicAchievements.ContainsValue(false))
        {
            Social.ReportProgress("ACHIEVEMENT_ID_ALL", 100.0f, null);

            trophyAwardAll = true;
            SaveData.TrophyData.trophyAwardAll = 1;
        }

        // Preferences are written on every call, even when the combined achievement was not
        // unlocked.
        SaveData.SavePrefs();
    }

    bool IsAchievementDone(string id)
    {
        if (dicAchievements.ContainsKey(id))
        {
            return dicAchievements[id];
        }

        return false;
    }

    /// <summary>
    /// This reports every achievement from saved stats with check set to true, so partial progress
    /// is sent for every tier. It should run after LoadAchievements has finished, so that completed
    /// ids are skipped and not reported again.
    /// </summary>
    public void ReportAllProgress()
    {
        // 1
        ReportStageProgress(SaveData.bestStage, true);

        // 2            
        ReportLevelProgress(SaveData.bestStage);

        // 3
        ReportScoreProgress(SaveData.BestScoreClassic);

        // 4
        ReportKillMobsProgress(SaveData.TrophyData.count_KillMobs, true);

        // 5
        ReportKillMobsProgress(MobAttackType.Normal, SaveData.TrophyData.count_KillLadyBug, true);

        // 6
        ReportKillMobsProgress(MobAttackType.MoveAndPushBox, SaveData.TrophyData.count_KillFireAnt, true);

        // 7
        ReportKillMobsProgress(MobAttackType.PushBox, SaveData.TrophyData.count_KillStagbeetle, true);

        // 8
        ReportKillMobsProgress(MobAttackType.Shoot, SaveData.TrophyData.count_KillFireFly, true);

        // 9
        ReportBombProgress(SaveData.TrophyData.count_UseBomb, true);

        // 10
        ReportStunProgress(SaveData.TrophyData.count_UseStun, true);

        // 11
        ReportCandyBoxProgress(SaveData.TrophyData.count_UseCandyBox, true);

        // 12
        ReportStepOnBugsProgress(SaveData.TrophyData.count_StepOnBugs, true);

        // 13
        ReportBalloonProgress(ItemType.Item_Balloon_Water, SaveData.TrophyData.count_UseWaterBalloon, true);

        // 14
        ReportBalloonProgress(ItemType.Item_Balloon_Mud, SaveData.TrophyData.count_UseMudBalloon, true);

        // 15
        ReportExtraBalloonProgress(SaveData.TrophyData.count_EatEXTRABalloon, true);

        // 16
        ReportMakeExtraProgress(SaveData.TrophyData.count_MakeEXTRA, true);

        // 17
        ReportWaveProgress(SaveData.TrophyData.bestWave);

        // 18
        ReportNormalBoxProgress(SaveData.TrophyData.count_BreakNormalBox, true);

        // 19
        ReportJellyBoxProgress(SaveData.TrophyData.count_BreakJellyBox, true);

        // 20
        ReportAllBoxProgress(SaveData.TrophyData.count_BreakAllBox, true);

        // 21
        ReportIceWalkProgress(SaveData.TrophyData.count_WalkOnIceTile, true);

        // 22
        ReportThreeComboProgress(SaveData.TrophyData.count_ThreeCombo);
    }

    public void ShowAchievements()
    {
        if (IsSignedIn)
            PlayGamesPlatform.Instance.ShowAchievementsUI();
    }

    //업적 진행도 보고
    void CheckAchievement(int score, int target, string id)
    {
        // Achievements already known as complete locally are never reported again. An id that is
        // missing from the dictionary counts as not complete and is always reported.
        if (!IsAchievementDone(id))
        {
            // Progress is score divided by target, times 100, and is not clamped. For example, 25
            // stages against a target of 10 gives 250, and the raw value is what gets reported. A
            // target of zero would divide by zero, so every target array must stay above zero.
            float result = (float)score / target;
            float percent = result * 100;

            // The local entry is marked complete before reporting, so a later call for the same id
            // is skipped by IsAchievementDone.
            if (percent >= 100)
                MarkAchievementDone(id);

            Social.ReportProgress(id, percent, null);
        }
    }

    //Best 스테이지 달성 업적
    public void ReportStageProgress(int stage, bool check)
    {
        if (!IsSignedIn)
            return;

        for (int i = 0; i < trophyAwardBestStage.Length; i++)
        {
            // When check is true, every tier is reported, including tiers that are not yet
            // reached, so partial progress reaches the service. When check is false, only tiers
            // the stage has reached are sent.
            if (check || stage >= trophyStageCount[i])
            {
                CheckAchievement(stage, trophyStageCount[i], trophyAwardBestStage[i]);
            }
        }
    }

    //시작 스테이지 달성 업적
    public void ReportLevelProgress(int stage)
    {
        if (!IsSignedIn)
            return;

        for (int i = 0; i < trophyAwardLevel.Length; i++)
        {
            // Tiers are unlocked outright at 100 rather than reported as partial progress. A stage
            // of 26 unlocks both the first and the second tier.
            if (stage >= trophyLevelStageCount[i] && !IsAchievementDone(trophyAwardLevel[i]))
            {
                Social.ReportProgress(trophyAwardLevel[i], 100.0f, null);
                MarkAchievementDone(trophyAwardLevel[i]);
            }
        }
    }

    //점수 업적
    public void ReportScoreProgress(int score)
    {
        if (!IsSignedIn)
            return;

        for (int i = 0; i < trophyAwardScore.Length; i++)
        {
            if (score >= trophyScoreCount[i] && !IsAchievementDone(trophyAwardScore[i]))
            {
                Social.ReportProgress(trophyAwardScore[i], 100.0f, null);
                MarkAchievementDone(trophyAwardScore[i]);
            }
        }
    }

    //몹 처치 업적
    public void ReportKillMobsProgress(int value, bool check)
    {
        if (!IsSignedIn)
            return;

        for (int i = 0; i < trophyAwardKillMobs.Length; i++)
        {
            if (check || value >= trophyKillMobsCount[i])
                CheckAchievement(value, trophyKillMobsCount[i], trophyAwardKillMobs[i]);
        }
    }

    //몹 종류별 처치 업적
    public void ReportKillMobsProgress(MobAttackType type, int value, bool check)
    {
        if (!IsSignedIn)
            return;

        // Each mob type shares the first kill target, 100, as both its gate and its goal.
        if (check || value >= trophyKillMobsCount[0])
        {
            if (type == MobAttackType.Normal)
            {
                CheckAchievement(value, trophyKillMobsCount[0], "ACHIEVEMENT_ID_KILL_LADYBUG");
            }
            else if (type == MobAttackType.MoveAndPushBox)
            {
                CheckAchievement(value, trophyKillMobsCount[0], "ACHIEVEMENT_ID_KILL_FIRE_ANT");
            }
            else if (type == MobAttackType.PushBox)
            {
                CheckAchievement(value, trophyKillMobsCount[0], "ACHIEVEMENT_ID_KILL_STAG_BEETLE");
            }
            else
            {
                CheckAchievement(value, trophyKillMobsCount[0], "ACHIEVEMENT_ID_KILL_FIREFLY");
            }
        }
    }

    //폭탄 업적
    public void ReportBombProgress(int value, bool check)
    {
        if (!IsSignedIn)
            return;

        for (int i = 0; i < trophyAwardBomb.Length; i++)
        {
            if (check || value >= trophyBombCount[i])
                CheckAchievement(value, trophyBombCount[i], trophyAwardBomb[i]);
        }
    }

    //스턴
    public void ReportStunProgress(int value, bool check)
    {
        if (!IsSignedIn)
            return;

        if (check || value >= trophyStunCount)
            CheckAchievement(value, trophyStunCount, "ACHIEVEMENT_ID_STUN");
    }

    //캔디 박스 사용
    public void ReportCandyBoxProgress(int value, bool check)
    {
        if (!IsSignedIn)
            return;

        for (int i = 0; i < trophyAwardCandyBox.Length; i++)
        {
            if (check || value >= trophyCandyBoxCount[i])
                CheckAchievement(value, trophyCandyBoxCount[i], trophyAwardCandyBox[i]);
        }
    }

    //버그 밟기
    public void ReportStepOnBugsProgress(int value, bool check)
    {
        if (!IsSignedIn)
            return;

        if (check || value >= trophyStepOnBugsCount)
        {
            CheckAchievement(value, trophyStepOnBugsCount, "ACHIEVEMENT_ID_STEP_ON_BUGS");
        }
    }

    //아이템별 획득 업적
    public void ReportBalloonProgress(ItemType type, int value, bool check)
    {
        if (!IsSignedIn)
            return;

        // The gate and the goal are both trophyBalloonCount[0], 50.
        if (check || value >= trophyBalloonCount[0])
        {
            if (type == ItemType.Item_Balloon_Water)
            {
                CheckAchievement(value, trophyBalloonCount[0], "ACHIEVEMENT_ID_WATER_BALLOON");
            }
            else if (type == ItemType.Item_Balloon_Mud)
            {
                CheckAchievement(value, trophyBalloonCount[0], "ACHIEVEMENT_ID_MUD_BALLOON");
            }
        }
    }

    //엑스트라 획득 업적
    public void ReportExtraBalloonProgress(int value, bool check)
    {
        if (!IsSignedIn)
            return;

        // The gate and the goal are both trophyBalloonCount[1], 100.
        if (check || value >= trophyBalloonCount[1])
            CheckAchievement(value, trophyBalloonCount[1], "ACHIEVEMENT_ID_EXTRA_BALLOON");
    }

    //exstra 생성
    public void ReportMakeExtraProgress(int value, bool check)
    {
        if (!IsSignedIn)
            return;

        for (int i = 0; i < trophyAwardMakeExtra.Length; i++)
        {
            if (check || value >= trophyMakeExtraCount[i])
                CheckAchievement(value, trophyMakeExtraCount[i], trophyAwardMakeExtra[i]);
        }
    }

    //wave 별 업적
    public void ReportWaveProgress(int value)
    {
        if (!IsSignedIn)
            return;

        // The best wave is compared against trophyWaveCount, which is 10, and is unlocked
        // outright.
        if (value >= trophyWaveCount && !IsAchievementDone("ACHIEVEMENT_ID_BEST_WAVE"))
        {
            Social.ReportProgress("ACHIEVEMENT_ID_BEST_WAVE", 100.0f, null);
            MarkAchievementDone("ACHIEVEMENT_ID_BEST_WAVE");
        }
    }

    //파괴된 일반 박스
    public void ReportNormalBoxProgress(int value, bool check)
    {
        if (!IsSignedIn)
            return;

        for (int i = 0; i < trophyAwardNormalBox.Length; i++)
        {
            if (check || value >= trophyNormalBoxCount[i])
                CheckAchievement(value, trophyNormalBoxCount[i], trophyAwardNormalBox[i]);
        }
    }

    //파괴된 젤리 박스
    public void ReportJellyBoxProgress(int value, bool check)
    {
        if (!IsSignedIn)
            return;

        // The jelly box achievement uses the first normal box target, 100.
        if (check || value >= trophyNormalBoxCount[0])
            CheckAchievement(value, trophyNormalBoxCount[0], "ACHIEVEMENT_ID_JELLY_BOX");
    }

    //파괴된 전체 박스
    public void ReportAllBoxProgress(int value, bool check)
    {
        if (!IsSignedIn)
            return;

        for (int i = 0; i < trophyAwardAllBox.Length; i++)
        {
            if (check || value >= trophyAllBoxCount[i])
                CheckAchievement(value, trophyAllBoxCount[i], trophyAwardAllBox[i]);
        }
    }

    //얼음 타일 걷기
    public void ReportIceWalkProgress(int value, bool check)
    {
        if (!IsSignedIn)
            return;

        for (int i = 0; i < trophyAwardIceWalk.Length; i++)
        {
            if (check || value >= trophyIceWalkCount[i])
                CheckAchievement(value, trophyIceWalkCount[i], trophyAwardIceWalk[i]);
        }
    }

    //3킬 콤보
    public void ReportThreeComboProgress(int value)
    {
        if (!IsSignedIn)
            return;

        if (value >= trophyAwardThreeComboCount && !IsAchievementDone("ACHIEVEMENT_ID_THREE_COMBO"))
        {
            Social.ReportProgress("ACHIEVEMENT_ID_THREE_COMBO", 100.0f, null);
            MarkAchievementDone("ACHIEVEMENT_ID_THREE_COMBO");
        }
    }
}
