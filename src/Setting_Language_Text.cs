/*
 * At Start, fills a Text, the assigned one or else this object's own, with the current language's
 * font and the sentence for _kind; if neither Text exists, nothing changes.
 */
using UnityEngine;
using UnityEngine.UI;

public class Setting_Language_Text : MonoBehaviour
{
    public LanguageKind _kind;
    public Text _text;

    // Start is called before the first frame update
    void Start()
    {
        if (_text == null)
        {
            _text = this.gameObject.GetComponent<Text>();
        }

        if (_text != null)
        {
            _text.enabled = false;
            _text.enabled = true;

            _text.font = LanguageManager.GetFont();
            _text.text = LanguageManager.GetSentence(_kind);
        }
    }
}
