/*
 * Holds one game's score state for player 1: score, bonus score, lives, wave counts, monster
 * count, and which of the five letter items E, X, T, R and A have been collected. Mutators that
 * take a player index change nothing unless it is 1. AddLife also calls GamePlayManager once lives
 * reach 10. CollectExtraItem reports when all five letters are held, and ResetExtraItems clears
 * them.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class ScoreManager
{
    private int _score_1p;
    public int bonusLifeOfScore_1P;

    public int _bonusScroe_1P;

    public Dictionary<ItemType, bool> _extra_1p;

    public int _life_1p;

    public int _mobCount;

    public float _playTime_1P;

    public int _waveCount;
    public int _waveCount_1P;

    public ScoreManager()
    {
        _score_1p = 0;
        _bonusScroe_1P = 0;
        _playTime_1P = 0f;
        _waveCount = 0;
        // Lives start at 3, and each of the five letter items starts uncollected.
        _life_1p = 3;
        _mobCount = 0;
        _extra_1p = new Dictionary<ItemType, bool>();
        _extra_1p.Add(ItemType.Item_Extra_E, false);
        _extra_1p.Add(ItemType.Item_Extra_X, false);
        _extra_1p.Add(ItemType.Item_Extra_T, false);
        _extra_1p.Add(ItemType.Item_Extra_R, false);
        _extra_1p.Add(ItemType.Item_Extra_A, false);
    }

    public int GetScore_1P { get { return _score_1p; } }

   

    #region 1Player
    //보너스 점수 1플레이어
    public void AddBonusScore(int score)
    {
        _bonusScroe_1P += score;
    }

    /// <summary>
    /// _waveCount counts every wave, but _waveCount_1P only counts waves reached while player 1
    /// still has a life.
    /// </summary>
    public void AddWave()
    {
        //웨이브 추가
        _waveCount++;
        if (_life_1p > 0)
        {
            _waveCount_1P++;
        }
    }

    //과일 카운팅
    public void AddMobCount(int count)
    {
        _mobCount += count;
    }
    public void RemoveMob()
    {
        --_mobCount;
    }

    //목숨관련
    //플레이어 목숨
    public void AddLife(int playerIndex)
    {
        // Only player 1 has any effect. Lives are capped at 10. The check below runs after the
        // increment, so the bonus already fires on the pickup that reaches 10, e.g. going from 9
        // to 10.
        if (playerIndex == 1 && _life_1p < 10)
        {
            _life_1p++;
        }
        //추가 목숨 
        if (playerIndex == 1 && _life_1p >= 10)
        {
            GamePlayManager.Instance.SetPartyTime(CharacterUnlockRules.partyTimeLength); 
            GamePlayManager.Instance.StunAllMobs(3.0f); 
            GamePlayManager.Instance.ShakeCamera(); 
        }
    }

    public void LoseLife(int playerIndex)
    {
        // Lives never go below 0.
        if (playerIndex == 1 && _life_1p > 0)
        {
            _life_1p--;
        }
    }
    
         
    public int AddScore(int playerIndex, int score)
    {
        // The assignment yields the new total, e.g. 120 plus 30 returns 150; other players get 0
        // and nothing changes.
        return playerIndex == 1 ? _score_1p += score : 0;
    }
   
    //Extra 계산
    public bool CollectExtraItem(int playerIndex , ItemType type)
    {
        if (playerIndex == 1)
        {
            // A type that is not one of the five keys is ignored, but the all-collected check
            // below still runs.
            if (_extra_1p.ContainsKey(type))
            {
                _extra_1p[type] = true; 
            }
            // True only when no letter is still false, e.g. collecting A after E, X, T and R. It
            // stays true on later calls until ResetExtraItems.
            if (!_extra_1p.ContainsValue(false))
            {
                return true;
            }
        }
        return false;
    }

    public void ResetExtraItems(int playerIndex)
    {
        if (playerIndex == 1)
        {
            // Uses enum values 1 to 5 by cast; the indexer sets these entries to false, adding any
            // that is not yet a key.
            for (int i = 1; i <= 5; i++)
            {
                _extra_1p[(ItemType)i] = false;
            }
        }
    }
    #endregion
}
