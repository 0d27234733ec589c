/*
 * Drives the animator through an integer State parameter: 0 idle, 1 selected, 2 holding. When the
 * selected animation ends, EndAnimationSelect moves to holding or idle depending on onSelecting.
 * Hiding doubles the animator speed and deactivates the object only once State leaves 1, so a
 * running selected animation finishes first.
 */
using UnityEngine;
using Obfuscator.Attribute;
using UnityEngine.UI;

public class ButtonEffect : MonoBehaviour
{
	protected Animator animator;
	public bool onSelecting;
	public float sizeEffect = 1.02f;
	protected bool isHiding;
	readonly string Button_Selected = "Button_Selected";

	protected Animator Anim
	{
		get
		{
			if (animator == null)
			{
				animator = GetComponent<Animator>();
			}
			return animator;
		}
	}

	void Awake()
	{
		isHiding = false;
		animator = GetComponent<Animator>();
	}

	public void SetIdle()
	{
		Anim.SetInteger(StringKeys.State, 0);
	}

	public void SetHolding()
	{
		Anim.SetInteger(StringKeys.State, 2);
	}

	public void SetSelected()
	{
		isHiding = false;
		Anim.SetInteger(StringKeys.State, 1);
	}
	public virtual void OnSelected()
	{
	}

	public virtual void OnUnselected()
	{
	}

	public void SetVisible(bool visible)
	{
		if (!visible)
		{
			Anim.speed = 2;
			isHiding = true;
		}
		else
		{
			Anim.speed = 1;
			isHiding = false;
			this.gameObject.SetActive(true);
		}
	}

	void LateUpdate()
	{
		if (isHiding)
		{
			if (Anim.GetInteger(StringKeys.State) != 1)
			{
				isHiding = false;
				this.gameObject.SetActive(false);
			}
		}
	}

	[DoNotRename]
	public void EndAnimationSelect()
	{
		// It acts only while still selected, so a state set since then is not overwritten.
		if (Anim.GetInteger(StringKeys.State) == 1)
		{
			if (onSelecting)
			{
				Anim.SetInteger(StringKeys.State, 2);
			}
			else
			{
				Anim.SetInteger(StringKeys.State, 0);
            }
		}
	}
}
