/*
 * Holds a map as an array of rows, each with its own array of map units, plus integer bounds
 * covering the cells whose ground value is not 1. CreateGrid lays out positions one unit apart,
 * CalculateBounds derives the four bounds from those positions, and Clone builds a copy with new
 * row and cell arrays. CalculateBounds reads rows 0 to GameConfig.MapHeight - 1, so the row array
 * needs at least that many rows.
 */
using UnityEngine;

public class MapData : MonoBehaviour {
    
    public MapSaveUnitColumn[] mapSaveUnitRows;

    [SerializeField]
    public int min_Width;

    [SerializeField]
    public int min_Height;

    /// <summary>
    /// Holds the full map width until CalculateBounds overwrites it.
    /// </summary>
    [SerializeField]
    public int max_Width = GameConfig.MapWidth;

    [SerializeField]
    public int max_Height = GameConfig.MapHeight;


    public MapData Clone()
    {
        // AddComponent needs a host object, so the copy is created on a fresh GameObject.
        GameObject newObject = new GameObject();
        MapData returnMapData = newObject.AddComponent<MapData>();
        returnMapData.mapSaveUnitRows = new MapSaveUnitColumn[mapSaveUnitRows.Length];
        returnMapData.min_Width = min_Width;
        returnMapData.max_Width = max_Width;
        returnMapData.min_Height = min_Height;
        returnMapData.max_Height = max_Height;

        for(int i = 0; i < returnMapData.mapSaveUnitRows.Length; i++)
        {
            returnMapData.mapSaveUnitRows[i] = new MapSaveUnitColumn();
            returnMapData.mapSaveUnitRows[i].mapSaveUnits = new MapSaveUnit[mapSaveUnitRows[i].mapSaveUnits.Length];
            for (int j = 0; j < returnMapData.mapSaveUnitRows[i].mapSaveUnits.Length; j++)
            {
                returnMapData.mapSaveUnitRows[i].mapSaveUnits[j] = mapSaveUnitRows[i].mapSaveUnits[j].CloneStatic();
            }
        }

        Destroy(newObject);

        return returnMapData;
    }

    public void CreateGrid()
    {
        // -GameConfig.MapWidth / 2 uses integer division. For a width of 16 and a height of 14, x
        // runs from -7 to 8 and z from 7 down to -6.
        float length_width = -GameConfig.MapWidth / 2 + 1;
        float length_height = GameConfig.MapHeight / 2;

        mapSaveUnitRows = new MapSaveUnitColumn[GameConfig.MapHeight];
        for (int i = 0; i < GameConfig.MapHeight; i++)
        {
            mapSaveUnitRows[i] = new MapSaveUnitColumn();
            for(int j = 0; j < GameConfig.MapWidth; j++)
            {
                mapSaveUnitRows[i].mapSaveUnits[j].position = new Vector3(length_width + j * 1.0f, 0.0f, length_height - i * 1);
            }
        }
    }

    public void CalculateBounds()
    {
        // All four bounds start at 0 and only move outward, so they always include 0. If the
        // qualifying x values are 2 to 5, min_Width stays 0 and max_Width becomes 5.
        min_Width = 0;
        max_Width = 0;
        min_Height = 0;
        max_Height = 0;

        for (int i = 0; i < GameConfig.MapHeight; i++ )
        {
            for(int j = 0; j < GameConfig.MapWidth; j++)
            {
                // Rows can be shorter than MapWidth; missing columns are skipped.
                if (j >= mapSaveUnitRows[i].mapSaveUnits.Length)
                    continue;

                if (mapSaveUnitRows[i].mapSaveUnits[j].ground != 1)
                {
                    // The int cast truncates toward zero, so an x of -6.5 counts as -6.
                    if (min_Width > (int)mapSaveUnitRows[i].mapSaveUnits[j].position.x)
                        min_Width = (int)mapSaveUnitRows[i].mapSaveUnits[j].position.x;
                    else if(max_Width < (int)mapSaveUnitRows[i].mapSaveUnits[j].position.x)
                        max_Width = (int)mapSaveUnitRows[i].mapSaveUnits[j].position.x;

                    if(min_Height > (int)mapSaveUnitRows[i].mapSaveUnits[j].position.z)
                        min_Height = (int)mapSaveUnitRows[i].mapSaveUnits[j].position.z;
                    else if (max_Height < (int)mapSaveUnitRows[i].mapSaveUnits[j].position.z)
                        max_Height = (int)mapSaveUnitRows[i].mapSaveUnits[j].position.z;
                }
            }
        }
    }
}
