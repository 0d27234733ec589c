/*
 * Keeps trophy progress counters and converts them to and from a single underscore-separated
 * string. SaveDatasToString writes 21 values in a fixed field order, and LoadDatas reads them back
 * by position. Both must therefore list fields in the same order, and a new field has to be added
 * to both methods and to the count check. Because this is a struct it is copied on assignment, so
 * calling Reset or LoadDatas on a copy leaves the original unchanged.
 */
using UnityEngine;

public struct TrophyPlayData
{
    public int trophyAwardAll;

    public int bestStage;
    public int bestWave;
    public int count_KillMobs;
    public int count_KillLadyBug;
    public int count_KillStagbeetle;
    public int count_KillFireFly;
    public int count_KillFireAnt;
    public int count_UseBomb;
    public int count_UseStun;
    public int count_UseCandyBox;
    public int count_StepOnBugs;
    public int count_UseWaterBalloon;
    public int count_UseMudBalloon;
    public int count_EatEXTRABalloon;
    public int count_MakeEXTRA;
    public int count_BreakNormalBox;
    public int count_BreakJellyBox;
    public int count_BreakAllBox;
    public int count_WalkOnIceTile;
    public int count_ThreeCombo;


    public void Reset()
    {
        // bestStage is not cleared here, so it survives a Reset, including the one LoadDatas runs
        // on bad input.
        trophyAwardAll = 0;

        bestWave = 0;
        count_KillMobs = 0;
        count_KillLadyBug = 0;
        count_KillStagbeetle = 0;
        count_KillFireFly = 0;
        count_KillFireAnt = 0;
        count_UseBomb = 0;
        count_UseStun = 0;
        count_UseCandyBox = 0;
        count_StepOnBugs = 0;
        count_UseWaterBalloon = 0;
        count_UseMudBalloon = 0;
        count_EatEXTRABalloon = 0;
        count_MakeEXTRA = 0;
        count_BreakNormalBox = 0;
        count_BreakJellyBox = 0;
        count_BreakAllBox = 0;
        count_WalkOnIceTile = 0;
        count_ThreeCombo = 0;
    }

    public void SavePrefs()
    {
    }

    public void LoadPrefs()
    {
    }

    /// <summary>
    /// trophyAwardAll goes first and count_ThreeCombo last, matching indices 0 and 20 in LoadDatas.
    /// </summary>
    public string SaveDatasToString()
    {
        string datas = string.Empty;
        // The first assignment replaces the empty start, and each later value is appended.
        // LoadDatas splits on '_' only, so StringKeys.FormatPattern together with
        // StringKeys.Underscore must put that character between values.
        datas = string.Format(StringKeys.FormatPattern, StringKeys.Underscore, trophyAwardAll);
        datas += string.Format(StringKeys.FormatPattern, StringKeys.Underscore, bestStage);
        datas += string.Format(StringKeys.FormatPattern, StringKeys.Underscore, bestWave);
        datas += string.Format(StringKeys.FormatPattern, StringKeys.Underscore, count_KillMobs);
        datas += string.Format(StringKeys.FormatPattern, StringKeys.Underscore, count_KillLadyBug);
        datas += string.Format(StringKeys.FormatPattern, StringKeys.Underscore, count_KillStagbeetle);
        datas += string.Format(StringKeys.FormatPattern, StringKeys.Underscore, count_KillFireFly);
        datas += string.Format(StringKeys.FormatPattern, StringKeys.Underscore, count_KillFireAnt);
        datas += string.Format(StringKeys.FormatPattern, StringKeys.Underscore, count_UseBomb);
        datas += string.Format(StringKeys.FormatPattern, StringKeys.Underscore, count_UseStun);
        datas += string.Format(StringKeys.FormatPattern, StringKeys.Underscore, count_UseCandyBox);
        datas += string.Format(StringKeys.FormatPattern, StringKeys.Underscore, count_StepOnBugs);
        datas += string.Format(StringKeys.FormatPattern, StringKeys.Underscore, count_UseWaterBalloon);
        datas += string.Format(StringKeys.FormatPattern, StringKeys.Underscore, count_UseMudBalloon);
        datas += string.Format(StringKeys.FormatPattern, StringKeys.Underscore, count_EatEXTRABalloon);
        datas += string.Format(StringKeys.FormatPattern, StringKeys.Underscore, count_MakeEXTRA);
        datas += string.Format(StringKeys.FormatPattern, StringKeys.Underscore, count_BreakNormalBox);
        datas += string.Format(StringKeys.FormatPattern, StringKeys.Underscore, count_BreakJellyBox);
        datas += string.Format(StringKeys.FormatPattern, StringKeys.Underscore, count_BreakAllBox);
        datas += string.Format(StringKeys.FormatPattern, StringKeys.Underscore, count_WalkOnIceTile);
        datas += string.Format(StringKeys.FormatPattern, StringKeys.Underscore, count_ThreeCombo);

        return datas;
    }

    public void LoadDatas(string datas)
    {
        char[] splitChar = { '_' };
        // RemoveEmptyEntries drops the pieces left by leading, trailing or doubled separators, so
        // "_3__4_" splits into "3" and "4" and the indices do not shift. A null string throws
        // before any split.
        string[] loadData = datas.Split(splitChar, System.StringSplitOptions.RemoveEmptyEntries);

        // Any count other than exactly 21 pieces, such as an empty string or 20 values, resets the
        // counters instead of loading part of the data.
        if (loadData.Length == 21)
        {
            // int.Parse throws FormatException or OverflowException on a piece that is not a whole
            // number within int range, and fields assigned before that piece keep their new
            // values.
            trophyAwardAll = int.Parse(loadData[0]);
            bestStage = int.Parse(loadData[1]);
            bestWave = int.Parse(loadData[2]);
            count_KillMobs = int.Parse(loadData[3]);
            count_KillLadyBug = int.Parse(loadData[4]);
            count_KillStagbeetle = int.Parse(loadData[5]);
            count_KillFireFly = int.Parse(loadData[6]);
            count_KillFireAnt = int.Parse(loadData[7]);
            count_UseBomb = int.Parse(loadData[8]);
            count_UseStun = int.Parse(loadData[9]);
            count_UseCandyBox = int.Parse(loadData[10]);
            count_StepOnBugs = int.Parse(loadData[11]);
            count_UseWaterBalloon = int.Parse(loadData[12]);
            count_UseMudBalloon = int.Parse(loadData[13]);
            count_EatEXTRABalloon = int.Parse(loadData[14]);
            count_MakeEXTRA = int.Parse(loadData[15]);
            count_BreakNormalBox = int.Parse(loadData[16]);
            count_BreakJellyBox = int.Parse(loadData[17]);
            count_BreakAllBox = int.Parse(loadData[18]);
            count_WalkOnIceTile = int.Parse(loadData[19]);
            count_ThreeCombo = int.Parse(loadData[20]);
        }
        else
        {
            Reset();
        }
    }


}
