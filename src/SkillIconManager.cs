/*
 * Shows a skill's icon in a UI Image and can switch a material effect on. Hide disables the Image,
 * and SetSkillIcon picks a sprite and enables it again.
 */
using UnityEngine;
using UnityEngine.UI;

public class SkillIconManager : MonoBehaviour
{
    public Image _image;
    public Material _material;

    public Sprite _sprite_Hide;
    public Sprite _sprite_Fire;
    public Sprite _sprite_Range;
    public Sprite _sprite_Speed;
    public Sprite _sprite_Create;

    public void Hide()
    {
        _image.enabled = false;
    }

    public void SetSkillIcon(UserSkillType skillType, bool isEffect = false)
    {
        //エフェクトセット
        if(_material != null)
        {
            // The change is made on the assigned Material itself, so everything drawn with that
            // material sees it.
            if(isEffect) _material.SetFloat("_EffectAmount", 1.0f);
            else _material.SetFloat("_EffectAmount", 0.0f); 
        }

        // Any skill type not listed here, not only Create, falls back to the Create sprite.
        if(skillType == UserSkillType.Hide){ _image.sprite = _sprite_Hide; }
        else if(skillType == UserSkillType.Fire){ _image.sprite = _sprite_Fire; }
        else if(skillType == UserSkillType.Range){ _image.sprite = _sprite_Range; }
        else if(skillType == UserSkillType.Speed){ _image.sprite = _sprite_Speed; }
        else{ _image.sprite = _sprite_Create; }
        _image.enabled = true;
    }
}
