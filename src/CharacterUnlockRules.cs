/*
 * Holds shared game tuning values as public mutable statics, along with helpers for character
 * unlocks, digit splitting, random picks, map walking and direction-based rotation.
 * RefreshEventFlags must run before IsUnlockedCharacter, because that method reads only the flags
 * and never compares dates itself. The map helpers look up the scene's MapData_Controller once,
 * keep it in a static field, and FindOccupiedUnit then steps through GetNeighborUnit one unit at a
 * time. The rotation helpers turn a Direction into fixed Euler angles taken from the rotation
 * vectors declared here.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
/////////////////////////////////////////////////////
// 1.기존캐릭터는 번호의 끝자리가 0,1로 되어있습니다. // 
// 2.2016 성탄절 특별기획 캐릭터는 50,51 입니다.    //
/////////////////////////////////////////////////////

public static class CharacterUnlockRules
{
    /// <summary>
    /// Filled on first use by GetNeighborUnit and reused by every later lookup; while the scene has
    /// no MapData_Controller it stays null, so each call searches again.
    /// </summary>
    static MapData_Controller mapControllder;
    /// <summary>
    /// Scratch list for SplitDigits; each call replaces it with a new list, so a list returned
    /// earlier is not changed by a later call.
    /// </summary>
    static List<int> _listDigit;
    /// <summary>
    /// Running product for Power, overwritten on each call that multiplies.
    /// </summary>
    static int _tmp;
    /// <summary>
    /// Ids that IsUnlockedCharacter accepts while timedUnlockActive is true; RefreshEventFlags sets
    /// that flag from timedUnlockEndDate.
    /// </summary>
    public static int[] timedUnlockIds = { 50, 51, 70, 71, 80, 81 };//특별 캐릭터 50,51(엘프메이드,임프메이드 수트)
    public static DateTime timedUnlockEndDate= new DateTime(2018, 3, 04);
    public static int[] eventUnlockIds = { 90, 91, 100, 101, 110, 111, 120, 121 };//특별 캐릭터 2016.12.23(벨리,디뇨,펭귄,크리스마스트리)
    public static DateTime eventEndDate = new DateTime(2018, 3, 20);
    public static DateTime secondEventEndDate = new DateTime(2018, 3, 31);

    /// <summary>
    /// Lists every id of timedUnlockIds and eventUnlockIds but is not built from them, so an id
    /// added to either list must also be added here to count in IsSpecialCharacter.
    /// </summary>
    public static int[] allUnlockIds = { 50, 51, 70, 71, 80, 81, 90, 91, 100, 101, 110, 111, 120, 121 };//value 가 중복되면 안된다.
    /// <summary>
    /// All three flags start false, so IsUnlockedCharacter returns false for every id until
    /// RefreshEventFlags has run.
    /// </summary>
    public static bool timedUnlockActive=false;
    public static bool eventUnlockActive=false;
    public static bool secondEventActive=false;
    #region device language is user for adding region specific characters and features
    public static SystemLanguage defaultLanguage= SystemLanguage.English;
    #endregion

    #region party time length
    public static float partyTimeLength = 13.5f;
    #endregion 

    #region model rotation and push offset by direction
    /// <summary>
    /// Tilt in degrees shared by the four rotations below: it is applied on Z for right and left
    /// and on X for up and down, with the sign flipped for the opposite direction.
    /// </summary>
    static float modelTiltAngle = 50f;
    public static Vector3 rightRotation = new Vector3(0f, 90f, modelTiltAngle);
    public static Vector3 leftRotation = new Vector3(0f, -90f, -modelTiltAngle);
    public static Vector3 upRotation = new Vector3(modelTiltAngle, 0f, 0f);
    public static Vector3 downRotation = new Vector3(-modelTiltAngle, 180f, 0f);

    /// <summary>
    /// Each offset is half a unit along X for right and left, or along Z for up and down.
    /// </summary>
    public static Vector3 rightOffset = new Vector3(0.5f, 0f, 0f);
    public static Vector3 leftOffset = new Vector3(-0.5f, 0f, 0f);
    public static Vector3 upOffset = new Vector3(0f, 0f, 0.5f);
    public static Vector3 downOffset = new Vector3(0f, 0f, -0.5f);
    #endregion

    #region stupid time and its cooldown
    public static float stupidDuration = 3f;
    public static float stupidCooldown = 3f;
    #endregion


    #region game and mob speed scales
    public static float gameSpeedScale = 0.94f;
    public static float mobSpeedScale = 0.75f;
    #endregion
    #region user speed scale

    public static float userSpeedScale = 1.25f;
    #endregion

    public static float cameraHeight = 3f;

    static int _normalMoveLimit = 2;
    static int _fasterMoveCount = 5;
    public static int NormalMoveLimit
    {
        get
        {
            return _normalMoveLimit;
        }
        set
        {
            _normalMoveLimit = value;
        }
    }
    public static int FasterMoveCount
    {
        get
        {
            return _fasterMoveCount;
        }
        set
        {
            _fasterMoveCount = value;
        }
    }

    #region normal mob speed
    static float _normalMobSpeed = 1f;
    public static float zoomStep = 0.03f;
    public static float NormalMobSpeed
    {
        get
        {
            return _normalMobSpeed;
        }
        set
        {
            _normalMobSpeed = value;
        }
    }
    #endregion
    #region push box mob speed
    static float _pushBoxMobSpeed = 1.15f;
    public static float moveSpeed = 0.003f;
    public static float PushBoxMobSpeed
    {
        get
        {
            return _pushBoxMobSpeed;
        }
        set
        {
            _pushBoxMobSpeed = value;
        }
    }
    #endregion
    #region push box attack speed

    static float _pushBoxAttackSpeed = 0.5f;
    public static float PushBoxAttackSpeed
    {
        get
        {
            return _pushBoxAttackSpeed;
        }
        set
        {
            _pushBoxAttackSpeed = value;
        }
    }
    #endregion
    #region shoot mob speed
    static float _shootMobSpeed = 1.3f;
    public static float rotateSpeed = 0.003f;
    public static float ShootMobSpeed
    {
        get
        {
            return _shootMobSpeed;
        }
        set
        {
            _shootMobSpeed = value;
        }
    }
    #endregion
    #region shoot attack speed

    static float _shootAttackSpeed = 1.0f;
    public static float ShootAttackSpeed
    {
        get
        {
            return _shootAttackSpeed;
        }
        set
        {
            _shootAttackSpeed = value;
        }
    }
    #endregion
    #region move and push box mob speed
    static float _moveAndPushBoxMobSpeed = 1.05f;
    public static float scrollSpeed = 0.003f;
    public static float MoveAndPushBoxMobSpeed
    {
        get
        {
            return _moveAndPushBoxMobSpeed;
        }
        set
        {
            _moveAndPushBoxMobSpeed = value;
        }
    }
    #endregion
    #region default attack speed
    static float _defaultAttackSpeed = 1f;
    public static float DefaultAttackSpeed
    {
        get
        {
            return _defaultAttackSpeed;
        }
        set
        {
            _defaultAttackSpeed = value;
        }
    }
    #endregion
    #region move and push box walk speed
    static float _moveAndPushBoxWalkSpeed = 0.7f;
    public static float MoveAndPushBoxWalkSpeed
    {
        get
        {
            return _moveAndPushBoxWalkSpeed;
        }
        set
        {
            _moveAndPushBoxWalkSpeed = value;
        }
    }
    #endregion
    #region faster state speed
    static float _fasterStateSpeed = 1.4f;
    public static float FasterStateSpeed
    {
        get
        {
            return _fasterStateSpeed;
        }
        set
        {
            _fasterStateSpeed = value;
        }
    }
    #endregion

    /// <summary>
    /// Checks only membership in allUnlockIds; no date or flag is read, so an id still counts as
    /// special after its unlock period has ended.
    /// </summary>
    public static bool IsSpecialCharacter(int _int)
    {
        for (int i = 0; i < allUnlockIds.Length; i++)
        {
            if (allUnlockIds[i] == _int)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Recomputes the unlock flags from the current clock; callers must run this before relying on
    /// IsUnlockedCharacter, and again later if the end date may have passed.
    /// </summary>
    public static void RefreshEventFlags()
    {
        if (timedUnlockIds.Length > 0)
        {
            // TimeSpan.Days truncates toward zero, so the unlock also stays active during the day
            // after the end moment: 15 hours past it the span is -15h, Days is 0, and the flag
            // stays true.
            if ((timedUnlockEndDate - DateTime.Now).Days >= 0)
            {
                timedUnlockActive = true;
            }
            else
            {
                timedUnlockActive = false;
            }
        }
        if (eventUnlockIds.Length > 0)
        {
            // Both event flags are cleared whenever eventUnlockIds is non-empty; no date is
            // compared for them here.
            eventUnlockActive = false;
            secondEventActive = false;
        }
    }
    /// <summary>
    /// Returns true only for an id in a list whose flag is currently set; both checks are linear
    /// scans, and an id in neither list returns false.
    /// </summary>
    public static bool IsUnlockedCharacter(int _Character)
    {
        if (timedUnlockActive)
        {
            for (int i = 0; i < timedUnlockIds.Length; i++)
            {
                if (timedUnlockIds[i] == _Character)
                {
                    return true;
                }
            }
        }
        // Reads secondEventActive, not eventUnlockActive; with the flags as RefreshEventFlags
        // leaves them, ids in eventUnlockIds are not unlocked here.
        if (secondEventActive)
        {
            for (int i = 0; i < eventUnlockIds.Length; i++)
            {
                if (eventUnlockIds[i] == _Character)
                {
                    return true;
                }
            }
        }
        return false;
    }
    /// <summary>
    /// Checks only membership in eventUnlockIds, whatever the event flags say.
    /// </summary>
    public static bool IsEventCharacter(int _Characters)
    {
        for (int i = 0; i < eventUnlockIds.Length; i++)
        {
            if (eventUnlockIds[i] == _Characters)
            {
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// Returns digits least significant first, padded with zeros: 1234 with length 3 gives [4, 3,
    /// 2], and 7 with length 3 gives [7, 0, 0].
    /// </summary>
    public static List<int> GetDigits(int value, int _length)
    {
        return SplitDigits(value, _length, false);
    }
    /// <summary>
    /// Returns the same digits most significant first: 1234 with length 3 gives [2, 3, 4], because
    /// each new digit is inserted at the front.
    /// </summary>
    public static List<int> GetDigitsReversed(int value, int _length)
    {
        return SplitDigits(value, _length, true);
    }
    static List<int> SplitDigits(int _INT, int _length, bool _reversed)
    {
        _listDigit = new List<int>();
        if (_reversed)
        {
            for (int i = 0; i < _length; i++)
            {
                // Digit i is value / 10^i minus value / 10^(i+1) * 10. For 1234 and i = 1 this is
                // 123 - 120 = 3. Power(10, i+1) stays within int range only while i+1 is at most
                // 9, which caps _length at 9.
                _listDigit.Insert(0, (_INT / Power(10, i) - (_INT / Power(10, i + 1) * 10)));
            }
        }
        else
        {
            for (int i = 0; i < _length; i++)
            {
                _listDigit.Add((_INT / Power(10, i) - (_INT / Power(10, i + 1) * 10)));
            }
        }
        return _listDigit;
    }
    /// <summary>
    /// Multiplies _digit by itself _num times, so Power(10, 3) goes 10, 100, 1000. A _num of 0
    /// gives 1, and a negative _num skips the loop and returns _digit.
    /// </summary>
    static int Power(int _digit, int _num)
    {
        if (_num == 0)
        {
            return 1;
        }
        _tmp = _digit;
        for (int i = 1; i < _num; i++)
        {
            _tmp *= _digit;
        }
        return _tmp;
    }
    /// <summary>
    /// Returns a value in [min, max). For min 3 and max 6 the list starts as [3, 4, 5]. When max is
    /// not above min, the list is empty and the final index 0 is out of range.
    /// </summary>
    public static int PickRandomValue(int min, int max)
    {
        int range = max - min;
        int indexs = range;
        int tmpInt;
        List<int> lists = new List<int>();
        for (int i = min; i < max; i++)
        {
            lists.Add(i);
        }
        // Each pass moves a random element from the shrinking front part to the end, so after
        // range passes the list is shuffled; indexs tracks how many unmoved elements remain at the
        // front.
        for (int j = 0; j < range; j++)
        {
            tmpInt = UnityEngine.Random.Range(0, indexs);
            lists.Add(lists[tmpInt]);
            lists.RemoveAt(tmpInt);
            indexs--;
        }
        // UnityEngine.Random.Range with int arguments excludes its upper bound, so every index
        // from 0 to Count - 1 can be chosen.
        return lists[UnityEngine.Random.Range(0, lists.Count)];
    }

    /// <summary>
    /// This walks from the neighbour of thisMAP in one direction and returns the first unit with
    /// userOn &gt; 0. It returns null when it reaches a unit with ground == 1, or when
    /// GetNeighborUnit gives back the same unit, which marks the edge (on the first step too).
    /// </summary>
    public static MapSaveUnit FindOccupiedUnit(MapSaveUnit thisMAP, Direction thisDirec)
    {
        // The search starts at the neighbour; thisMAP itself is never tested for userOn.
        MapSaveUnit _map = GetNeighborUnit(thisMAP, thisDirec);
        if (_map == thisMAP)
        {
            return null;
        }
        // A unit with ground == 1 blocks the walk even if userOn is set on it.
        while (_map.ground != 1)
        {
            if (_map.userOn > 0)
            {
                return _map;
            } else {//빈칸일경우 그위치는 null
                // Advances one unit, so each iteration compares the new neighbour with the unit it
                // came from to detect the edge.
                thisMAP = _map;
                _map = GetNeighborUnit(thisMAP, thisDirec);

                if (_map == thisMAP)//더이상 진행할곳이 없을경우 null 을 반환한다.
                {
                    return null;
                }
            }
        }
        return null;
    }
    public static MapSaveUnit GetNeighborUnit(MapSaveUnit thisMAP, Direction thisDirec)
    {
        // The lookup is made only while the cache is empty.
        if (mapControllder == null)
        {
            mapControllder = (MapData_Controller)UnityEngine.Object.FindObjectOfType(typeof(MapData_Controller));
        }

        // Returning the input unit makes FindOccupiedUnit treat the missing controller as an edge
        // and return null.
        if (mapControllder == null)//still null
        {
            return thisMAP;
        }

        switch (thisDirec)
        {
            case Direction.Left:
                return mapControllder.ShiftUnitLeft(thisMAP, 1);
            case Direction.Right:
                return mapControllder.ShiftUnitRight(thisMAP, 1);
            case Direction.Up:
                return mapControllder.ShiftUnitUp(thisMAP, 1);
            // Any Direction other than Left, Right or Up, including Down, shifts down.
            default:
                return mapControllder.ShiftUnitDown(thisMAP, 1);
        }
    }
    /// <summary>
    /// Only Down uses _thisRate: it is subtracted from the X tilt, so a rate of 10 gives Euler
    /// (-60, 180, 0). A direction outside the four cases leaves the rotation unchanged.
    /// </summary>
    static public void RotateByDirection(Direction _thisDirection, ref Transform thisTransform, float _thisRate)
    {
        switch (_thisDirection)
        {
            case Direction.Right:
                thisTransform.localRotation = Quaternion.Euler(CharacterUnlockRules.rightRotation);
                break;
            case Direction.Left:
                thisTransform.localRotation = Quaternion.Euler(CharacterUnlockRules.leftRotation);
                break;
            case Direction.Up:
                thisTransform.localRotation = Quaternion.Euler(CharacterUnlockRules.upRotation);
                break;
            case Direction.Down:
                thisTransform.localRotation = Quaternion.Euler(CharacterUnlockRules.downRotation + new Vector3(-_thisRate, 0, 0));
                break;
        }
    }
    /// <summary>
    /// Turns the model with the tilted rotations and the shadow with a pure Y rotation (90, -90,
    /// 180 or 0), so the shadow never tilts.
    /// </summary>
    static public void RotateByDirection(Direction _thisDirection, ref Transform thisTransform, ref Transform _shadoww)
    {
        switch (_thisDirection)
        {
            case Direction.Right:
                thisTransform.localRotation = Quaternion.Euler(CharacterUnlockRules.rightRotation);
                _shadoww.localRotation = Quaternion.Euler(new Vector3(0, 90, 0));
                break;
            case Direction.Left:
                thisTransform.localRotation = Quaternion.Euler(CharacterUnlockRules.leftRotation);
                _shadoww.localRotation = Quaternion.Euler(new Vector3(0, -90, 0));
                break;
            case Direction.Up:
                thisTransform.localRotation = Quaternion.Euler(CharacterUnlockRules.upRotation);
                _shadoww.localRotation = Quaternion.Euler(new Vector3(0, 180, 0));
                break;
            case Direction.Down:
                thisTransform.localRotation = Quaternion.Euler(CharacterUnlockRules.downRotation + new Vector3(0, 0, 0));
                _shadoww.localRotation = Quaternion.Euler(Vector3.zero);
                break;
        }
    }
}
