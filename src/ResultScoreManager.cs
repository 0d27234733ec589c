/*
 * Shows an integer score as a row of digit images. Each Image gets one digit's sprite, taken from
 * one of two number sets chosen by isTotal, and the images past the last digit are hidden.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class ResultScoreManager : MonoBehaviour
{
    public bool isTotal = false; 

    public Image[] ui_sprites_score;

    public void ShowScoreDigits(int score)
    {
        List<int> digits = new List<int>();

        // The digit count comes from the decimal string. For example, 305 gives 3, so slots 0 to 2
        // are shown and any further slots are hidden.
        int scoreLength = score.ToString().Length;

        digits = CharacterUnlockRules.GetDigits(score, scoreLength);
        for (int i = 0; i < ui_sprites_score.Length; i++)
        {
            if (i < scoreLength)
            {
                ui_sprites_score[i].gameObject.SetActive(true);
                if (isTotal)
                {
                    // Each digit value is used directly as an index into the chosen sprite array.
                    ui_sprites_score[i].sprite = GamePlaySceneResources.Instance.sprites_Number_Score[digits[i]];
                }
                else
                {
                    ui_sprites_score[i].sprite = GameResources.NumberSprites[digits[i]];
                }
                // The Image is resized to the sprite's own size, so digits of different widths
                // keep their proportions.
                ui_sprites_score[i].SetNativeSize(); 
            }
            else
            {
                ui_sprites_score[i].gameObject.SetActive(false);
            }
        }
    }
}
