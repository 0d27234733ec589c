using System;
using UnityEngine;
using Xunit;
using static StageBuilder;

public class StageRulesTests : StandInFixture
{
    static GamePlayManager Play(Action<MapData> layout) => Stage(layout, () => { });

    static Mob_Controller MobAt(int row, int col) => MapData_Controller.Instance.FindMobAt(At(row, col));

    // Blocked ground on the four sides of a cell, so the mob spawned there stays put.
    static void Pen(MapData map, int row, int col)
    {
        map.Unit(row, col).mobSpawn = (int)MobAttackType.Normal;
        foreach (var (r, c) in new[] { (row - 1, col), (row + 1, col), (row, col - 1), (row, col + 1) })
            if (map.Unit(r, c).mobSpawn == 0 && map.Unit(r, c).userSpawn == 0) map.Unit(r, c).ground = 1;
    }

    // An item dropped on a cell, as a broken item box drops it.
    static void Item(string key, int row, int col)
    {
        var item = GameResources.SpawnFromPool(key).GetComponent<Item_Controller>();
        item.transform.position = At(row, col).position + new Vector3(-0.5f, -0.5f, -0.5f);
        item.Initialize(At(row, col));
        MapData_Controller.Instance.items.Add(item);
    }

    // A balloon that floats onto the player's cell, launched as Spawn_Controller launches them.
    static void Balloon(string key, ItemType type)
    {
        var unit = Player.currentMapUnit;
        var balloon = GameResources.SpawnFromPool(key).GetComponent<MoveItem_Controller>();
        balloon.Initialize(unit, Direction.Right, unit.position + new Vector3(-1, 1, 0));
        balloon._type = type;
        if (type <= ItemType.Item_Extra_A) balloon.RefreshSprite();
        MapData_Controller.Instance.items.Add(balloon);
        StandIn.Step(40);
    }

    [Fact]
    public void ASlidingBoxCrushesTheMobsOnItsPathWithComboScore()
    {
        var game = Play(map =>
        {
            map.Unit(4, 8).mapBox = (int)BoxType.Box_Normal;
            map.Unit(6, 8).mobSpawn = (int)MobAttackType.Normal;
            map.Unit(8, 8).mobSpawn = (int)MobAttackType.Normal;
            map.Unit(2, 2).mapBox = (int)BoxType.Box_Normal;
        });
        StandIn.PressKey(KeyCode.X);
        StandIn.Step(60);
        Assert.Equal(100 * 1 + 100 * 2, game.scoreManager.GetScore_1P);
        Assert.Equal(2, SaveData.TrophyData.count_KillMobs);
        Assert.Equal(2, SaveData.TrophyData.count_KillLadyBug);
        Assert.Equal((int)BoxType.Box_Normal, At(11, 8).mapBox);
        Assert.Equal(0, At(4, 8).mapBox);
        // A combo of two sends a score balloon off from where the box stopped.
        Assert.Contains(MapData_Controller.Instance.items, i => i._type == ItemType.Item_Balloon_Score && i._score == 2000);
    }

    [Fact]
    public void ABombBlastReachesTwoCellsAndSetsOffTheBombsInIt()
    {
        var game = Play(map =>
        {
            map.Unit(4, 8).mapBox = (int)BoxType.Box_Bomb; // pushed against blocked ground: its fuse is lit
            map.Unit(5, 8).ground = 1;
            map.Unit(2, 10).mapBox = (int)BoxType.Box_Bomb; // inside the first blast
            Pen(map, 6, 10); // inside the first blast
            Pen(map, 1, 12); // inside the second blast only
            Pen(map, 1, 14); // outside both
        });
        StandIn.PressKey(KeyCode.X);
        StandIn.Step(30);
        Assert.NotNull(MobAt(6, 10));
        Assert.Equal((int)BoxType.Box_Bomb, At(4, 8).mapBox);
        StandIn.Step(40);
        Assert.Null(MobAt(6, 10));
        Assert.Equal(0, At(4, 8).mapBox);
        Assert.NotNull(MobAt(1, 12));
        Assert.Equal((int)BoxType.Box_Bomb, At(2, 10).mapBox);
        StandIn.Step(70);
        Assert.Null(MobAt(1, 12));
        Assert.Equal(0, At(2, 10).mapBox);
        Assert.NotNull(MobAt(1, 14));
        Assert.Equal(2, SaveData.TrophyData.count_UseBomb);
        // Each blast kills one mob; with no box left the stage gives its all-boxes bonus and party time.
        Assert.Equal(100 + 100 + 5000, game.scoreManager.GetScore_1P);
        Assert.True(game.isAllBoxBroken);
        Assert.True(game.isPartyTime);
    }

    [Fact]
    public void EachItemGivesItsEffectToThePlayerWhoTakesIt()
    {
        var game = Play(map =>
        {
            map.Unit(4, 9).mapBox = (int)BoxType.Box_Normal;
            map.Unit(5, 9).mapBox = (int)BoxType.Box_Normal;
            map.Unit(7, 11).mobSpawn = (int)MobAttackType.Normal;
        });
        Item("Item_Power", 3, 9);
        Item("Item_Stun", 3, 10);
        Item("Item_Honey", 3, 11);
        Item("Item_BonusMaker", 3, 12);
        var mob = MapData_Controller.Instance.mobs[0];

        // Power: a push on a blocked box carries on into the box in front of it.
        Walk(KeyCode.RightArrow, 3, 9);
        Push(KeyCode.DownArrow);
        Assert.Equal(0, At(4, 9).mapBox);
        Assert.Equal((int)BoxType.Box_Normal, At(11, 9).mapBox);

        // Stun: every mob stunned; the use counted.
        Walk(KeyCode.RightArrow, 3, 10);
        Assert.Equal(MobCondition.Stun, mob.CurrentCondition);
        Assert.Equal(1, SaveData.TrophyData.count_UseStun);

        // Honey: laid where it was taken, and the mob heads for it.
        Walk(KeyCode.RightArrow, 3, 11);
        var honey = Assert.Single(MapData_Controller.Instance.groundHoneys);
        Assert.Same(At(3, 11), honey.currentMap);

        // BonusMaker: bonus time, with a bonus item on every free cell.
        Walk(KeyCode.RightArrow, 3, 12);
        Assert.True(game.isBonusTime);
        Assert.Equal((int)ItemType.Item_Bonus, At(0, 0).itemOn);
        Assert.Equal((int)ItemType.Item_Bonus, At(11, 17).itemOn);
        Assert.Equal(4 * 100, game.scoreManager.GetScore_1P);

        Run(() => At(3, 11).mobOn > 0, 600);
        Assert.NotEqual(MobCondition.Stun, mob.CurrentCondition);
    }

    [Fact]
    public void ABoxStoppingAtTheEdgeLeavesABoxItsBlockedPowerPushSentOffAlone()
    {
        Play(map =>
        {
            map.Unit(3, 8).userSpawn = 0;
            map.Unit(2, 0).userSpawn = 1;
            map.Unit(1, 1).mapBox = (int)BoxType.Box_Candy;
            map.Unit(1, 2).mapBox = (int)BoxType.Box_Normal;
            Pen(map, 8, 3);
        });
        Item("Item_Power", 1, 0);
        Walk(KeyCode.UpArrow, 1, 0);
        // The candy is blocked by the box behind it, so the power push sends that box off along the row.
        Push(KeyCode.RightArrow, 2);
        Walk(KeyCode.DownArrow, 2, 0);
        Walk(KeyCode.RightArrow, 2, 1);
        // The candy goes up to the map's edge while that box is still on its way.
        Push(KeyCode.UpArrow, 60);
        Assert.Equal((int)BoxType.Box_Candy, At(0, 1).mapBox);
        Assert.Equal((int)BoxType.Box_Normal, At(1, 17).mapBox);
    }

    [Fact]
    public void ACandyBoxThatMeetsAMovingBoxScoresItsCrushedMobOnce()
    {
        var game = Play(map =>
        {
            map.Unit(3, 9).mapBox = (int)BoxType.Box_Candy;
            map.Unit(3, 10).mobSpawn = (int)MobAttackType.Normal;
            map.Unit(3, 15).mapBox = (int)BoxType.Box_Normal;
            Pen(map, 8, 3);
        });
        // The candy crushes the ladybug in its hole and meets the box further along the row, which a fire ant pushes
        // the other way at the same time.
        Push(KeyCode.RightArrow, 0);
        MapData_Controller.Instance.PushBoxAt(At(3, 15), Direction.Left, 3, false);
        StandIn.Step(60);
        Assert.Equal(100, game.scoreManager.GetScore_1P);
        Assert.Equal(1, SaveData.TrophyData.count_KillMobs);
    }

    [Fact]
    public void TheFiveLettersGiveALife()
    {
        var game = Play(map => Pen(map, 8, 3));
        foreach (var letter in new[] { ItemType.Item_Extra_E, ItemType.Item_Extra_X, ItemType.Item_Extra_T, ItemType.Item_Extra_R, ItemType.Item_Extra_E })
            Balloon("Extra_Balloon", letter);
        Assert.Equal(3, game.scoreManager._life_1p);
        Balloon("Extra_Balloon", ItemType.Item_Extra_A);
        Assert.Equal(4, game.scoreManager._life_1p);
        Assert.DoesNotContain(true, game.scoreManager._extra_1p.Values);
        Assert.Equal(6, SaveData.TrophyData.count_EatEXTRABalloon);
        Assert.Equal(1, SaveData.TrophyData.count_MakeEXTRA);
    }

    [Fact]
    public void AWaterBalloonLeavesAnObstacleAroundWhereItBurst()
    {
        Play(map => Pen(map, 8, 3));
        Balloon("Item_Balloon_Water", ItemType.Item_Balloon_Water);
        for (int r = 2; r <= 4; r++)
            for (int c = 7; c <= 9; c++)
                Assert.Equal(1, At(r, c).obstacle);
        Assert.Equal(0, At(5, 8).obstacle);
        Assert.Equal(1, SaveData.TrophyData.count_UseWaterBalloon);
        StandIn.Step(600);
        Assert.Equal(0, At(3, 8).obstacle);
        Assert.Empty(MapData_Controller.Instance.obstacles);
    }

    [Fact]
    public void ThePathFinderStepsAroundABoxAndFindsNoneWhenWalledIn()
    {
        Play(map =>
        {
            map.Unit(6, 5).mapBox = (int)BoxType.Box_Normal;
            foreach (var (r, c) in new[] { (8, 14), (10, 14), (9, 13), (9, 15) }) map.Unit(r, c).mapBox = (int)BoxType.Box_Normal;
            Pen(map, 1, 1);
        });
        var finder = new PathFinder();
        var first = finder.FindPath(At(6, 4), At(6, 7), Direction.None);
        Assert.True(first == Direction.Up || first == Direction.Down);
        int steps = 0;
        for (var unit = At(6, 4); unit != At(6, 7) && steps < 20; steps++)
            unit = CharacterUnlockRules.GetNeighborUnit(unit, finder.FindPath(unit, At(6, 7), Direction.None));
        Assert.Equal(5, steps);
        Assert.Equal(Direction.None, finder.FindPath(At(9, 14), At(3, 8), Direction.None));
    }

    [Fact]
    public void AMobTouchCostsALifeThePlayerComesBackAndTheLastLifeIsTheEnd()
    {
        // The player and a ladybug shut in two cells side by side.
        var game = Play(map => { Pen(map, 3, 9); foreach (var (r, c) in new[] { (2, 8), (4, 8), (3, 7) }) map.Unit(r, c).ground = 1; });
        var mob = MapData_Controller.Instance.mobs[0];
        Run(() => mob.HasEmerged && mob._state != MobState.ComeOut, 120); // out of its hole (walking onto a rising mob sends it back)
        StandIn.HoldKey(KeyCode.RightArrow);
        Run(() => Player.State == CharacterState.Damage, 300);
        StandIn.ReleaseKey(KeyCode.RightArrow);
        Assert.Equal(3, game.scoreManager._life_1p);
        Run(() => Player.State == CharacterState.idle, 300);
        Assert.Equal(2, game.scoreManager._life_1p);
        Assert.Same(At(3, 8), Player.currentMapUnit);
        Assert.True(Player.isInvincible);

        // The test setting keeps the player alive on the mob's cell.
        GameManager.Instance.test_NoDie = true;
        Run(() => !Player.isInvincible, 300);
        StandIn.HoldKey(KeyCode.RightArrow);
        Run(() => Player.currentMapUnit.mobOn > 0, 120);
        StandIn.ReleaseKey(KeyCode.RightArrow);
        StandIn.Step(30);
        Assert.NotEqual(CharacterState.Damage, Player.State);
        Assert.Equal(2, game.scoreManager._life_1p);

        GameManager.Instance.test_NoDie = false;
        game.scoreManager._life_1p = 1;
        Run(() => Player.State == CharacterState.Dead, 300);
        Assert.Equal(0, game.scoreManager._life_1p);
        Run(() => game.State == GameState.Game_Continue, 60);
    }

    [Fact]
    public void BonusLivesComeAt10000PointsAndThenEvery40000()
    {
        var game = Play(map => Pen(map, 8, 3));
        for (int c = 9; c <= 12; c++) Item("Item_Bonus", 3, c);
        game.scoreManager.AddScore(1, 9950);
        Walk(KeyCode.RightArrow, 3, 9);
        Assert.Equal(4, game.scoreManager._life_1p);
        Walk(KeyCode.RightArrow, 3, 10);
        Assert.Equal(4, game.scoreManager._life_1p);
        game.scoreManager.AddScore(1, 29800);
        Walk(KeyCode.RightArrow, 3, 11);
        Assert.Equal(40050, game.scoreManager.GetScore_1P);
        Assert.Equal(5, game.scoreManager._life_1p);
        game.scoreManager.AddScore(1, 39900);
        Walk(KeyCode.RightArrow, 3, 12);
        Assert.Equal(6, game.scoreManager._life_1p);
    }
}
