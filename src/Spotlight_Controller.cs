/*
 * Switches a spotlight image between lit and dark sprites. The short count sound plays only when
 * the image changes to lit, so repeated calls with the same state do nothing.
 */
using UnityEngine;
using UnityEngine.UI;


public class Spotlight_Controller : MonoBehaviour
{

    public Image image_SpotLight;

    public Sprite sprite_SpotLight;
    public Sprite sprite_Dark;

    public void SetSpotlightState(bool isLighted)
    {
        if(isLighted && image_SpotLight.sprite != sprite_SpotLight)
        {
            SoundManager.Instance.PlayEffect(List_EffectSound.Count_Short);
            image_SpotLight.sprite = sprite_SpotLight;
        }
        else if(!isLighted && image_SpotLight.sprite != sprite_Dark)
        {
            image_SpotLight.sprite = sprite_Dark;
        }

    }


}
