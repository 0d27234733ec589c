// The map tool's example: src/MapTool.cs is an editor tool, and its host, the Unity editor, is not in this repo. This
// does the editor's part and no more: the scene's tool object with its parents, the prefabs from the host's content,
// the shipped map loaded from Resources into MapTool.LoadMap, one cell edited through CurrentUnit, the boxes cleared,
// and the map printed after each step.
using System;
using UnityEngine;

var tool = new GameObject("MapTool").AddComponent<MapTool>();
tool.usersParent = new GameObject("Users");
tool.boxesParent = new GameObject("Boxes");
tool.mobsParent = new GameObject("Mobs");
tool.groundsParent = new GameObject("Grounds");
Content.Register(new[] { 0 });
// The stand-in wakes the clones (the editor does not): a ladybug's Awake reads its texture.
GameResources.LadyBugTextures = Resources.LoadAll<Texture>("_Resources/Textures/GameScene/Characters/LadyBug");

Console.WriteLine("legend: . ground  # ground 1 (blocked)  ~ ground 2  P player spawn  L ladybug hole  box: 1 normal 2 candy 3 bomb 4 item 5 jelly");
tool.LoadMap(Resources.Load<GameObject>("Prefabs/MapDatas/a_001_14").GetComponent<MapData>());
Print("LoadMap(a_001_14)");

tool.SetCurrentCell(6, 9);
tool.CurrentUnit.mapBox = (int)BoxType.Box_Bomb; // the data only: the tool makes the objects at LoadMap
Print("SetCurrentCell(6, 9); CurrentUnit.mapBox = 3");

tool.ClearBoxes();
Print("ClearBoxes()");

void Print(string step)
{
    Console.WriteLine($"{step}: the tool holds {tool.boxes.Count} boxes, {tool.users.Count} users, {tool.mobs.Count} mobs, {tool.grounds.Count} grounds");
    foreach (MapSaveUnitColumn row in tool.mapData.mapSaveUnitRows)
    {
        var line = new char[row.mapSaveUnits.Length];
        for (int i = 0; i < line.Length; i++)
        {
            MapSaveUnit u = row.mapSaveUnits[i];
            line[i] = u.mapBox != 0 ? (char)('0' + u.mapBox) : u.userSpawn != 0 ? 'P' : u.mobSpawn != 0 ? 'L' : ".#~"[u.ground];
        }
        Console.WriteLine("  " + new string(line));
    }
}
