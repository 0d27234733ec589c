/*
 * Allocates a 14-row by 16-column grid of map units and sets positions over GameConfig's height
 * and width, with x rising from -7 and z falling from 7.
 */
using UnityEngine;

[System.Serializable]
public class MapSaveData {

    public MapSaveUnit[,] mapSaveUnits;

    public MapSaveData()
    {
        mapSaveUnits = new MapSaveUnit[14, 16];

        float length_width = -7.0f;
        float length_height = 7.0f;

        for (int i = 0; i < GameConfig.MapHeight; i++)
        {
            for (int j = 0; j < GameConfig.MapWidth; j++)
            {
                mapSaveUnits[i, j].position = new Vector3(length_width + j * 1.0f, 0.0f, length_height - i * 1);
            }
        }
    }
}
