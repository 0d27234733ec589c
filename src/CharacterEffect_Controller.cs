/*
 * Turns a character's shield, power and skill particle effects on and off. `isOn` records whether
 * the last call was ActivateEffects, even when both of its flags were false. Only the skill effect
 * is checked for null. The power effect also switches its GameObject on and off.
 */
using UnityEngine;

public class CharacterEffect_Controller : MonoBehaviour {

    public ParticleSystem effect_Shield;
    public ParticleSystem effect_Power;
    public ParticleSystem effect_Skill;
    public bool isOn;

    public void PlaySkillEffect() {
        if (effect_Skill != null)
            effect_Skill.Play();
    }

    public void StopSkillEffect() {
        if (effect_Skill != null)
            effect_Skill.Stop();
    }


    public void ActivateEffects(bool _isShield, bool _isPower) {
        if (_isShield)
            PlayShieldEffect();
        if (_isPower)
            PlayPowerEffect();

        isOn = true;
    }

    public void DeactivateEffects() {
        StopShieldEffect();
        StopPowerEffect();
        isOn = false;
    }




    #region Core_Method
    public void PlayShieldEffect() {
        effect_Shield.Play();
    }

    public void StopShieldEffect() {
        effect_Shield.Stop();
    }

    public void PlayPowerEffect() {
        // The object is activated before Play, because a particle system on an inactive object
        // does not play.
        effect_Power.gameObject.SetActive(true);
        effect_Power.Play();
    }

    public void StopPowerEffect() {
        effect_Power.Stop();
        // Stop runs first, then the whole object is hidden.
        effect_Power.gameObject.SetActive(false);
    }
    #endregion
}
