using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using static StageBuilder;

public class StageRules2Tests : StandInFixture
{
    // The player is the given character with the given skill.
    static GamePlayManager Play(Action<MapData> layout, int character = 3, UserSkillType skill = UserSkillType.Fire) =>
        Stage(layout, () => { GameResources.FindCharacter(character)._skillType = skill; MoreResources(character); }, character);

    // The C key, then the skill clip's events as the animator calls them, the last one when the clip ends.
    static void UseSkill()
    {
        // One frame after C the player must be in SkillAction, so a call made while the skill is
        // still cooling down fails here.
        StandIn.PressKey(KeyCode.C);
        StandIn.Step();
        Assert.Equal(CharacterState.SkillAction, Player.State);
        // Sent in the clip's order; ResetAnimation comes last, as at the clip's end.
        foreach (var clipEvent in new[] { "ShowSkillAttack", "DoingSkill", "ResetAnimation" })
            Player.gameObject.SendMessage(clipEvent);
    }

    // Frames, with each mob's attack clip calling its event when it plays.
    static void Frames(int count)
    {
        for (int i = 0; i < count; i++)
        {
            StandIn.Step();
            // Loops over a copy of the list, so changes a sent event makes to it don't disturb the
            // loop; each mob in its Attack state is stopped and given its attack event.
            foreach (var mob in MapData_Controller.Instance.mobs.ToArray())
                if (mob._animator.currentState == "Attack") { mob._animator.Stop(); mob.gameObject.SendMessage("Attack_AnimationEvent"); }
        }
    }

    [Fact]
    public void AFireShotKillsAMobInLineAndTheSkillWaitsForItsCooldown()
    {
        var game = Play(map =>
        {
            // The ladybug's cell is walled above, below and to the right, leaving it open only
            // toward the player's row.
            map.Unit(3, 13).mobSpawn = (int)MobAttackType.Normal;
            foreach (var (r, c) in new[] { (2, 13), (4, 13), (3, 14) }) map.Unit(r, c).ground = 1;
            // A second ladybug penned in far off, so the stage goes on (and no mob comes for the player) after the shot.
            map.Unit(10, 2).mobSpawn = (int)MobAttackType.Normal;
            foreach (var (r, c) in new[] { (9, 2), (11, 2), (10, 1), (10, 3) }) map.Unit(r, c).ground = 1;
        });
        var mob = MapData_Controller.Instance.mobs.Find(m => m.currentMapUnit == At(3, 13));
        // Waits up to 120 frames for the mob to be fully out of its hole before shooting.
        Run(() => mob.HasEmerged && mob._state != MobState.ComeOut, 120);
        Walk(KeyCode.RightArrow, 3, 9);
        UseSkill();
        Run(() => mob._state == MobState.Dead, 60);

        var pad = game.padManager;
        StandIn.Step(9 * 60);
        // Half filled after 9 s (540 frames) puts the whole cooldown near 18 s; a press then
        // leaves the player idle.
        Assert.InRange(pad.button_Skill.fillAmount, 0.45f, 0.55f);
        StandIn.PressKey(KeyCode.C);
        StandIn.Step();
        Assert.Equal(CharacterState.idle, Player.State);
        // A further 9 s and 5 frames fill the button, so UseSkill's SkillAction check passes.
        StandIn.Step(9 * 60 + 5);
        UseSkill();
    }

    [Fact]
    public void ACreateSkillLaysHoneyOnTheCellAhead()
    {
        Play(map => map.Unit(2, 2).mapBox = (int)BoxType.Box_Normal, 70, UserSkillType.Create);
        Walk(KeyCode.RightArrow, 3, 9);
        UseSkill();
        // The honey lands on (3, 10), the cell ahead of the player, who stands on (3, 9) facing
        // right.
        var honey = Assert.Single(MapData_Controller.Instance.groundHoneys);
        Assert.Same(At(3, 10), honey.currentMap);

        // Gone after 7 s with its count; every count is then out for others, and the same object, laid as an item's
        // honey and gone again, puts none of them back.
        StandIn.Step(7 * 60 + 2);
        Assert.Empty(MapData_Controller.Instance.groundHoneys);
        var counts = GameResources.PooledObjects["SkillCounts"];
        while (counts.Count > 0) GameResources.SpawnFromPool("SkillCounts");
        // Spawns until the honey's own object comes out, which shows it went back to the pool.
        while (GameResources.SpawnFromPool("GroundObject") != honey.gameObject) { }
        honey.Activate(GroundObejctType.GroundHoney, At(5, 5), 1f);
        // 62 frames is just past the one second it was given.
        StandIn.Step(62);
        Assert.Empty(MapData_Controller.Instance.groundHoneys);
        Assert.Empty(counts);
    }

    [Fact]
    public void AFireflyShotCostsALifeAFireAntPushesABoxAndMobsTurnAngryAfter55Seconds()
    {
        var game = Play(map =>
        {
            map.Unit(3, 12).mobSpawn = (int)MobAttackType.Shoot;
            foreach (var (r, c) in new[] { (2, 12), (4, 12), (3, 13), (2, 9), (4, 9) }) map.Unit(r, c).ground = 1;
            map.Unit(8, 3).mobSpawn = (int)MobAttackType.MoveAndPushBox;
            map.Unit(8, 4).mapBox = (int)BoxType.Box_Normal;
            foreach (var (r, c) in new[] { (7, 3), (9, 3), (8, 2) }) map.Unit(r, c).ground = 1;
            for (int c = 0; c < 5; c++) map.Unit(11, c).mapBox = (int)BoxType.Box_Normal;
        });
        var firefly = MapData_Controller.Instance.mobs.Find(m => m._info.attackType == MobAttackType.Shoot);
        int frames = 0;
        // Counts frames up to the player's hit, at most 600.
        for (; Player.State != CharacterState.Damage && frames < 600; frames++) Frames(1);
        Assert.Same(At(3, 12), firefly.currentMapUnit); // hit by its shot from four cells off
        // Tops the run up to 600 frames, 10 s in all.
        Frames(600 - frames);
        // One life gone, from 3 to 2.
        Assert.Equal(2, game.scoreManager._life_1p);
        Assert.Equal(0, At(8, 4).mapBox);
        Assert.All(MapData_Controller.Instance.mobs, m => Assert.Equal(MobCondition.Normal, m.CurrentCondition));
        // Keeps further hits from costing lives during the long wait.
        GameManager.Instance.test_NoDie = true;
        frames = 600; // wave time, which stops while the mobs are stunned by the player's fall, reaches 55 s
        // Counting goes on from 600, with a 70 s cap.
        for (; game.mobCondition == MobCondition.Normal && frames < 70 * 60; frames++) Frames(1);
        // Anger must come between 55 s and 60 s; the margin covers the pause while mobs are
        // stunned.
        Assert.InRange(frames, 55 * 60, 60 * 60);
        Frames(2);
        Assert.Equal(MobCondition.Angry, game.mobCondition);
        Assert.Contains(MapData_Controller.Instance.mobs, m => m.CurrentCondition == MobCondition.Angry);
    }

    [Fact]
    public void BrokenBoxesAreCountedFiveLeftAngerTheMobsAndThreeCandiesStartPartyTime()
    {
        var game = Play(map =>
        {
            map.Unit(4, 8).mapBox = (int)BoxType.Box_Jelly; // both pushed against blocked ground: broken
            map.Unit(5, 8).ground = 1;
            map.Unit(2, 8).mapBox = (int)BoxType.Box_Normal;
            map.Unit(1, 8).ground = 1;
            for (int c = 0; c < 5; c++) map.Unit(11, c).mapBox = (int)BoxType.Box_Normal;
            map.Unit(6, 10).mapBox = map.Unit(6, 11).mapBox = map.Unit(4, 12).mapBox = (int)BoxType.Box_Candy;
            map.Unit(7, 12).ground = 1;
            map.Unit(9, 15).mobSpawn = (int)MobAttackType.Normal;
            foreach (var (r, c) in new[] { (8, 15), (10, 15), (9, 14), (9, 16) }) map.Unit(r, c).ground = 1;
        });
        // Pushed down from the spawn at (3, 8), the jelly box is blocked by the ground at (5, 8).
        Push(KeyCode.DownArrow);
        Assert.Equal(0, At(4, 8).mapBox);
        Assert.Equal(1, SaveData.TrophyData.count_BreakJellyBox);
        Assert.Equal(MobCondition.Normal, game.mobCondition);
        Push(KeyCode.UpArrow);
        Assert.Equal(0, At(2, 8).mapBox);
        Assert.Equal(1, SaveData.TrophyData.count_BreakNormalBox);
        Assert.Equal(MobCondition.Angry, game.mobCondition);

        // Ends on (3, 12), above the candy at (4, 12).
        Walk(KeyCode.RightArrow, 3, 9);
        Walk(KeyCode.RightArrow, 3, 10);
        Walk(KeyCode.RightArrow, 3, 11);
        Walk(KeyCode.RightArrow, 3, 12);
        Assert.False(game.isPartyTime);
        // The candy slides down until the ground at (7, 12) stops it at (6, 12), in line with the
        // other two.
        Push(KeyCode.DownArrow);
        Assert.Equal(0, At(6, 10).mapBox + At(6, 11).mapBox + At(6, 12).mapBox); // the line is taken away
        Assert.True(game.isPartyTime);
        Assert.Equal(3000, game.scoreManager.GetScore_1P);
        Assert.Equal(1, SaveData.TrophyData.count_UseCandyBox);
    }

    [Fact]
    public void ARangeSkillKillsAroundAShieldedPlayerAndTheSkillButtonStopsItEarly()
    {
        var game = Stage(map =>
        {
            map.Unit(3, 11).mobSpawn = (int)MobAttackType.Normal;
            foreach (var (r, c) in new[] { (2, 11), (4, 11), (3, 12) }) map.Unit(r, c).ground = 1;
        }, () =>
        {
            GameResources.FindCharacter(3)._skillType = UserSkillType.Range;
            var area = Content.Prefab<BulletUser_Controller>("Bullet_User_3");
            // Its prefab is changed before Pool copies it, so every pooled area takes the change.
            area.isBullet = false; // stays on the player's cell and covers the 3x3 around it
            Pool(area, 2);
            MoreResources(3);
        }, 3);
        var mob = MapData_Controller.Instance.mobs[0];
        Run(() => mob.HasEmerged && mob._state != MobState.ComeOut, 120);
        Walk(KeyCode.RightArrow, 3, 9);
        StandIn.PressKey(KeyCode.C);
        StandIn.Step();
        // ResetAnimation is left out, so the skill stays in DoingSkill until the button stops it.
        Player.gameObject.SendMessage("ShowSkillAttack");
        Player.gameObject.SendMessage("DoingSkill");
        Assert.True(Player.isInvincible);
        // (2, 10) is a corner of the 3x3 around the player's cell (3, 9).
        Assert.Equal(1, At(2, 10).bulletUserOn);
        Run(() => mob._state == MobState.Dead, 200);
        Assert.Equal(CharacterState.DoingSkill, Player.State);

        var button = GameObject.Find("Image_Skill_Normal");
        // A touch that begins and ends on the skill button image.
        StandIn.Touch(new Vector2(1000, 300), TouchPhase.Began, button);
        StandIn.Step(2);
        StandIn.Touch(new Vector2(1000, 300), TouchPhase.Ended, button);
        Assert.Equal(CharacterState.SkillStop, Player.State);
        Assert.False(Player.isInvincible);
        Assert.Empty(MapData_Controller.Instance.userBullets);
        Assert.Equal(0, At(2, 10).bulletUserOn);
    }

    [Fact]
    public void AMobsSearchFromAnEdgeCellFindsNoOneBeyondTheEdge()
    {
        Stage(map =>
        {
            // Clears the default spawn, so (0, 8) is the only spawn cell.
            map.Unit(3, 8).userSpawn = 0;
            map.Unit(0, 8).userSpawn = 1; // the player on the top row
            map.Unit(2, 2).mapBox = (int)BoxType.Box_Normal;
        }, () => { });
        Assert.Equal(1, At(0, 8).userOn);
        Assert.Same(At(0, 8), CharacterUnlockRules.FindOccupiedUnit(At(3, 8), Direction.Up));
        // From the top row, looking upward gives null rather than a cell off the map.
        Assert.Null(CharacterUnlockRules.FindOccupiedUnit(At(0, 8), Direction.Up));
    }

    [Fact]
    public void AStageWhoseSavedCharacterIsMissingStartsWithCharacter0()
    {
        // The saved choice names a character that isn't here (as a cloud save from another device may); a mob, and no
        // box before the player's row.
        Stage(map =>
        {
            map.Unit(4, 8).mapBox = (int)BoxType.Box_Normal;
            map.Unit(7, 8).mobSpawn = (int)MobAttackType.Normal;
        }, () => SaveData.SelectedCharacter = 5);
        Assert.Equal(0, SaveData.SelectedCharacter);
        Assert.Equal(0, Player._characterNumber);
        Assert.Same(At(3, 8), Player.currentMapUnit);
        Assert.Single(MapData_Controller.Instance.boxes);
        Assert.Single(MapData_Controller.Instance.mobs);
    }

    [Fact]
    public void AStagBeetleAttackOfThreeTilesSweepsEachInTurn()
    {
        Stage(map => map.Unit(2, 2).mapBox = (int)BoxType.Box_Normal, () => { });
        var attack = GameResources.SpawnFromPool("StagBeetleAttackMachine").GetComponent<StagBeetleAttackMachine>();
        // Three tiles rightward from (3, 10); column 13 is watched to show that nothing goes past
        // the third.
        attack.StartAttack(3, Direction.Right, At(3, 10));
        var hit = new List<int>();
        // Records each column the first time it is marked, so the list shows both the order and
        // the reach.
        for (int i = 0; i < 60; i++, StandIn.Step())
            for (int c = 10; c < 14; c++)
                if (At(3, c).stagbeetleAttackOn > 0 && !hit.Contains(c)) hit.Add(c);
        Assert.Equal(new[] { 10, 11, 12 }, hit);
    }

    static void MoreResources(int character)
    {
        // Pools two copies of the character's user bullet.
        Pool(Content.Prefab<BulletUser_Controller>("Bullet_User_" + character), 2);
    }
}
