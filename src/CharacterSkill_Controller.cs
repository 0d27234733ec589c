/*
 * Drives a character's skill motion and sound. Initialize must be called first, because it caches
 * the character's number and transform and resets that transform to zero. StartSkill only moves
 * the character when the number is 1. In that case the character sinks along (0,5,1) per second
 * until y reaches −2.5, which takes 0.5 s and leaves z at −0.5. EndSkill reverses this until y is
 * at least 0, then snaps back to zero. For every character, the matching skill sound plays.
 */
using UnityEngine;
using System.Collections;

public class CharacterSkill_Controller : MonoBehaviour {

    Character_Controller _character;
    int _characterNumber;
    Transform _transform_Character;
    Transform _transform_AttackPoint;

    Direction _dir;

    #region Core_Method

    public void Initialize(Character_Controller __character) {
        _character = __character;
        _characterNumber = __character._characterNumber;
        _transform_Character = __character._transform_Character;
        _transform_Character.localPosition = Vector3.zero;
    }

    public void StartSkill(Direction __dir) {
        _dir = __dir;
        if (_characterNumber == 1) {
            // This stops a StopSkill_1 that is still rising, so the two motions never run
            // together.
            StopAllCoroutines();
            StartCoroutine("ActionSkill_1");
        }
        SoundPlay();
    }

    void SoundPlay() {
        SoundManager.Instance.PlayCharacterSkill(_characterNumber);
    }

    public void ResetSkill() {
    }

    public void EndSkill() {
        if (_characterNumber == 1) {
            StopAllCoroutines();
            StartCoroutine("StopSkill_1");
            // For character 1, the end sound is looked up as number 2.
            SoundManager.Instance.PlayCharacterSkill(_characterNumber + 1);
        } else
            SoundManager.Instance.StopSkillEffect();
    }
    #endregion


    #region Skill

    #region Skill_1_99
    IEnumerator ActionSkill_1() {
        float _speed = 5.0f;
        float _positionY = -2.5f;
        Vector3 dirVector;
        // Every branch gives the same vector, (0,5,1) per second.
        if (_dir == Direction.Down)
            dirVector = new Vector3(0, 1.0f, 0.2f) * _speed;
        else if (_dir == Direction.Up)
            dirVector = new Vector3(0, 1.0f, 0.2f) * _speed;
        else if (_dir == Direction.Right)
            dirVector = new Vector3(0, 1.0f, 0.2f) * _speed;
        else
            dirVector = new Vector3(0, 1.0f, 0.2f) * _speed;

        while (true) {
            _transform_Character.localPosition -= dirVector * Time.deltaTime;
            // The y check ends the loop. On an uneven frame time, y can end slightly below −2.5.
            if (_transform_Character.localPosition.y <= _positionY) {
                break;
            }
            yield return null;
        }
    }

    IEnumerator StopSkill_1() {
        float _speed = 5.0f;
        float _positionY = 0.0f;
        Vector3 dirVector;
        if (_dir == Direction.Down)
            dirVector = new Vector3(0, 1.0f, 0.2f) * _speed;
        else if (_dir == Direction.Up)
            dirVector = new Vector3(0, 1.0f, 0.2f) * _speed;
        else if (_dir == Direction.Right)
            dirVector = new Vector3(0, 1.0f, 0.2f) * _speed;
        else
            dirVector = new Vector3(0, 1.0f, 0.2f) * _speed;

        while (true) {
            _transform_Character.localPosition += dirVector * Time.deltaTime;
            if (_transform_Character.localPosition.y >= _positionY) {
                // The snap removes any overshoot, and z returns to 0 along with y.
                _transform_Character.localPosition = Vector3.zero;
                break;
            }
            yield return null;
        }
    }
    #endregion

    #endregion
}
