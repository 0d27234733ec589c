using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Tutorial guide: steps 0-2 explain the game, 3 lets the character only move, 4 only push, and 5
/// closes it. Each step shows its sentence in text_Tutorial; step -1 clears and hides it.
/// </summary>
public class TutorialManager : MonoBehaviour
{
    private static TutorialManager _instance;

    public static TutorialManager Instance
    {
        get
        {
            return _instance;
        }
    }

    public int _index = -1;     // current step, -1 when none

    public Text text_Tutorial;  // where the step sentence is shown

    void Awake()
    {
        _instance = this;
    }

    public void SetStep(int step)
    {
        _index = step;

        // Step 4 has two lines of text; the other steps have one each.
        string sentence = string.Empty;
        if (step == 4)
        {
            sentence = LanguageManager.GetSentence(LanguageKind.Tutorial_4_0) + "\n" + LanguageManager.GetSentence(LanguageKind.Tutorial_4_1);
        }
        else if (step == 5)
        {
            sentence = LanguageManager.GetSentence(LanguageKind.Tutorial_5);
        }
        else if (step >= 0)
        {
            sentence = LanguageManager.GetSentence(LanguageKind.Tutorial_0 + step);
        }

        text_Tutorial.text = sentence;
        text_Tutorial.gameObject.SetActive(step >= 0);
    }
}
