/*
 * Creates a character model under _parent for a given tag, places, rotates and scales it, and
 * returns its Animator.
 */
using UnityEngine;

public class LifeCharacterManager : MonoBehaviour
{
    public Transform _parent;
    public Animator animator;
    private GameObject _characterObject;
    private Character_Controller characterData;

    public Animator SpawnCharacter(int _tagOfCharacter)
    {
        characterData = GameResources.FindCharacter(_tagOfCharacter);

        // For tag 0 or a tag with no character found, nothing is spawned and the current animator
        // field is returned unchanged.
        if(_tagOfCharacter != 0 && characterData != null)
        {
            _characterObject = Instantiate(characterData._transform_Character.gameObject);
            // The position, rotation and scale set below are local values relative to _parent.
            _characterObject.transform.parent = _parent;
            // Tags ending in 1 are placed 20 units higher (y 375 instead of 355).
            if (_tagOfCharacter%10 == 1)
            {
                _characterObject.transform.localPosition = new Vector3(-870, 375, -70);
            }
            else
            {
                _characterObject.transform.localPosition = new Vector3(-870, 355, -70);
            }
            _characterObject.transform.localRotation = Quaternion.Euler(0, 180, 0);
            _characterObject.transform.localScale = new Vector3(150, 150, 150);
            animator = _characterObject.GetComponent<Animator>();
        }
        return animator;
    }
}
