/*
 * Shows the saved selected character on the main screen. SpawnCharacter takes its controller from
 * GameResources, parents and poses it under parent_Character, and toggles specialIcon for ids in
 * CharacterUnlockRules.allUnlockIds. Reset respawns only when SaveData.SelectedCharacter differs
 * from the shown character, first returning the old one through GameResources.AttachUserCharacter.
 * AnimationCharacter plays a tap animation on the cached Animator.
 */
using UnityEngine;
using Obfuscator.Attribute;
///////////////////////////////////////////////////
// 여기는 메인에 보여지는 캐릭터들을 관리합니다. //
//////////////////////////////////////////////////
public class Main_CharacterManager : MonoBehaviour
{
	Transform _transform = null;
	public Transform parent_Character;
	public SkillIconManager skillIconManager;
	Transform characterTransform = null;
	Character_Controller selectedController = null;
	Animator anim = null;
	public GameObject specialIcon;
	// Use this for initialization
	void Start()
	{
		_transform = this.transform;
	}
	public void SpawnCharacter()
	{
		selectedController = GameResources.FindCharacter(SaveData.SelectedCharacter);
		// The cached Animator belonged to the character shown before.
		anim = null;
		if (selectedController != null)
		{
			skillIconManager.SetSkillIcon(selectedController._skillType, false);
			characterTransform = selectedController.transform;
			characterTransform.parent = parent_Character;

			characterTransform.localPosition = Vector3.zero;
			characterTransform.localRotation = Quaternion.Euler(new Vector3(-65f, -15f, 0f));
			selectedController._transform_Character.localPosition = Vector3.zero;
			characterTransform.localScale = Vector3.one * 230f;
			// sharedMaterials are the material assets themselves, so the normal texture set here
			// applies to every renderer that shares them.
			for (int i = 0; i < selectedController._meshRenderer.sharedMaterials.Length; i++)
			{
				selectedController._meshRenderer.sharedMaterials[i].mainTexture = selectedController._texture_Normal;
			}
			selectedController.SetInputDirection(Direction.Down);
			selectedController.SetActiveShadow(-1);
			if (CharacterUnlockRules.IsSpecialCharacter(selectedController._characterNumber))
			{
				specialIcon.SetActive(true);
			}
			else
			{
				specialIcon.SetActive(false);
			}
		}
	}
	public void Reset()
	{
		if (selectedController != null)
		{
			// A matching character is kept as it is, without re-posing it.
			if (selectedController._characterNumber != SaveData.SelectedCharacter)
			{
				GameResources.AttachUserCharacter(selectedController.gameObject);
				selectedController = null;
				SpawnCharacter();
			}
		}
		else
		{
			SpawnCharacter();
		}
	}
	public void DestroyCurrentCharacter()
	{
		if (selectedController != null)
		{
			GameResources.AttachUserCharacter(selectedController.gameObject);
			selectedController = null;
		}
	}
	[DoNotRename]
	public void AnimationCharacter()
	{
		// The Animator is looked up once and then reused on later taps, until another character
		// is spawned.
		if (anim == null)
		{
			anim = selectedController.GetComponentInChildren<Animator>();
		}
		if (anim != null)
		{
			// State 100 is set only when it is not already active, so repeated taps during it
			// neither restart it nor replay the sound.
			if (anim.GetInteger(StringKeys.State) != 100)
			{
				anim.SetInteger(StringKeys.State, 100);
				SoundManager.Instance.PlayEffect(List_EffectSound.Select);
			}
		}
	}
}
