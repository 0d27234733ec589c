/*
 * A ButtonEffect variant that swaps the button sprite and toggles the selected and unselected
 * objects, and that handles the SelectButton and UnSelectButton messages ButtonController_Group
 * sends to its target. Unselecting, which also runs on each enable, resets that group controller
 * so it takes input again. SendMessageToTargetSelect resets the controller and forwards this
 * button's index to the target through SelectButton.
 */
using UnityEngine;
using Obfuscator.Attribute;
using UnityEngine.UI;

public class ButtonEffect_Pause : ButtonEffect
{
	public int _index;

	public Image button_Image;
	public GameObject object_Label;
	public GameObject object_Select;
	public GameObject object_UnSelect;

	readonly string Function_DoAction = "SelectButton";
	public GameObject sendMessageTarget;
	public ButtonController_Group _button;

	void OnEnable()
	{
		OnUnselected();
	}

	public override void OnSelected()
	{
		Anim.SetInteger("State", 1);

		// The field is used directly here because the Anim getter on the line above has just
		// filled it.
		animator.PlayInFixedTime(StringKeys.ButtonSelecting);
		isHiding = false;

		if (button_Image != null)
		{
			button_Image.sprite = GamePlaySceneResources.Instance.pause_button_bud_yellow;
			object_Select.SetActive(true);
			object_UnSelect.SetActive(false);
		}
	}

	public override void OnUnselected()
	{
		Anim.SetInteger("State", 0);
		if (button_Image != null)
		{
			button_Image.sprite = GamePlaySceneResources.Instance.pause_button_bud_blue;
			object_Select.SetActive(false);
			object_UnSelect.SetActive(true);
		}

		_button.ResetState();
	}

	[Obfuscator.Attribute.DoNotRename]
	public void SendMessageToTargetSelect()
	{
		_button.ResetState();
		sendMessageTarget.SendMessage(Function_DoAction, _index);
	}

	public void EmptyHook()
	{
	}

	[DoNotRename]
	public void SelectButton()
	{
		this.OnSelected();
	}

	[DoNotRename]
	public void UnSelectButton()
	{
		this.OnUnselected();
	}
}
