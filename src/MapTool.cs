/*
 * Builds and edits a grid-based map inside the Unity scene from a MapData whose rows hold one
 * MapSaveUnit per cell. LoadMap turns each cell's numeric codes into box, user, mob and ground
 * objects placed at the cell's stored position, and keeps them in lists. The Clear and Reset
 * methods destroy those objects and zero the matching codes in mapData. The Find methods look an
 * object up again by comparing its local position with a cell's position. mapData and the
 * row/column index set through SetCurrentCell are shared with CurrentUnit, which OnDrawGizmos uses
 * to highlight the selected cell.
 */
using System.Collections.Generic;
using UnityEngine;

public class MapTool : MonoBehaviour
{
	/// <summary>
	/// Resource paths for the box prefabs; LoadMap picks one of them from each cell's mapBox code.
	/// </summary>
	public const string STR_BOX_NORMAL = "Prefabs/Boxes/Box_Normal";
	public const string STR_BOX_HEART = "Prefabs/Boxes/Box_Candy";
	public const string STR_BOX_ITEM = "Prefabs/Boxes/Box_Item";
	public const string STR_BOX_BOMB = "Prefabs/Boxes/Box_Bomb";
	public const string STR_BOX_JELLY = "Prefabs/Boxes/Box_Jelly";

	/// <summary>
	/// STR_GROUND_INSIDE is the prefab for ground code 0 in LoadMap, and the only prefab that
	/// ResetGrounds and LoadGrounds place.
	/// </summary>
	public const string STR_GROUND_INSIDE = "Prefabs/MapTool/Ground_Inside_Quad";
	public const string STR_GROUND_INSIDE_2 = "Prefabs/Grounds/Ground_Inside_2_Quad";
	public const string STR_GROUND_OUTSIDE = "Prefabs/Grounds/Ground_Outside_Quad";

	public MapData mapData;
	public bool activeTool;

    #region Variables default

    public bool showUserSpawnOnMap = false;
    public bool showBoxOnMap;
    public bool showMobOnMap;
    public bool showGroundOnMap;

    /// <summary>
    /// The editing mode in use, one of the WorkEdit values; it starts at SelectMapUnit.
    /// </summary>
    public WorkEdit workEdit = WorkEdit.SelectMapUnit;

    public enum WorkEdit
    {
        SelectMapUnit,
        UserSpawn,
        Boxes,
        MobSpawn,
        MobSpawn_Time,
        Ground
    }

    /// <summary>
    /// These lists hold the scene objects made by the load methods, and the Find and Clear methods
    /// work on them. Each is replaced by a new list, not cleared, whenever the map is loaded again.
    /// </summary>
    public List<Box_Controller> boxes = new List<Box_Controller>();

    public List<Character_Controller> users = new List<Character_Controller>();

    public List<Mob_Controller> mobs = new List<Mob_Controller>();

    public List<GameObject> grounds = new List<GameObject>();

    public GameObject usersParent;
    public GameObject boxesParent;
    public GameObject mobsParent;
    public GameObject groundsParent;
    public GameObject mapGround;

    /// <summary>
    /// Holds one selection string per WorkEdit mode. Both load methods rebuild it with "None" for
    /// every mode except MobSpawn_Time, which starts at "0".
    /// </summary>
    public Dictionary<WorkEdit, string> workEditChooseObject = new Dictionary<WorkEdit, string>();

    private int indexRow; //[x]
    private int indexColumn; // [y]

    #endregion
    #region Scene

    /// <summary>
    /// These are fields, not locals, so they keep their values between OnDrawGizmos calls. Each
    /// call sets them again before drawing.
    /// </summary>
    float xcord;
    float zcord;

    /// <summary>
    /// Puts the grid lines a little above y = 0, so they sit just over a ground lying at zero
    /// height.
    /// </summary>
    float gridLineHeight = 0.01f;

    /// <summary>
    /// Draw lines
    /// </summary>
    void OnDrawGizmos()
    {
        #region Draw grids

        if(activeTool)
        {
            Gizmos.color = Color.red;

            #region Draw X Colums

            // Vertical lines start at x = GizmoGridX + 1 and step back one unit each, so
            // MapWidth + 1 lines bound MapWidth cells.
            xcord = GameConfig.GizmoGridX + 1f;
            // zcord is set here but only read by the row loop below. Since it is a field that the
            // last draw left decremented, it has to be reset before that loop.
            zcord = GameConfig.GizmoGridZ;
            // Worked example: with MapWidth 3 and GizmoGridX 1, lines are drawn at x = 2, 1, 0 and
            // -1. Each one runs along z from -(MapHeight / 2) to MapHeight / 2.
            for (int i = 0; i < GameConfig.MapWidth + 1; ++i)
            {
                Gizmos.DrawLine(new Vector3(xcord, gridLineHeight, -(GameConfig.MapHeight / 2)), new Vector3(xcord, gridLineHeight, GameConfig.MapHeight / 2));
                --xcord;
            }

            #endregion

            #region Draw Z Row

            // MapHeight + 1 lines bound MapHeight rows, stepping z down by one unit from
            // GizmoGridZ.
            for (int i = 0; i < GameConfig.MapHeight + 1; ++i)
            {
                Gizmos.DrawLine(new Vector3(-(GameConfig.MapWidth / 2), gridLineHeight, zcord), new Vector3(GameConfig.MapWidth / 2, gridLineHeight, zcord));
                --zcord;
            }
            #endregion

            #region Draw decorations

            Gizmos.color = Color.blue;

            // Draws a 0.9 × 3 × 0.9 cube centred half a unit back in x and z from the selected
            // cell's position. Reading CurrentUnit here can also clamp indexRow.
            Gizmos.DrawCube(CurrentUnit.position + new Vector3(-0.5f, 0f, -0.5f), new Vector3(0.9f, 3f, 0.9f));


            #endregion
        }

        #endregion
    }

    #endregion
    #region Methods

    /// <summary>
    /// Scale the ground to the map size
    /// </summary>
    public void ResizeMapGround()
    {
        // The scale is the map size divided by 10. For a 10-unit mesh like Unity's built-in Plane,
        // MapWidth 20 gives an x scale of 2, or 20 units.
        mapGround.transform.localScale = new Vector3((float)GameConfig.MapWidth / 10, 1, (float)GameConfig.MapHeight / 10);
    }


    /// <summary>
    /// Remove all data and show new
    /// </summary>
    /// <param name="newMapData">Map to show</param>
    public void LoadMap(MapData newMapData)
	{
		// Only new lists are made here, and scene objects from an earlier load are not destroyed.
		// Callers that want an empty scene should run the Clear and Reset methods before calling
		// this.
		this.mapData = newMapData;
		workEditChooseObject = new Dictionary<WorkEdit, string>();
		workEditChooseObject.Add(WorkEdit.SelectMapUnit, "None");
		workEditChooseObject.Add(WorkEdit.UserSpawn, "None");
		workEditChooseObject.Add(WorkEdit.Boxes, "None");
		workEditChooseObject.Add(WorkEdit.MobSpawn, "None");
		workEditChooseObject.Add(WorkEdit.MobSpawn_Time, "0");
		workEditChooseObject.Add(WorkEdit.Ground, "None");

		users = new List<Character_Controller>();
		boxes = new List<Box_Controller>();
		mobs = new List<Mob_Controller>();
		grounds = new List<GameObject>();

		// The user and mob prefabs come in the array order that Resources.LoadAll returns. A spawn
		// code n selects element n - 1.
		GameObject[] prefabUsers = Resources.LoadAll<GameObject>("Prefabs/Users");
		GameObject prefabBox = Resources.Load<GameObject>(STR_BOX_NORMAL);
		GameObject prefabBoxHeart = Resources.Load<GameObject>(STR_BOX_HEART);
		GameObject prefabBoxBomb = Resources.Load<GameObject>(STR_BOX_BOMB);
		GameObject prefabBoxItem = Resources.Load<GameObject>(STR_BOX_ITEM);
		GameObject prefabBoxJelly = Resources.Load<GameObject>(STR_BOX_JELLY);
		GameObject[] prefabMobs = Resources.LoadAll<GameObject>("Prefabs/Mobs");
        GameObject prefabGroundInside = Resources.Load<GameObject>(STR_GROUND_INSIDE);
		GameObject prefabGroundInside2 = Resources.Load<GameObject>(STR_GROUND_INSIDE_2);
		GameObject prefabGroundOutSide = Resources.Load<GameObject>(STR_GROUND_OUTSIDE);

		// Rows run up to MapHeight and columns up to MapWidth, matching the grid drawn in
		// OnDrawGizmos.
		for (int iRows = 0; iRows < GameConfig.MapHeight; ++iRows)
		{
			for (int iColums = 0; iColums < GameConfig.MapWidth; ++iColums)
			{
				// Rows shorter than MapWidth are skipped past their end instead of throwing.
				if (iColums >= mapData.mapSaveUnitRows[iRows].mapSaveUnits.Length)
					continue;

				// A mapBox code of 0 means the cell has no box.
				if (mapData.mapSaveUnitRows[iRows].mapSaveUnits[iColums].mapBox != 0)
				{
                    GameObject prefab;
                    // The code picks the prefab: 2 is candy, 3 bomb, 4 item and 5 jelly. Any other
                    // nonzero value, for example 1 or 7, gives the normal box.
                    if (mapData.mapSaveUnitRows[iRows].mapSaveUnits[iColums].mapBox == 2)
                        prefab = prefabBoxHeart;
                    else if (mapData.mapSaveUnitRows[iRows].mapSaveUnits[iColums].mapBox == 3)
                        prefab = prefabBoxBomb;
                    else if (mapData.mapSaveUnitRows[iRows].mapSaveUnits[iColums].mapBox == 4)
                        prefab = prefabBoxItem;
                    else if (mapData.mapSaveUnitRows[iRows].mapSaveUnits[iColums].mapBox == 5)
                        prefab = prefabBoxJelly;
                    else
                        prefab = prefabBox;

					// The object is created at the origin and then parented. Because localPosition
					// is set after parenting, the cell position is taken relative to boxesParent,
					// not to the world.
					GameObject obj = Instantiate(prefab, Vector3.zero, prefab.transform.localRotation);
					obj.name = prefab.name;
					obj.transform.parent = boxesParent.transform;
					obj.transform.localPosition = mapData.mapSaveUnitRows[iRows].mapSaveUnits[iColums].position;
					boxes.Add(obj.GetComponent<Box_Controller>());
				}

				if (mapData.mapSaveUnitRows[iRows].mapSaveUnits[iColums].userSpawn != 0)
				{
					// A userSpawn code of 1 picks the first prefab under Prefabs/Users. A code
					// larger than the number of prefabs throws IndexOutOfRangeException.
					GameObject prefab = prefabUsers[mapData.mapSaveUnitRows[iRows].mapSaveUnits[iColums].userSpawn - 1];
					GameObject obj = Instantiate(prefab, Vector3.zero, prefab.transform.localRotation);
					obj.name = prefab.name;
					obj.transform.parent = usersParent.transform;
					obj.transform.localPosition = mapData.mapSaveUnitRows[iRows].mapSaveUnits[iColums].position;
					users.Add(obj.GetComponent<Character_Controller>());
				}

				if (mapData.mapSaveUnitRows[iRows].mapSaveUnits[iColums].mobSpawn != 0)
				{
					// The same 1-based lookup as for users, here into the Prefabs/Mobs array.
					GameObject prefab = prefabMobs[mapData.mapSaveUnitRows[iRows].mapSaveUnits[iColums].mobSpawn - 1];
					GameObject obj = Instantiate(prefab, Vector3.zero, prefab.transform.localRotation);
					obj.name = prefab.name;
					obj.transform.parent = mobsParent.transform;
					obj.transform.localPosition = mapData.mapSaveUnitRows[iRows].mapSaveUnits[iColums].position;
					mobs.Add(obj.GetComponent<Mob_Controller>());
				}

				// Ground codes 0, 1 and 2 each get a quad, and any other value leaves the cell
				// without ground. Only codes 0 and 2 replace the material.
				if (mapData.mapSaveUnitRows[iRows].mapSaveUnits[iColums].ground == 0)
				{
					GameObject prefab = prefabGroundInside;
					GameObject obj = Instantiate(prefab, Vector3.zero, prefab.transform.localRotation);
					obj.name = prefab.name;
					obj.transform.parent = groundsParent.transform;
					obj.transform.localPosition = mapData.mapSaveUnitRows[iRows].mapSaveUnits[iColums].position;
					// A 90° turn about x lays the quad flat on the XZ plane.
					obj.transform.localRotation = Quaternion.Euler(new Vector3(90f, 0f, 0f));
                    // The material is loaded once for each code-0 cell, inside the loop.
                    obj.GetComponent<MeshRenderer>().material = Resources.Load<Material>("_Resources/2_Materials/Ground/MapTool_Ground_Inside");
					grounds.Add(obj);
				}

				if (mapData.mapSaveUnitRows[iRows].mapSaveUnits[iColums].ground == 2)
				{
					GameObject prefab = prefabGroundInside2;
					GameObject obj = Instantiate(prefab, Vector3.zero, prefab.transform.localRotation);
					obj.name = prefab.name;
					obj.transform.parent = groundsParent.transform;
					obj.transform.localPosition = mapData.mapSaveUnitRows[iRows].mapSaveUnits[iColums].position;
					obj.transform.localRotation = Quaternion.Euler(new Vector3(90f, 0f, 0f));
                    obj.GetComponent<MeshRenderer>().material = Resources.Load<Material>("_Resources/2_Materials/Ground/Ground_Inside_2");
					grounds.Add(obj);
				}

				if (mapData.mapSaveUnitRows[iRows].mapSaveUnits[iColums].ground == 1)
				{
					GameObject prefab = prefabGroundOutSide;
					GameObject obj = Instantiate(prefab, Vector3.zero, prefab.transform.localRotation);
					obj.name = prefab.name;
					obj.transform.parent = groundsParent.transform;
					obj.transform.localPosition = mapData.mapSaveUnitRows[iRows].mapSaveUnits[iColums].position;
					obj.transform.localRotation = Quaternion.Euler(new Vector3(90f, 0f, 0f));
					grounds.Add(obj);
				}
			}
		}
	}

    /// <summary>
    /// Reset all boxes on map
    /// </summary>
    public void ClearBoxes()
    {
        for (int i = 0; i < boxes.Count; ++i)
        {
            // DestroyImmediate is used because Destroy does not work in edit mode.
            DestroyImmediate(boxes[i].gameObject);
        }

        boxes = new List<Box_Controller>();

        // With no map data only the scene objects are removed. Each row must hold at least
        // MapWidth units or this loop throws IndexOutOfRangeException.
        if (mapData != null)
        {
            for (int iRows = 0; iRows < GameConfig.MapHeight; ++iRows)
            {
                for (int iColums = 0; iColums < GameConfig.MapWidth; ++iColums)
                {
                    mapData.mapSaveUnitRows[iRows].mapSaveUnits[iColums].mapBox = 0;
                }
            }
        }
    }

    /// <summary>
    /// Find box for set active color to box
    /// </summary>
    /// <param name="unit">Input Data</param>
    public Box_Controller FindBoxAt(MapSaveUnit unit)
    {
        // Returns the first box whose local position equals the cell's position, or null if none
        // does. Vector3's == allows a tiny tolerance. A match depends on the load methods having
        // set localPosition from the same unit.position.
        return boxes.Find(x => x.transform.localPosition == unit.position);
    }

    /// <summary>
    /// Reset user over map
    /// </summary>
    public void ClearUsers()
    {
        for (int i = 0; i < users.Count; ++i)
        {
            DestroyImmediate(users[i].gameObject);
        }

        users = new List<Character_Controller>();

        if (mapData != null)
        {
            for (int iRows = 0; iRows < GameConfig.MapHeight; ++iRows)
            {
                for (int iColums = 0; iColums < GameConfig.MapWidth; ++iColums)
                {
                    // Zeroing userSpawn matters because, at the next LoadMap, any nonzero code
                    // would spawn a user again.
                    mapData.mapSaveUnitRows[iRows].mapSaveUnits[iColums].userSpawn = 0;
                }
            }
        }
    }

    /// <summary>
    /// Find user for set active color
    /// </summary>
    /// <param name="data">Input data</param>
    public Character_Controller FindUserAt(MapSaveUnit data)
    {
        return users.Find(x => x.transform.localPosition == data.position);
    }

    /// <summary>
    /// Destroy all mobs from map
    /// </summary>
    public void ClearMobs()
    {
        // Mobs are destroyed and their mobSpawn codes zeroed the same way ClearBoxes does it for
        // boxes.
        for(int i=0;i<mobs.Count;++i)
        {
            DestroyImmediate(mobs[i].gameObject);
        }

        mobs = new List<Mob_Controller>();

        if(mapData != null)
        {
            for(int iRows = 0; iRows < GameConfig.MapHeight; ++iRows)
            {
                for(int iColumns = 0; iColumns < GameConfig.MapWidth; ++iColumns)
                {
                    mapData.mapSaveUnitRows[iRows].mapSaveUnits[iColumns].mobSpawn = 0;
                }
            }
        }
    }

    /// <summary>
    /// Find mob by map unit
    /// </summary>
    /// <param name="data">MapUnit data</param>
    public Mob_Controller FindMobAt(MapSaveUnit data)
    {
        return mobs.Find(x => x.transform.localPosition == data.position);
    }

    /// <summary>
    /// Find ground by map unit
    /// </summary>
    /// <param name="unit">MapSaveUnit Input data</param>
    public GameObject FindGroundAt(MapSaveUnit unit)
    {
        // Returns null when the cell has no ground object. In LoadMap that happens for any code
        // other than 0, 1 or 2.
        return grounds.Find(x => x.transform.localPosition == unit.position);
    }

    /// <summary>
    /// Reset ground map
    /// </summary>
    public void ResetGrounds()
    {
        for (int i = 0; i < grounds.Count; ++i)
        {
            // The list holds the GameObjects themselves, so they are destroyed directly with no
            // .gameObject step.
            DestroyImmediate(grounds[i]);
        }

        grounds = new List<GameObject>();

        // If mapData is null, every ground is removed and none is rebuilt, which leaves grounds
        // empty.
        if (mapData != null)
        {
            GameObject prefab = Resources.Load<GameObject>(STR_GROUND_INSIDE);

            for (int iRows = 0; iRows < GameConfig.MapHeight; ++iRows)
            {
                for (int iColums = 0; iColums < GameConfig.MapWidth; ++iColums)
                {

                    // Every cell is set to code 0 and gets a fresh inside quad. Unlike LoadMap,
                    // this path does not replace the material.
                    mapData.mapSaveUnitRows[iRows].mapSaveUnits[iColums].ground = 0;

                    GameObject obj = Instantiate(prefab, Vector3.zero, Quaternion.identity);
                    obj.name = prefab.name;
                    obj.transform.parent = groundsParent.transform;
                    obj.transform.localRotation = Quaternion.Euler(new Vector3(90f, 0f, 0f));
                    obj.transform.localPosition = mapData.mapSaveUnitRows[iRows].mapSaveUnits[iColums].position;

                    grounds.Add(obj);

                }
            }
        }
    }

    /// <summary>
    /// Set map data and show only its inside grounds
    /// </summary>
    /// <param name="newMapData">Map to show</param>
    public void LoadGrounds(MapData newMapData)
    {
        // Loads only the grounds. The choice dictionary and every list are reset as in LoadMap,
        // but only code-0 cells get an object.
        this.mapData = newMapData;
        workEditChooseObject = new Dictionary<WorkEdit, string>();
        workEditChooseObject.Add(WorkEdit.SelectMapUnit, "None");
        workEditChooseObject.Add(WorkEdit.UserSpawn, "None");
        workEditChooseObject.Add(WorkEdit.Boxes, "None");
        workEditChooseObject.Add(WorkEdit.MobSpawn, "None");
        workEditChooseObject.Add(WorkEdit.MobSpawn_Time, "0");
        workEditChooseObject.Add(WorkEdit.Ground, "None");

        boxes = new List<Box_Controller>();
        users = new List<Character_Controller>();
        mobs = new List<Mob_Controller>();
        grounds = new List<GameObject>();

        GameObject prefab = Resources.Load<GameObject>(STR_GROUND_INSIDE);

        for (int iRows = 0; iRows < GameConfig.MapHeight; ++iRows)
        {
            for (int iColums = 0; iColums < GameConfig.MapWidth; ++iColums)
            {
                // This loop has no row-length check, unlike LoadMap. Every row must hold at least
                // MapWidth units, or an IndexOutOfRangeException is thrown.
                if (mapData.mapSaveUnitRows[iRows].mapSaveUnits[iColums].ground == 0)
                {
                    GameObject obj = Instantiate(prefab, Vector3.zero, Quaternion.identity);
                    obj.name = prefab.name;
                    obj.transform.parent = groundsParent.transform;
                    obj.transform.localPosition = mapData.mapSaveUnitRows[iRows].mapSaveUnits[iColums].position;
                    obj.transform.localRotation = Quaternion.Euler(new Vector3(90f, 0f, 0f));
                    grounds.Add(obj);
                }
            }
        }
    }

    #endregion
    #region Current object

    /// <summary>
    /// Return object on the current index
    /// </summary>
    public MapSaveUnit CurrentUnit
    {
        get
        {
            // Only the row is clamped, and the clamped value is written back to indexRow. For
            // example, with MapHeight 10 an indexRow of 12 becomes 9. Column and negative indices
            // are not checked.
            if (mapData != null)
            {
                if (indexRow >= GameConfig.MapHeight)
                    indexRow = GameConfig.MapHeight - 1;

                return mapData.mapSaveUnitRows[indexRow].mapSaveUnits[indexColumn];
            }

            // With no map loaded, a new default MapSaveUnit is returned, so gizmo drawing can
            // still read a position.
            return new MapSaveUnit();
        }

        set
        {
            // The value is written into the array slot at the current indices, and nothing happens
            // when mapData is null. The setter does no clamping, so a row past the end throws
            // unless the getter has already clamped it.
            if (mapData != null)
            {
                mapData.mapSaveUnitRows[indexRow].mapSaveUnits[indexColumn] = value;
            }
        }

    }

    /// <summary>
    /// Set current index object in editor
    /// </summary>
    /// <param name="x">Row index</param>
    /// <param name="y">Column index</param>
	public void SetCurrentCell(int x, int y)
    {
        // The indices are stored without any checks. Only CurrentUnit's getter later limits the
        // row.
        indexRow = x;
        indexColumn = y;
    }

    #endregion
}
