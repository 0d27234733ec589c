using UnityEngine;
using UnityEngine.UI;

public class Setting_Language_GoogleLogin : MonoBehaviour
{
    public Text _targetImage;

    // Start is called before the first frame update
    void Start()
    {
        // Nothing happens when no Text is assigned; there is no component lookup fallback here.
        if (_targetImage != null)
        {
            _targetImage.font = LanguageManager.GetFont();
            _targetImage.text = LanguageManager.GetSentence(LanguageKind.LoggedOutGooglePlay);
        }
    }
}
