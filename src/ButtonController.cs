/*
 * Turns a mouse press and release on this object's collider, or Escape on a back button, into a
 * delayed SendMessage to a target. Update moves through three flags: selecting starts an unscaled
 * timer, buttoned waits for it to reach the select time, and isSendMessage then blocks all input
 * until a reset. The optional ButtonEffect mirrors these steps as holding, selected or idle. Input
 * is ignored while grayed, and for non-popup buttons while the popup manager is locked or showing
 * a popup.
 */
using UnityEngine;
using Obfuscator.Attribute;
using UnityEngine.UI;

public class ButtonController : MonoBehaviour
{
	public GameObject _target;
	public ButtonEffect _button;
	public Camera _camera;
	public bool _isBack;
	public bool _reset;
	public string sendMessage = "DoBackButton";
	public float _selectTime = 0.5f;
	public bool isPlaySound = true; 

	public bool _isSoundButton;
	public bool _isPopupButton;

	[SerializeField]
	private bool _isSelecting;
	public bool IsSelecting{
		get{ return _isSelecting; } 
	}

	private Ray _ray;
	private RaycastHit _hit;
	[SerializeField]
	private bool isSendMessage;
	[SerializeField]
	private bool isButtoned;
	private float _time;
	public bool isGray;

	public Image[] _images;
	Animator _animator;
	Animator GetAnimator{
		get{
			if(_animator == null)
				_animator = GetComponent<Animator>();
			return _animator;
		}
	}

	void Start()
	{
		isButtoned =
			isSendMessage =
			_isSelecting = false;
		_time = 0f;

		if (_camera == null)
		{
			_camera = Camera.main;
		}

		_images = GetComponentsInChildren<Image>();
	}

	public void SetGray(bool isGray)
	{
		// SetGray can run before Start has filled the list, so the child images are gathered here
		// if it is empty.
		if ( _images == null || _images.Length == 0 )
			_images = GetComponentsInChildren<Image>();
		this.isGray = isGray;
		if ( isGray )
		{
			for ( int i = 0; i < _images.Length; ++i )
				_images[i].material.SetFloat( "_EffectAmount", 1f );
			GetAnimator.PlayInFixedTime( "Button_Normal" );
			// A requested state is applied on the animator's next update, which a disabled
			// animator never runs, so it is applied here.
			GetAnimator.Update( 0f );
			GetAnimator.enabled = false;
		}
		else
		{
			for ( int i = 0; i < _images.Length; ++i )
				_images[i].material.SetFloat( "_EffectAmount", 0f );
			GetAnimator.enabled = true;
		}
	}

	public void ResetState()
	{
		isButtoned =
			isSendMessage =
			_isSelecting = false;
		_time = 0f;
	}

	void Update()
	{
		if ( isGray || ( ! _isPopupButton && PopUpManager.Instance.IsLocked ) )
			return;
		if ( ! _isPopupButton && PopUpManager.Instance.isPopup )
			return;

		if (!isSendMessage)
		{
			// Unscaled time keeps the delay running even when Time.timeScale is 0.
			if (_isSelecting)
				_time += Time.unscaledDeltaTime;
			if (!isButtoned)
			{
				ButtonProgress_Tap();
				if (_isBack && Input.GetKeyDown(KeyCode.Escape))
				{
					isButtoned = _isSelecting = true;
					
					if (_button != null)
						_button.SetSelected();
					if ( isPlaySound )
						SoundManager.Instance.PlayEffect(List_EffectSound.Button_00);
				}
			}
			else
			{
				if( ! isSendMessage )
				{
					// Example: with the default 0.5 s, the message goes out on the first frame at
					// least half a second after the press, because the timer has counted since
					// selection began.
					if (_time >= _selectTime)
					{
						isSendMessage = true;
						SendMessageToTarget();
					}
				}
			}
		}
	}

	void SendMessageToTarget()
	{
		if (!string.IsNullOrEmpty(sendMessage))
			_target.SendMessage(sendMessage);
		// Without reset, isSendMessage stays true and the button ignores all input until
		// ResetState is called.
		if (_reset)
		{
			isSendMessage =
				isButtoned =
				_isSelecting = false;
			_time = 0f;
		}
	}

	void ButtonProgress_Tap()
	{
		if (Input.GetMouseButtonDown(0))
		{
			_ray = _camera.ScreenPointToRay(Input.mousePosition);
			// A press counts only if the ray's first hit is this object's own collider and no
			// selection is already under way.
			if ( Physics.Raycast( _ray, out _hit ) && _hit.collider.gameObject == this.gameObject && ! _isSelecting )
			{
				_isSelecting = true;
				if (_button != null)
					_button.SetHolding();
				if ( isPlaySound)
				if( ! _isSoundButton || SoundManager.Instance.EffectVolume == 0f )
					SoundManager.Instance.PlayUniqueEffect( List_EffectSound.Button_00 );
			}
		}
		// Releasing off the object cancels: the effect goes idle, and all flags and the timer
		// clear.
		if (_isSelecting && Input.GetMouseButtonUp(0))
		{
			_ray = _camera.ScreenPointToRay(Input.mousePosition);
			if (Physics.Raycast(_ray, out _hit))
			{
				if (_hit.collider.gameObject == this.gameObject)
				{
					if (_button != null)
						_button.SetSelected();
					isButtoned = true;
					return;
				}
			}
			if (_button != null)
				_button.SetIdle();
			ResetState();
		}
	}
}
