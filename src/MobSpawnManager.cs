/*
 * Runs timed waves. While isStart is set, Update adds frame time and calls NextWave every 60
 * seconds. NextWave reports and shows the wave number. From wave 2 it fills the map with boxes
 * laid out from a random page prefab and, on midpoint waves, tops candy boxes back up to three. It
 * then spawns the wave's mobs and releases reserved mobs. The private fields at the end are
 * working values for one spawn pass, and each pass resets or reassigns them.
 */
using System.Collections.Generic;
using UnityEngine;

public class MobSpawnManager : MonoBehaviour {
    public int waveCount;
    public bool isStart;
    public float _time;
    readonly string normalBoxName = "Box_Normal";
    readonly string candyBoxName = "Box_Candy";
    readonly string itemBoxName = "Box_Item";
    readonly string bombBoxName = "Box_Bomb";
    readonly string jellyBoxName = "Box_Jelly";
    /// <summary>
    /// Pads the page index to three digits, for example 7 becomes "bb_007".
    /// </summary>
    readonly string pageNameFormat = "bb_{0:000}";
    float waveInterval = 60f;
    /// <summary>
    /// SpawnWaveMobs sets this to 1 on every wave, so table counts are used unscaled.
    /// </summary>
    float mobMultiplier;
    void Update() {
        if (isStart) {
            _time += Time.deltaTime;
            if (_time >= waveInterval) {
                // Setting the timer to zero, rather than subtracting the interval, drops any
                // overshoot from the frame that crossed 60 seconds.
                _time = 0f;
                NextWave();
            }
        }
    }
    /// <summary>
    /// Ignored while waves are running. A fresh start resets the count to 0 and primes the timer at
    /// 59 seconds, so wave 1 fires about one second later.
    /// </summary>
    public void StartWaves() {
        if (!isStart) {
            waveCount = 0;
            isStart = true;
            _time = (waveInterval - 1f);
        }
    }
    /// <summary>
    /// The count and timer are kept, but a later StartWaves resets both.
    /// </summary>
    public void StopWaves() {
        if (isStart) {
            isStart = false;
        }
    }
    /// <summary>
    /// Makes the next Update fire a wave. While stopped it has no lasting effect, because
    /// StartWaves overwrites the timer.
    /// </summary>
    public void FastForwardToWave() {
        if (_time < waveInterval) {
            _time = waveInterval;
        }
    }
    void NextWave() {
        ++waveCount;
        SaveData.ReportWave(waveCount);
        GamePlayManager.Instance.ShowWaveNumber(waveCount);
        // Wave 1 brings only mobs; boxes start on wave 2.
        if (waveCount > 1) {
            SpawnBoxesOnPage();
            if (IsWaveMidpoint()) {
                // Tops up to three candy boxes. One existing gives two to spawn; three or more
                // gives none.
                var missingCandyBoxes = (3 - MapData_Controller.Instance.boxes.FindAll(
                    x => {
                        return x._type == BoxType.Box_Candy;
                    }).Count);
                if (missingCandyBoxes > 0) {
                    SpawnCandyBoxes(missingCandyBoxes);
                }
            }
        }
        SpawnWaveMobs();
        MapData_Controller.Instance.ReleaseAllReserveMobs();
        GamePlayManager.Instance.FinishInfinityWave();
    }
    public bool IsWaveMidpoint() {
        // True on waves 5, 15, 25 and so on.
        if (waveCount % 10 == 5) {
            return true;
        }
        return false;
    }
    void SpawnCandyBoxes(int count) {
        // The loop uses the returned list's own count, so it places one box per unit handed back.
        List<MapSaveUnit> units = MapData_Controller.Instance.PickBoxUnits(count, true);
        for (int i = 0; i < units.Count; ++i) {
            var boxObject = GameResources.SpawnFromPool(candyBoxName);
            boxObject.transform.parent = MapData_Controller.Instance.boxesParent.transform;
            // Boxes sit 0.6 below the unit position, in the local space of boxesParent.
            boxObject.transform.localPosition = (units[i].position + new Vector3(
                0f,
                -0.6f,
                0f));
            boxObject.SetActive(true);
            var controller = boxObject.GetComponent<Box_Controller>();
            MapData_Controller.Instance.boxes.Add(controller);
            controller.RespawnOnMap(units[i]);
        }
        units.Clear();
        units = null;
    }
    public void SpawnBoxesOnPage() {
        // The integer Random.Range excludes its upper bound, so pages bb_001 through bb_173 can be
        // picked.
        pageIndex = Random.Range(1, 174);
        pageName = string.Format(pageNameFormat, pageIndex);
        pagePrefab = GameResources.GetMapPrefab(pageName);
        List<MapSaveUnit> units = new List<MapSaveUnit>();
        // If the prefab is missing, units stays empty: every typed loop breaks on its first check
        // and the normal-box loop does nothing, so this wave gets no boxes.
        if (pagePrefab != null) {
            pageData = pagePrefab.GetComponent<MapData>();
            // FindLooseBoxUnits is given a clone of the page's MapData rather than the prefab's
            // own component.
            pageData = pageData.Clone();
            units = MapData_Controller.Instance.FindLooseBoxUnits(pageData, 100);
            pageData = null;
            pagePrefab = null;
        }
        itemBoxCount = 0;
        bombBoxCount = 0;
        jellyBoxCount = 0;
        if (GamePlayManager.Instance._gameMode == GameMode.InfinityMode) {
            // Each special type aims at a random 0 to 2 minus the boxes of that type already on
            // the map. For example, a roll of 2 with one item box present gives one attempt. A
            // zero or negative result means no attempts. Outside infinity mode only normal boxes
            // are placed.
            itemBoxCount = (Random.Range(0, 3) - MapData_Controller.Instance.boxes.FindAll(
                x => {
                    return x._type == BoxType.Box_Item;
                }).Count);
            bombBoxCount = (Random.Range(0, 3) - MapData_Controller.Instance.boxes.FindAll(
                x => {
                    return x._type == BoxType.Box_Bomb;
                }).Count);
            jellyBoxCount = (Random.Range(0, 3) - MapData_Controller.Instance.boxes.FindAll(
                x => {
                    return x._type == BoxType.Box_Jelly;
                }).Count);
        }
        bool nearUser = false;
        // Each pass is one attempt, not a guaranteed box. A random unit that is taken or next to a
        // user is skipped without retry, so fewer boxes than the count may appear. The Find check
        // ends the loop early once no free unit is left.
        for (int j = 0; j < itemBoxCount; ++j) {
            if (units.Find(
                x => {
                    return ((x.mapBox == 0) && ((x.userOn == 0) && (x.mobOn == 0)));
                }) == null) {
                break;
            }
            nearUser = false;
            // units cannot be empty here, since the Find above just found a free unit in it.
            currentUnit = units[Random.Range(0, units.Count)];
            // An item box may also go on a unit holding item 12, and that item is released when the
            // box is placed. Bomb and jelly boxes need no item condition.
            if (((currentUnit.mapBox == 0) && ((currentUnit.userOn == 0) && (currentUnit.mobOn == 0))) && ((currentUnit.itemOn == 0) || (
                currentUnit.itemOn == (int)ItemType.Item_Bonus))) {
                // Placement is refused if any unit returned around this one, with range argument
                // 1, has a user on it.
                surroundingUnits = MapData_Controller.Instance.GetSurroundingUnits(currentUnit, 1);
                for (int k = 0; k < surroundingUnits.Count; ++k) {
                    if (surroundingUnits[k].userOn > 0) {
                        nearUser = true;
                    }
                }
                if (!nearUser) {
                    if (currentUnit.itemOn == (int)ItemType.Item_Bonus) {
                        // The bonus item on the unit is released first, so the box does not share
                        // the unit with it.
                        MapData_Controller.Instance.FindBonusItemAt(currentUnit).ReleaseObject();
                    }
                    boxObject = GameResources.SpawnFromPool(itemBoxName);
                    boxObject.transform.parent = MapData_Controller.Instance.boxesParent.transform;
                    boxObject.transform.localPosition = (currentUnit.position + new Vector3(
                        0f,
                        -0.6f,
                        0f));
                    boxObject.SetActive(true);
                    boxController = boxObject.GetComponent<Box_Controller>();
                    MapData_Controller.Instance.boxes.Add(boxController);
                    boxController.RespawnOnMap(currentUnit);
                }
            }
            currentUnit = null;
        }
        // Same pattern as the item boxes, except the target unit must hold no item condition
        // beyond being free.
        for (int l = 0; l < bombBoxCount; ++l) {
            if (units.Find(
                x => {
                    return ((x.mapBox == 0) && ((x.userOn == 0) && (x.mobOn == 0)));
                }) == null) {
                break;
            }
            nearUser = false;
            currentUnit = units[Random.Range(0, units.Count)];
            if ((currentUnit.mapBox == 0) && ((currentUnit.userOn == 0) && (currentUnit.mobOn == 0))) {
                surroundingUnits = MapData_Controller.Instance.GetSurroundingUnits(currentUnit, 1);
                for (int m = 0; m < surroundingUnits.Count; ++m) {
                    if (surroundingUnits[m].userOn > 0) {
                        nearUser = true;
                    }
                }
                if (!nearUser) {
                    boxObject = GameResources.SpawnFromPool(bombBoxName);
                    boxObject.transform.parent = MapData_Controller.Instance.boxesParent.transform;
                    boxObject.transform.localPosition = (currentUnit.position + new Vector3(
                        0f,
                        -0.6f,
                        0f));
                    boxObject.SetActive(true);
                    boxController = boxObject.GetComponent<Box_Controller>();
                    MapData_Controller.Instance.boxes.Add(boxController);
                    boxController.RespawnOnMap(currentUnit);
                }
            }
            currentUnit = null;
        }
        // Same single-attempt pattern again, for jelly boxes.
        for (int j = 0; j < jellyBoxCount; ++j) {
            if (units.Find(
                x => {
                    return ((x.mapBox == 0) && ((x.userOn == 0) && (x.mobOn == 0)));
                }) == null) {
                break;
            }
            nearUser = false;
            currentUnit = units[Random.Range(0, units.Count)];
            if ((currentUnit.mapBox == 0) && ((currentUnit.userOn == 0) && (currentUnit.mobOn == 0))) {
                surroundingUnits = MapData_Controller.Instance.GetSurroundingUnits(currentUnit, 1);
                for (int n = 0; n < surroundingUnits.Count; ++n) {
                    if (surroundingUnits[n].userOn > 0) {
                        nearUser = true;
                    }
                }
                if (!nearUser) {
                    boxObject = GameResources.SpawnFromPool(jellyBoxName);
                    boxObject.transform.parent = MapData_Controller.Instance.boxesParent.transform;
                    boxObject.transform.localPosition = (currentUnit.position + new Vector3(
                        0f,
                        -0.6f,
                        0f));
                    boxObject.SetActive(true);
                    boxController = boxObject.GetComponent<Box_Controller>();
                    MapData_Controller.Instance.boxes.Add(boxController);
                    boxController.RespawnOnMap(currentUnit);
                }
            }
            currentUnit = null;
        }
        // Normal boxes need no roll: every remaining unit with no box, user or mob on it, and no
        // user beside it, gets one. The special boxes placed above come first.
        for (int u = 0; u < units.Count; ++u) {
            if (((units[u].mapBox > 0) || (units[u].userOn > 0)) || (units[u].mobOn > 0)) {
                continue;
            }
            nearUser = false;
            surroundingUnits = MapData_Controller.Instance.GetSurroundingUnits(units[u], 1);
            for (int s = 0; s < surroundingUnits.Count; ++s) {
                if (surroundingUnits[s].userOn > 0) {
                    nearUser = true;
                }
            }
            if (!nearUser) {
                boxObject = GameResources.SpawnFromPool(normalBoxName);
                boxObject.transform.parent = MapData_Controller.Instance.boxesParent.transform;
                boxObject.transform.localPosition = (units[u].position + new Vector3(
                    0f,
                    -0.6f,
                    0f));
                boxObject.SetActive(true);
                boxController = boxObject.GetComponent<Box_Controller>();
                MapData_Controller.Instance.boxes.Add(boxController);
                boxController.RespawnOnMap(units[u]);
            }
        }
        // The list and box references are dropped so no object is held between waves.
        units.Clear();
        units = null;
        boxController = null;
        boxObject = null;
    }
    void SpawnWaveMobs() {
        waveMobCount = 0;
        mobMultiplier = 1f;
        // Waves past 100 reuse row 99, the last row of the table.
        tableRow = waveCount - 1;
        if (tableRow > 99) {
            tableRow = 99;
        }
        // Columns 0 to 3 give the counts for Normal, PushBox, Shoot and MoveAndPushBox mobs, and
        // the cast to int truncates any fraction.
        int count = (int)(GameConfig.MobCountTable[tableRow, 0] * mobMultiplier);
        waveMobCount += count;
        MapData_Controller.Instance.SpawnMobBatch(MobAttackType.Normal, count);
        count = (int)(GameConfig.MobCountTable[tableRow, 1] * mobMultiplier);
        waveMobCount += count;
        MapData_Controller.Instance.SpawnMobBatch(MobAttackType.PushBox, count);
        count = (int)(GameConfig.MobCountTable[tableRow, 2] * mobMultiplier);
        waveMobCount += count;
        MapData_Controller.Instance.SpawnMobBatch(MobAttackType.Shoot, count);
        count = (int)(GameConfig.MobCountTable[tableRow, 3] * mobMultiplier);
        waveMobCount += count;
        MapData_Controller.Instance.SpawnMobBatch(MobAttackType.MoveAndPushBox, count);
        if (waveCount > 100) {
            tableRow = waveCount - 100;
            // Past wave 100, extra mobs grow by one every five waves. Wave 101 and wave 105 give
            // 1, and wave 106 gives 2, as (6 - 1) / 5 + 1.
            count = (tableRow - 1) / 5 + 1;
            for (int i = 0; i < (int)(count * mobMultiplier); ++i) {
                // Each extra mob takes an attack type cast from a random integer from 1 to 4.
                MapData_Controller.Instance.SpawnMobBatch((MobAttackType)Random.Range(1, 5), 1);
            }
        }
        GamePlayManager.Instance.UpdateMobCountUi(1);
    }
    int waveMobCount;
    int tableRow;
    int pageIndex;
    int itemBoxCount;
    int bombBoxCount;
    int jellyBoxCount;
    string pageName;
    /// <summary>
    /// The working fields below are used during SpawnBoxesOnPage. surroundingUnits is replaced by
    /// each GetSurroundingUnits call.
    /// </summary>
    MapSaveUnit currentUnit;
    List<MapSaveUnit> surroundingUnits = new List<MapSaveUnit>();
    GameObject pagePrefab;
    MapData pageData;
    GameObject boxObject;
    Box_Controller boxController;
}
