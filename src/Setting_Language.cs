/*
 * At Start, gives an Image, the assigned one or else this object's own, the current language's
 * sprite for _kind, then resizes the Image to the sprite's native size.
 */
using UnityEngine;
using UnityEngine.UI;

public class Setting_Language : MonoBehaviour
{
    public LanguageTextureKind _kind;
    public Image _targetImage;

    // Start is called before the first frame update
    void Start()
    {
        if (_targetImage == null)
        {
            _targetImage = GetComponent<Image>();
        }

        _targetImage.sprite = LanguageManager.GetSprite(_kind);
        _targetImage.SetNativeSize();
    }
}
