/*
 * Starts a death animation chosen by a character number that is passed to the Animator. It then
 * hands its GameObject to GameResources through ReleaseObject.
 */
using UnityEngine;
using Obfuscator.Attribute;

public class CharacterDead_Controller : MonoBehaviour {

    public float _characterNumber;
    public Animator _animator;

    #region Core_Methoid

    public void PlayDeadAnimation() {
        // The float parameter must be set before the state plays, so the animator sees the right
        // character value.
        _animator.SetFloat(StringKeys.CharacterNumber, _characterNumber);
        _animator.PlayInFixedTime(StringKeys.DeadReady);
    }

    #endregion

    #region Animation_Evnet

    [DoNotRename]
    public void ReleaseObject() {
        GameResources.AttachDeadCharacter(gameObject);
    }

    #endregion
}
