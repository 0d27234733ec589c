/*
 * Holds inspector-set clip lists, paired by index with their enums, that
 * SoundManager.LoadSoundResources copies out before destroying this object.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class SoundManager_Resource : MonoBehaviour
{
    public List<List_BGM> listBGMEnum;
    public List<AudioClip> listBGMClip;

    public List<List_EffectSound> listEffectsEnum;
    public List<AudioClip> listEffectsClip;

    public List<SoundResourceCharacter_Info> listCharacter;
    public List<SoundResourceCharacterSkill_Info> listCharacterSkill;
}
