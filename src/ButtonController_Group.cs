/*
 * Acts as a delayed button that coordinates with peers: a press, touch or Escape is accepted only
 * while no listed peer has been confirmed. Selection and cancellation reach the target as
 * SelectButton and UnSelectButton messages. Once a press is confirmed, the configured message
 * follows after the unscaled wait time. Touch follows one finger by its id, and a Canceled phase
 * on the stored touch means no finger is tracked.
 */
using UnityEngine;
using Obfuscator.Attribute;

public class ButtonController_Group : MonoBehaviour
{
	public GameObject _target;
	public Camera _camera;
	public bool _isBack;
	public bool _reset;
	public string sendMessage = "DoBackButton";
	public float _waitTime = 0.5f;
	public ButtonController_Group[] groupButtons;

	private Ray ray;
	private RaycastHit hit;
	private bool isSendMessage;
	private bool isButtoned;
	private float passTime;
	private bool isSelecting;

	private Touch touch;

	void Start()
	{
		isButtoned = false;
		isSendMessage = false;
		passTime = 0;
		// TouchProgress reads this Canceled phase as "no finger tracked" before it starts a new
		// touch.
		touch.phase = TouchPhase.Canceled;

		if (_camera == null)
		{
			_camera = Camera.main;
		}
	}

	public void ResetState()
	{
		isButtoned = false;
		isSendMessage = false;
		isSelecting = false;
		passTime = 0;
	}

	void Update()
	{
		if (!PopUpManager.Instance.isPopup && !isSendMessage &&  ! PopUpManager.Instance.IsLocked )
		{
			if (isSelecting)
			{
				passTime += Time.unscaledDeltaTime;
			}

			if (!isButtoned)
			{
				TouchProgress();
				MouseProgress();
				if (_isBack && Input.GetKeyDown(KeyCode.Escape) && NoGroupButtonTriggered() && !PopUpManager.Instance.isPopup )
				{
					isButtoned = true;
					isSelecting = true;
					_target.SendMessage("SelectButton");
					SoundManager.Instance.PlayEffect(List_EffectSound.Button_00);
				}
			}

			else if (!isSendMessage)
			{
				if (passTime >= _waitTime)
				{
					isSendMessage = true;
					SendMessageToTarget();
				}
			}
		}
	}

	/// <summary>
	/// Returns false as soon as any peer, this one included if listed, has been confirmed; an empty
	/// array returns true.
	/// </summary>
	bool NoGroupButtonTriggered()
	{
		for (int i = 0; i < groupButtons.Length; ++i)
		{
			if (groupButtons[i].isButtoned)
			{
				return false;
			}
		}

		return true;
	}

	void SendMessageToTarget()
	{
		_target.SendMessage(sendMessage);
		if (_reset)
		{
			isSendMessage = false;
			isButtoned = false;
			isSelecting = false;
			passTime = 0;
		}
	}

	void MouseProgress()
	{
		if (Input.GetMouseButtonDown(0))
		{
			ray = _camera.ScreenPointToRay(Input.mousePosition);
			if (Physics.Raycast(ray, out hit))
			{
				if (hit.collider.gameObject == this.gameObject && !isSelecting && NoGroupButtonTriggered())
				{
					isSelecting = true;
					_target.SendMessage("SelectButton");
					SoundManager.Instance.PlayEffect(List_EffectSound.Button_00);
				}
			}
		}
		if (isSelecting && Input.GetMouseButtonUp(0))
		{
			ray = _camera.ScreenPointToRay(Input.mousePosition);
			if (Physics.Raycast(ray, out hit))
			{
				if (hit.collider.gameObject == this.gameObject)
				{
					isButtoned = true;
					return;
				}
				else
				{
					_target.SendMessage("UnSelectButton");
				}
			}
			else
			{
				_target.SendMessage("UnSelectButton");
			}
		}
	}

	void TouchProgress()
	{
		// A new touch is looked for only while no finger is tracked.
		if (Input.touchCount > 0 && touch.phase == TouchPhase.Canceled)
		{
			for (int i = 0; i < Input.touchCount; ++i)
			{
				if (Input.GetTouch(i).phase == TouchPhase.Began)
				{
					ray = _camera.ScreenPointToRay(Input.GetTouch(i).position);
					if (Physics.Raycast(ray, out hit))
					{
						if (hit.collider.gameObject == this.gameObject && this.NoGroupButtonTriggered() )
						{
							isSelecting = true;
							touch = Input.GetTouch(i);
							_target.SendMessage("SelectButton");
							SoundManager.Instance.PlayEffect(List_EffectSound.Button_00);
						}
						// The loop stops at the first began touch whose ray hits any collider,
						// even one that is not this button.
						return;
					}
				}
			}
		}
		else if (touch.phase != TouchPhase.Canceled)
		{
			// Touch is a struct, so the stored copy is refreshed from the live touch with the same
			// finger id; if that finger is gone, the old phase is kept.
			for (int i = 0; i < Input.touchCount; ++i)
				if (Input.GetTouch(i).fingerId == touch.fingerId) touch = Input.GetTouch(i);
			if (touch.phase == TouchPhase.Ended)
			{
				// Tracking ends on release, wherever the touch lands.
				touch.phase = TouchPhase.Canceled;
				ray = _camera.ScreenPointToRay(touch.position);
				if (Physics.Raycast(ray, out hit))
				{
					if (hit.collider.gameObject == this.gameObject)
					{
						isButtoned = true;
					}
					else
					{
						_target.SendMessage("UnSelectButton");
					}
				}
				else
				{
					_target.SendMessage("UnSelectButton");
				}
			}
		}
	}
}
