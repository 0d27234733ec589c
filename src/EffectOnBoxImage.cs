/*
 * Shows exactly one weather effect on the box image to match a map kind. Start hides all four
 * effects. ShowEffectForMap picks clouds for forest, sand wind for desert and snow for snow; every
 * other map kind falls through to magma. Each setting method sets all four objects explicitly, so
 * whichever effect was showing before is turned off.
 */
using UnityEngine;

public class EffectOnBoxImage : MonoBehaviour
{
    public GameObject object_Clouds;
    public GameObject object_SandWind;
    public GameObject object_Snow;
    public GameObject object_Magma;

    // Use this for initialization
    void Start()
    {
        ResetEffects();
    }

    public void ResetEffects()
    {
        object_Clouds.SetActive(false);
        object_SandWind.SetActive(false);
        object_Snow.SetActive(false);
        object_Magma.SetActive(false);
    }

    public void ShowEffectForMap(MapKind mapKind)
    {
        switch (mapKind)
        {
            case MapKind.Forest_001:
                Setting_Clouds();
                break;
            case MapKind.Desert_001:
                Setting_SandWind();
                break;
            case MapKind.Snow_001:
                Setting_Snow();
                break;
            default:
                Setting_Magma();
                break;
        }
    }

    void Setting_Clouds()
    {
        object_Clouds.SetActive(true);
        object_SandWind.SetActive(false);
        object_Snow.SetActive(false);
        object_Magma.SetActive(false);
    }
    void Setting_SandWind()
    {
        object_Clouds.SetActive(false);
        object_SandWind.SetActive(true);
        object_Snow.SetActive(false);
        object_Magma.SetActive(false);
    }

    void Setting_Snow()
    {
        object_Clouds.SetActive(false);
        object_SandWind.SetActive(false);
        object_Snow.SetActive(true);
        object_Magma.SetActive(false);
    }

    void Setting_Magma()
    {
        object_Clouds.SetActive(false);
        object_SandWind.SetActive(false);
        object_Snow.SetActive(false);
        object_Magma.SetActive(true);
    }

}
