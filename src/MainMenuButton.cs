/*
 * Drives one main-menu button's look. Selecting plays a particle burst and shows the select frame
 * with the sprite that MainMenuLanguageManager returns for index 0; unselecting or resetting
 * brings back the normal frame and index 1. Presses go to MainSceneManager with this button's
 * _index.
 */
using UnityEngine;
using UnityEngine.UI;
using Obfuscator.Attribute;


public class MainMenuButton : MonoBehaviour
{
    public MainSceneManager _mainSceneManager;
    public Image targetImage_Frame;
    public Sprite sprite_Normal;
    public Sprite sprite_Select;
    public Image targetImage_Text;
    public MainMenuLanguageManager languageManager;
    public ButtonController_Group _buttonController;
    public Animator _animator;
    public ParticleSystem selectEffect;

    public int _index;

    int currentLanguageIndex;

    public void ResetToNormal()
    {
        targetImage_Frame.sprite = sprite_Normal;
        targetImage_Text.sprite = languageManager.GetButtonSprite(1);
        // Resizes the Image to the pixel size of the sprite just assigned.
        targetImage_Text.SetNativeSize();

        _animator.enabled = true;
    }

    public void ClearReferences()
    {
        targetImage_Frame = null;
        targetImage_Text = null;
        // The sprites are cleared through languageManager before that reference is nulled. After
        // this call, the other methods here would hit null fields.
        languageManager.ClearSprites();
        languageManager = null;
        sprite_Normal = null;
        sprite_Select = null;
    }

    [DoNotRename]
    public void SendMessageToManager_Select()
    {
        _mainSceneManager.OnMainButtonPressed(_index);
    }

    public void SelectButton()
    {
        selectEffect.Play();
        _animator.PlayInFixedTime(StringKeys.ButtonSelecting);
        targetImage_Text.sprite = languageManager.GetButtonSprite(0);
        targetImage_Frame.sprite = sprite_Select;
        targetImage_Text.SetNativeSize();
    }

    public void UnSelectButton()
    {
        targetImage_Text.sprite = languageManager.GetButtonSprite(1);
        targetImage_Frame.sprite = sprite_Normal;
        targetImage_Text.SetNativeSize();
        _buttonController.ResetState();
        // The third argument is a start time in seconds. Button 2 therefore starts the normal loop
        // 1.0 s in, which offsets the buttons from each other.
        _animator.PlayInFixedTime("Button_Normal", 0, _index * 0.5f);
    }
}
