/*
 * Shows one of four language buttons chosen from CharacterUnlockRules.defaultLanguage, hides the
 * other three, and returns the shown button. Awake does this on its own only when autoSetting is
 * set; otherwise a caller must invoke SelectLanguageButton.
 */
using UnityEngine;
using UnityEngine.UI;

public class ButtonLanguageManager : MonoBehaviour 
{
    public ButtonController _button_En;
    public ButtonController _button_Kor;
    public ButtonController _button_Jp;
    public ButtonController _button_gr;

    public bool autoSetting;

    void Awake()
    {
        if (autoSetting)
        {
            SelectLanguageButton();
        }
    }

	void Start () 
    {
	}

    public ButtonController SelectLanguageButton()
    {
        // Chinese shares the Korean button. Every branch sets all four buttons, so a repeated call
        // never leaves an earlier choice visible.
        if (CharacterUnlockRules.defaultLanguage == SystemLanguage.Korean || CharacterUnlockRules.defaultLanguage == SystemLanguage.Chinese)
        {
            _button_En.gameObject.SetActive(false);
            _button_Kor.gameObject.SetActive(true);
            _button_Jp.gameObject.SetActive(false);
            _button_gr.gameObject.SetActive(false);

            return _button_Kor;
        }
        else if (CharacterUnlockRules.defaultLanguage == SystemLanguage.Japanese)
        {
            _button_En.gameObject.SetActive(false);
            _button_Kor.gameObject.SetActive(false);
            _button_Jp.gameObject.SetActive(true);
            _button_gr.gameObject.SetActive(false);

            return _button_Jp;
        }
        else if (CharacterUnlockRules.defaultLanguage == SystemLanguage.German)
        {
            _button_En.gameObject.SetActive(false);
            _button_Kor.gameObject.SetActive(false);
            _button_Jp.gameObject.SetActive(false);
            _button_gr.gameObject.SetActive(true);

            return _button_gr;
        }

        // English and every language not matched above fall back to the English button.
        _button_En.gameObject.SetActive(true);
        _button_Kor.gameObject.SetActive(false);
        _button_Jp.gameObject.SetActive(false);
        _button_gr.gameObject.SetActive(false);

        return _button_En;
    }
}
