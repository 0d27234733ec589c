/*
 * Picks between a one-line and a two-line variant of an object by
 * CharacterUnlockRules.defaultLanguage. Korean, Chinese, German, Japanese and French get the
 * one-line variant, and every other language the two-line one. With autoSetting on, Awake applies
 * this; otherwise RefreshLanguageObjects must be called.
 */
using UnityEngine;

public class ObjectLanguageManager : MonoBehaviour {
    public GameObject _object_OneLine;
    public GameObject _object_TwoLines;
    public bool autoSetting;
    private void Awake() {
        if (!autoSetting) {
            return;
        }
        RefreshLanguageObjects();
    }
    public void RefreshLanguageObjects() {
        if (CharacterUnlockRules.defaultLanguage == SystemLanguage.Korean || CharacterUnlockRules.defaultLanguage == SystemLanguage.Chinese || CharacterUnlockRules.defaultLanguage == SystemLanguage.German || CharacterUnlockRules.defaultLanguage == SystemLanguage.Japanese || CharacterUnlockRules.defaultLanguage == SystemLanguage.French) {
            _object_OneLine.SetActive(true);
            _object_TwoLines.SetActive(false);
        } else {
            _object_OneLine.SetActive(false);
            _object_TwoLines.SetActive(true);
        }
    }
}
