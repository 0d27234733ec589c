/*
 * Panel that shows a character's name and skill texts in the current language font. ShowCharacter
 * fills the texts from LanguageManager and makes the panel visible. IsCharacter compares against
 * the last type passed in, so a caller can tell whether the panel already shows that character.
 */
using UnityEngine;
using UnityEngine.UI;

public class CharacterInfoManager : MonoBehaviour 
{
    public Animator _animator;
    
    public Text _text_Name;
    public Text _text_Skill;
    public Text _text_SkillDescription;

    string _str_Skill;

    int _characterType;

	void Start () 
    {        
        _text_Name.font = LanguageManager.GetFont();
        _text_Skill.font = LanguageManager.GetFont();
        _text_SkillDescription.font = LanguageManager.GetFont();
        
        _str_Skill = LanguageManager.GetSentence(LanguageKind.Skill);        
    }

    public bool IsActive()
    {
     return this.gameObject.activeSelf;
    }

    public void ShowCharacter(int characterType)
    {
        _characterType = characterType;
        
        string[] infoArray = LanguageManager.GetCharacterTexts(characterType);

        // The texts are replaced only when exactly three strings come back. A shorter array leaves
        // the previous character's texts visible, although the type is still updated and the panel
        // is shown.
        if (infoArray != null && infoArray.Length == 3)
        {
            _text_Name.text = infoArray[0];
            _text_Skill.text = string.Format("{0}", infoArray[1]);
            // The description is shown with a ": " prefix.
            _text_SkillDescription.text = string.Format(": {0}", infoArray[2]);
        }

        this.gameObject.SetActive(true);
    }

    public bool IsCharacter(int characterType)
    {
        return _characterType == characterType;
    }

    public void Hide()
    {
        this.gameObject.SetActive(false);
    }
}
