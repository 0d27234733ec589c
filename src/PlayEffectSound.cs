/*
 * Plays the fireworks congratulation effect, recording it in the public effect field first.
 */
using UnityEngine;


public class PlayEffectSound : MonoBehaviour {

    public List_EffectSound effect;

	public void PlayCongratulationSound ()
    {
        effect = List_EffectSound.Congraturation_FireWork_Star;
        SoundManager.Instance.PlayEffect(effect);

    }
	
	
}
