using UnityEngine;
using UnityEngine.UI;

public class Setting_LanguageSprite : MonoBehaviour
{
    public LanguageTextureKind _kind;
    public SpriteRenderer _target;

    // Start is called before the first frame update
    void Start()
    {
        if (_target == null)
        {
            // Uses the SpriteRenderer on this object if none is assigned.
            _target = GetComponent<SpriteRenderer>();
        }

        _target.sprite = LanguageManager.GetSprite(_kind);
    }
}
