/*
 * Maps a button kind and a state index to a sprite fetched from LanguageManager by
 * LanguageTextureKind. MainMenuButton asks for index 0 when a button is selected and index 1 when
 * it is normal or reset, so each button's text sprite follows its selection state.
 */
using UnityEngine;

public class MainMenuLanguageManager : MonoBehaviour
{
    public MainBtnKind _kind;
    public Sprite[] _sprite_En;
    public Sprite[] _sprite_Kor;
    public Sprite[] _sprite_Jp;

    /// <summary>
    /// Nulls the three language arrays. MainMenuButton.ClearReferences calls this before releasing
    /// its own reference to this component.
    /// </summary>
    public void ClearSprites()
    {
        _sprite_En = null;
        _sprite_Kor = null;
        _sprite_Jp = null;
    }
    /// <summary>
    /// Only index 0 selects a _Default texture; any other value, 1 or -3 alike, selects _Active.
    /// The same split holds in each of the four branches.
    /// </summary>
    public Sprite GetButtonSprite(int index)
    {
        // Any _kind other than ClassicMode, InfiniteMode or PracticeMode falls through to the
        // HowToPlay textures.
        if (_kind == MainBtnKind.ClassicMode)
        {
            // classic button
            if (index == 0)
            {
                return LanguageManager.GetSprite(LanguageTextureKind.Main_Btn_ClassicMode_Default);
            }
            else
            {
                return LanguageManager.GetSprite(LanguageTextureKind.Main_Btn_ClassicMode_Active);
            }
        }
        else if (_kind == MainBtnKind.InfiniteMode)
        {
            // infinitemode button
            if (index == 0)
            {
                return LanguageManager.GetSprite(LanguageTextureKind.Main_Btn_InfiniteMode_Default);
            }
            else
            {
                return LanguageManager.GetSprite(LanguageTextureKind.Main_Btn_InfiniteMode_Active);
            }
        }
        else if (_kind == MainBtnKind.PracticeMode)
        {
            // practicemode button
            if (index == 0)
            {
                return LanguageManager.GetSprite(LanguageTextureKind.Main_Btn_PracticeMode_Default);
            }
            else
            {
                return LanguageManager.GetSprite(LanguageTextureKind.Main_Btn_PracticeMode_Active);
            }
        }
        else
        {
            // how to play button
            if (index == 0)
            {
                return LanguageManager.GetSprite(LanguageTextureKind.Main_Btn_HowToPlay_Default);
            }
            else
            {
                return LanguageManager.GetSprite(LanguageTextureKind.Main_Btn_HowToPlay_Active);
            }
        }
    }
}
