/*
 * Checks the map editor tool and the map data it edits. The constructor builds a tool with one
 * parent object per kind, plus a grid holding two boxes, a player spawn, a ladybug spawn and two
 * non-default grounds, and xUnit runs it again for each test. LoadMap must turn the cells into
 * scene objects that can be found again by cell, and ClearBoxes must empty both the box objects
 * and the cells' box values. CalculateBounds and Clone work on the data alone, and SetCurrentCell
 * is tried after LoadMap.
 */
using UnityEngine;
using Xunit;

public class MapToolTests : StandInFixture
{
    readonly MapTool tool;
    readonly MapData map;

    // The editor's scene holds the tool with its parents, and its asset database the prefabs that LoadMap loads (the host's content).
    public MapToolTests()
    {
        // The four parent objects are assigned by hand; the first test reads back the child counts
        // of boxesParent and usersParent.
        tool = new GameObject("MapTool").AddComponent<MapTool>();
        tool.boxesParent = new GameObject("Boxes");
        tool.usersParent = new GameObject("Users");
        tool.mobsParent = new GameObject("Mobs");
        tool.groundsParent = new GameObject("Grounds");
        Content.Register(new[] { 0 });
        // The stand-in wakes the clones (the editor does not): a ladybug's Awake reads its texture.
        GameResources.LadyBugTextures = new Texture[5];

        map = new GameObject("Map").AddComponent<MapData>();
        map.CreateGrid();
        // Box values 1 and 2 come back as Box_Normal and Box_Candy. Ground 2 at (1, 1) and ground
        // 1 at (10, 16) differ from the 0 every other cell keeps, and the first test tells them
        // apart by material and by name.
        Unit(2, 3).mapBox = 1;
        Unit(4, 5).mapBox = 2;
        Unit(6, 7).userSpawn = 1;
        Unit(8, 9).mobSpawn = 1;
        Unit(1, 1).ground = 2;
        Unit(10, 16).ground = 1;
    }

    /// <summary>
    /// Row first, then column, into the grid CreateGrid built: 12 rows of 18 units, as the 12 * 18
    /// ground count shows.
    /// </summary>
    MapSaveUnit Unit(int row, int column) => map.mapSaveUnitRows[row].mapSaveUnits[column];

    [Fact]
    public void LoadMapShowsEachKindAtItsCellAndClearBoxesRemovesTheBoxes()
    {
        tool.LoadMap(map);

        Assert.Equal("Box_Normal", tool.FindBoxAt(Unit(2, 3)).name);
        Assert.Equal("Box_Candy", tool.FindBoxAt(Unit(4, 5)).name);
        Assert.Equal(2, tool.boxesParent.transform.childCount);
        Assert.Equal(tool.users[0], tool.FindUserAt(Unit(6, 7)));
        Assert.Equal(tool.mobs[0], tool.FindMobAt(Unit(8, 9)));
        Assert.Single(tool.users);
        Assert.Single(tool.mobs);
        // Cells map to local positions as x = column - 8 and z = 6 - row, so (1, 1) lands at (-7,
        // 0, 5); the bounds below use the same axes.
        Assert.Equal(new Vector3(-7f, 0f, 5f), tool.FindGroundAt(Unit(1, 1)).transform.localPosition);
        Assert.Equal("Ground_Inside_2", tool.FindGroundAt(Unit(1, 1)).GetComponent<MeshRenderer>().sharedMaterial.name);
        Assert.Equal("MapTool_Ground_Inside", tool.FindGroundAt(Unit(0, 0)).GetComponent<MeshRenderer>().sharedMaterial.name);
        Assert.Equal("Ground_Outside_Quad", tool.FindGroundAt(Unit(10, 16)).name);
        // A ground object exists for every cell, ground 0 included, so 12 rows times 18 columns
        // gives 216.
        Assert.Equal(12 * 18, tool.grounds.Count);

        // ClearBoxes removes the box objects and zeroes the cells' mapBox, while spawns and their
        // objects stay.
        tool.ClearBoxes();

        Assert.Equal(0, tool.boxesParent.transform.childCount);
        Assert.Null(tool.FindBoxAt(Unit(2, 3)));
        Assert.Equal(0, Unit(2, 3).mapBox + Unit(4, 5).mapBox);
        Assert.Equal(1, Unit(6, 7).userSpawn);
        Assert.Equal(1, tool.usersParent.transform.childCount);
    }

    [Fact]
    public void CalculateBoundsSpansTheGroundTilesOnly()
    {
        // Holes along the last column and the top row shrink the bounds by one on those sides.
        for (int i = 0; i < 12; i++) Unit(i, 17).ground = 1;
        for (int j = 0; j < 18; j++) Unit(0, j).ground = 1;

        map.CalculateBounds();

        // With no holes the bounds are -8..9 wide and -5..6 high (see the Clone test). Ground 1,
        // the value that drew an outside quad above, drops max_Width from 9 to 8 in column 17 and
        // max_Height from 6 to 5 in row 0.
        Assert.Equal(new[] { -8, 8, -5, 5 }, new[] { map.min_Width, map.max_Width, map.min_Height, map.max_Height });
    }

    [Fact]
    public void CloneCopiesTheStaticValuesAndNotTheLiveOnes()
    {
        Unit(8, 9).mobSpawnTime = 30;
        Unit(8, 9).mobOn = 1;
        Unit(6, 7).userOn = 1;
        Unit(2, 3).bombing = 1;
        map.CalculateBounds();

        MapData copy = map.Clone();
        MapSaveUnit mob = copy.mapSaveUnitRows[8].mapSaveUnits[9];
        MapSaveUnit user = copy.mapSaveUnitRows[6].mapSaveUnits[7];
        // This is changed after cloning, so the copy still reading 1 below shows its units are not
        // shared with the original.
        Unit(2, 3).mapBox = 0;

        // Spawn kind and spawn time carry over, while mobOn, userOn and bombing come back as 0.
        Assert.Equal(new object[] { 1, 30, 0, Unit(8, 9).position }, new object[] { mob.mobSpawn, mob.mobSpawnTime, mob.mobOn, mob.position });
        Assert.Equal(new[] { 1, 0 }, new[] { user.userSpawn, user.userOn });
        Assert.Equal(new[] { 1, 0 }, new[] { copy.mapSaveUnitRows[2].mapSaveUnits[3].mapBox, copy.mapSaveUnitRows[2].mapSaveUnits[3].bombing });
        Assert.Equal(2, copy.mapSaveUnitRows[1].mapSaveUnits[1].ground);
        // CalculateBounds ran before Clone, so the copy holds the full grid's bounds of -8..9 and
        // -5..6.
        Assert.Equal(new[] { -8, 9, -5, 6 }, new[] { copy.min_Width, copy.max_Width, copy.min_Height, copy.max_Height });
    }

    [Fact]
    public void SelectedCellGivesItsUnitAndARowPastTheMapGivesTheLastRow()
    {
        tool.LoadMap(map);

        tool.SetCurrentCell(11, 17);
        Assert.Same(Unit(11, 17), tool.CurrentUnit);

        // Row 12 is one past the last of the 12 rows, and the current unit falls back to row 11
        // instead of failing.
        tool.SetCurrentCell(12, 17);
        Assert.Same(Unit(11, 17), tool.CurrentUnit);
    }
}
