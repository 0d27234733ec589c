/*
 * Holds the sprite arrays used for in-game number displays and the pause button, reached through a
 * scene instance that is found lazily. LoadSprites fills the combo, kill-count and score arrays
 * from Resources folders, and ReleaseSprites drops every sprite reference. The kill-count array is
 * private and set only by LoadSprites, so both kill-number lookups need LoadSprites to run first.
 */
using UnityEngine;
using UnityEngine.UI;

public class GamePlaySceneResources : MonoBehaviour
{
    private static GamePlaySceneResources _instance;

    public Sprite[] textures_Extra;

    public Sprite[] sprites_number_combo;

    public Sprite[] sprites_Number_Score;

    private Sprite[] sprites_Number_KillCount;
    public Sprite pause_button_bud_yellow;

    public Sprite pause_button_bud_blue;

    /// <summary>
    /// The first access searches the scene and caches the result; while no instance exists it
    /// returns null and searches again on the next access.
    /// </summary>
    public static GamePlaySceneResources Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType(typeof(GamePlaySceneResources)) as GamePlaySceneResources;
            }
            return _instance;
        }
    }

    public Sprite GetKillNumberSprite(int index)
    {
        return sprites_Number_KillCount[index];
    }

    /// <summary>
    /// The index is shifted by ten, so index 3 reads element 13; the kill-count array must hold at
    /// least index + 11 sprites.
    /// </summary>
    public Sprite GetKillNumberSpriteFromTen(int index)
    {
        return sprites_Number_KillCount[index + 10];
    }

    public void LoadSprites()
    {
        sprites_number_combo = Resources.LoadAll<Sprite>("_Resources/Textures/UI/Numbers/Number_Combo");
        sprites_Number_KillCount = Resources.LoadAll<Sprite>("_Resources/Textures/UI/Numbers/Number_kill");

        sprites_Number_Score = Resources.LoadAll<Sprite>("_Resources/Textures/UI/Numbers/number_score");
    }

    /// <summary>
    /// LoadSprites restores only the three number arrays; textures_Extra and both pause sprites
    /// stay null after this until they are assigned again.
    /// </summary>
    public void ReleaseSprites()
    {
        textures_Extra = null;

        sprites_number_combo = null;

        sprites_Number_Score = null;

        sprites_Number_KillCount = null;

        pause_button_bud_yellow = null;
        pause_button_bud_blue = null;
    }
}
