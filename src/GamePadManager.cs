/*
 * Turns screen touches into a movement direction and push/skill button flags, and runs the skill
 * cooldown shown as the skill button's fill. Each Update, while the pause object is inactive and
 * the game is playing or in the tutorial, UpdateTouchInput first calls UpdateTouchButtons for
 * right-half touches. It then raycasts the first left-half touch onto the pad collider to pick a
 * direction relative to a floating pad center. Results are exposed as public fields such as
 * _touchDirection, _touchButtonX, _touchButtonSkill and _touchButtonSkillStop. SetCharacter must
 * run before TriggerSkill or the countdown methods, since they read _character, and it also sets
 * the cooldown length.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
public class GamePadManager : MonoBehaviour
{
	public Sprite _sprite_Hide;
	public Sprite _sprite_Fire;
	public Sprite _sprite_Range;
	public Sprite _sprite_Speed;
	public Sprite _sprite_Create;
	private Character_Controller _character;
	public Camera _camera;
	private readonly string STRING_MapTool_Ground = "MapTool_Ground";
	private readonly string STRING_PadTouchCollider = "PadTouchCollider";
	private readonly string STRING_Pad_ButtonX = "Image_Push_Normal";
	private readonly string STRING_Pad_ButtonSkill = "Image_Skill_Normal";
	private Ray _ray;
	private RaycastHit _hit;
	/// <summary>
	/// Counts down only while a left-half touch is held; at zero the pad arrows start fading, and
	/// the timer is refilled from _padShowTime.
	/// </summary>
	private float _padShowTimer = 2f;
	private float _padShowTime = 2f;
	private bool isShowPad = true;
	private readonly string STRING_Pad_JoyStick_Left = "Pad_JoyStick_Left";
	private readonly string STRING_Pad_JoyStick_Right = "Pad_JoyStick_Right";
	private readonly string STRING_Pad_JoyStick_Up = "Pad_JoyStick_Up";
	private readonly string STRING_Pad_JoyStick_Down = "Pad_JoyStick_Down";
	/// <summary>
	/// World-space center of the floating pad. It is dragged along when a touch moves more than
	/// maxDragValue away on X or Z, and it snaps back to basicCenterPosition when no left-half
	/// touch remains or the round ends.
	/// </summary>
	[SerializeField]
	private Vector3 centerPosition = Vector3.zero;
	private Vector3 touchPosition;
	private Touch _touch;
	public Direction _touchDirection;
	public bool _touchButtonX;
	public bool _touchButtonSkill;
	public bool _touchButtonSkillStop;
	public RectTransform padArrowTransform;
	public RectTransform ui_touchPoint;
	public GameObject arrow_Up;
	public GameObject arrow_Down;
	public GameObject arrow_Right;
	public GameObject arrow_Left;
	public GameObject button_Push;
	public ParticleSystem _effect_Push;
	public Image button_Skill;
	public Image button_Skill_Back;
	public UIEffect_Scale _effectScale_SkillButton;
	public ParticleSystem _effect_Skill;
	public SkillCountsManager _skillCount;
	private PadImageController beforePadImageController;
	private PadImageController tempPadImageController;
	private Vector3 dragOffset = Vector3.zero;
	/// <summary>
	/// Dead-zone radius: a touch closer than this to the center gives no direction. maxDragValue is
	/// the farthest a touch may sit from the center on one axis before the center is pulled after
	/// it.
	/// </summary>
	private float minDragValue = 0.5f;
	private float maxDragValue = 2f;
	public Vector3 mousePos;
	[SerializeField]
	private Vector3 basicCenterPosition;
	public Image[] padArrows;
	private float padAlpha;
	[SerializeField]
	private float _time_Skill;
	[SerializeField]
	private float _skillCoolTime;
	[SerializeField]
	private bool canUseSkill;
	/// <summary>
	/// The skill fires from the button only when both canUseSkill (cooldown done) and this are
	/// true; firing clears it and SetReadyCharacter sets it again.
	/// </summary>
	private bool readyCharacter;
	[SerializeField]
	private bool canUseSkillStop;
	/// <summary>
	/// Set only in tutorial mode, from the tutorial step index in Update.
	/// </summary>
	private bool _lockMove;
	private bool _lockPush;
	private Direction moveDirection;
	private Direction dragDirection;
	private float absOffsetX;
	private float absOffsetZ;
	[SerializeField]
	private Vector3 currentTouchPosition;
	private VoidDelegate finished_CountDown;
	public bool CanUseSkill => canUseSkill;
	public bool CanUseSkillStop => canUseSkillStop;
	/// <summary>
	/// Clears stop-skill availability and the button's scale effect without touching the cooldown
	/// timer or canUseSkill.
	/// </summary>
	public void ResetSkillButton()
	{
		canUseSkillStop = false;
		_effectScale_SkillButton.Reset();
		if (_skillCount != null)
		{
			_skillCount.Hide();
		}
	}
	public void ClearTouchDirection()
	{
		_touchDirection = Direction.None;
		ShowDirectionArrow(_touchDirection);
	}
	/// <summary>
	/// Picks the skill icon and cooldown seconds by skill type, with a shorter cooldown when
	/// CharacterUnlockRules marks the character special; for example, Fire gives 15 instead of 18.
	/// An unmatched skill type keeps the previous sprites and cooldown.
	/// </summary>
	public void SetCharacter(Character_Controller character)
	{
		_character = character;
		if (_character._skillType == UserSkillType.Hide)
		{
			button_Skill.sprite = _sprite_Hide;
			button_Skill_Back.sprite = _sprite_Hide;
			_skillCoolTime = 17f;
		}
		else if (_character._skillType == UserSkillType.Fire)
		{
			button_Skill.sprite = _sprite_Fire;
			button_Skill_Back.sprite = _sprite_Fire;
			if (CharacterUnlockRules.IsSpecialCharacter(_character._characterNumber))
			{
				_skillCoolTime = 15f;
			}
			else
			{
				_skillCoolTime = 18f;
			}
		}
		else if (_character._skillType == UserSkillType.Range)
		{
			button_Skill.sprite = _sprite_Range;
			button_Skill_Back.sprite = _sprite_Range;
			if (CharacterUnlockRules.IsSpecialCharacter(_character._characterNumber))
			{
				_skillCoolTime = 25f;
			}
			else
			{
				_skillCoolTime = 28f;
			}
		}
		else if (_character._skillType == UserSkillType.Create)
		{
			button_Skill.sprite = _sprite_Create;
			button_Skill_Back.sprite = _sprite_Create;
			if (CharacterUnlockRules.IsSpecialCharacter(_character._characterNumber))
			{
				_skillCoolTime = 28f;
			}
			else
			{
				_skillCoolTime = 33f;
			}
		}
		else if (_character._skillType == UserSkillType.Speed)
		{
			button_Skill.sprite = _sprite_Speed;
			button_Skill_Back.sprite = _sprite_Speed;
			if (CharacterUnlockRules.IsSpecialCharacter(_character._characterNumber))
			{
				_skillCoolTime = 28f;
			}
			else
			{
				_skillCoolTime = 30f;
			}
		}
		ClearTouchDirection();
	}
	/// <summary>
	/// The pad's scene position is recorded as basicCenterPosition, the home the pad returns to
	/// whenever it resets.
	/// </summary>
	private void Start()
	{
		if (_camera == null)
		{
			_camera = Camera.main;
		}
		padArrowTransform.gameObject.SetActive(true);
		ui_touchPoint.gameObject.SetActive(false);
		basicCenterPosition = padArrowTransform.position;
		centerPosition = basicCenterPosition;
		ResetSkillState();
	}
	/// <summary>
	/// Outside the tutorial the skill starts ready with a full button. In the tutorial it starts
	/// empty and unusable, and Update never refills it in tutorial mode.
	/// </summary>
	public void ResetSkillState()
	{
		if (_skillCount != null)
		{
			_skillCount.Hide();
		}
		button_Skill.fillAmount = 1f;
		canUseSkillStop = false;
		_time_Skill = 0f;
		if (GamePlayManager.Instance._gameMode == GameMode.TutorialMode)
		{
			button_Skill.fillAmount = 0f;
			canUseSkill = false;
			readyCharacter = false;
			_effectScale_SkillButton.enabled = false;
		}
		else
		{
			button_Skill.fillAmount = 1f;
			canUseSkill = true;
			readyCharacter = true;
			_effectScale_SkillButton.enabled = true;
		}
	}
	private void Update()
	{
		// While the pause object is active, input is skipped, but the cooldown below still
		// advances.
		if (!GamePlayManager.Instance.object_Pause.activeSelf)
		{
			// Only tutorial steps 3 and 4 take input. Step 3 allows movement but locks the push
			// button. Step 4 locks movement except Right and allows pushing. Any other step
			// returns before both input and cooldown.
			if (GamePlayManager.Instance._gameMode == GameMode.TutorialMode)
			{
				if (TutorialManager.Instance._index == 3)
				{
					_lockMove = false;
					_lockPush = true;
				}
				else
				{
					if (TutorialManager.Instance._index != 4)
					{
						return;
					}
					_lockMove = true;
					_lockPush = false;
				}
			}
			if (GamePlayManager.Instance.State == GameState.Game_Play || GamePlayManager.Instance._gameMode == GameMode.TutorialMode)
			{
				UpdateTouchInput();
			}
			else if (GamePlayManager.Instance.State == GameState.Game_Clear || GamePlayManager.Instance.State == GameState.Game_Over)
			{
				centerPosition = basicCenterPosition;
				padArrowTransform.position = centerPosition;
				ui_touchPoint.gameObject.SetActive(false);
				ShowDirectionArrow(Direction.None);
			}
		}
		// The cooldown runs only outside the tutorial and while canUseSkill is false. Fill is
		// elapsed over total; for example, 9 s into an 18 s cooldown gives 0.5.
		if (GamePlayManager.Instance._gameMode == GameMode.TutorialMode || canUseSkill)
		{
			return;
		}
		if (_time_Skill < _skillCoolTime)
		{
			_time_Skill += Time.deltaTime;
			button_Skill.fillAmount = _time_Skill / _skillCoolTime;
		}
		else
		{
			button_Skill.fillAmount = 1f;
			// The ready pulse is enabled only for a ready character; otherwise SetReadyCharacter
			// enables it later once the fill is full.
			if (readyCharacter)
			{
				_effectScale_SkillButton.enabled = true;
			}
			canUseSkill = true;
			canUseSkillStop = false;
		}
	}
	/// <summary>
	/// Fades every pad arrow from the first arrow's current alpha to zero at one alpha unit per
	/// second, ending when the first arrow reaches zero. It is started and stopped by name from
	/// UpdateTouchInput.
	/// </summary>
	private IEnumerator DoHidePad()
	{
		padAlpha = padArrows[0].color.a;
		while (padArrows[0].color.a > 0f)
		{
			padAlpha -= Time.deltaTime;
			if (padAlpha <= 0f)
			{
				padAlpha = 0f;
			}
			for (int i = 0; i < padArrows.Length; i++)
			{
				padArrows[i].color = new Color(1f, 1f, 1f, padAlpha);
			}
			yield return null;
		}
	}
	private void RestorePadArrows()
	{
		for (int i = 0; i < padArrows.Length; i++)
		{
			padArrows[i].color = new Color(1f, 1f, 1f, 1f);
		}
	}
	/// <summary>
	/// Fires the skill without checking canUseSkill or readyCharacter, unlike TriggerSkill.
	/// Restarting _time_Skill at zero with canUseSkill false makes Update run a fresh cooldown.
	/// </summary>
	public void ActionSkill()
	{
		_effect_Skill.Play();
		_effectScale_SkillButton.Reset();
		_touchButtonSkill = true;
		_touchButtonSkillStop = false;
		_touchButtonX = false;
		canUseSkill = false;
		canUseSkillStop = true;
		readyCharacter = false;
		_time_Skill = 0f;
	}
	public void SetReadyCharacter()
	{
		readyCharacter = true;
		if (button_Skill.fillAmount >= 1f)
		{
			_effectScale_SkillButton.enabled = true;
		}
	}
	public void ClearReadyCharacter()
	{
		readyCharacter = false;
		_effectScale_SkillButton.Reset();
	}
	/// <summary>
	/// Forwards to the callback stored by the last countdown call; a null callback does nothing.
	/// </summary>
	private void OnCountDownFinished()
	{
		if (finished_CountDown != null)
		{
			finished_CountDown();
		}
	}
	/// <summary>
	/// Spawns the pooled SkillCounts object on first use and reuses it afterwards. Requires
	/// _character and its currentMapUnit to be set.
	/// </summary>
	public void ShowSkillCountDown(int count, VoidDelegate finished)
	{
		finished_CountDown = finished;
		if (_skillCount == null)
		{
			GameObject gameObject = GameResources.SpawnFromPool("SkillCounts");
			_skillCount = gameObject.GetComponent<SkillCountsManager>();
		}
		_skillCount.ShowCount(count, _character.currentMapUnit.position, OnCountDownFinished);
	}
	/// <summary>
	/// Like ShowSkillCountDown, but parents the counter to the character at its origin, scaled to
	/// 0.7.
	/// </summary>
	public void ShowAttachedSkillCount(int count, VoidDelegate finished)
	{
		finished_CountDown = finished;
		if (_skillCount == null)
		{
			GameObject gameObject = GameResources.SpawnFromPool("SkillCounts");
			_skillCount = gameObject.GetComponent<SkillCountsManager>();
		}
		_skillCount.transform.SetParent(_character.transform);
		_skillCount.transform.localPosition = Vector3.zero;
		_skillCount.transform.localScale = new Vector3(0.7f, 0.7f, 0.7f);
		_skillCount.ShowCount(count, _character.currentMapUnit.position, OnCountDownFinished);
	}
	public void TriggerSkill()
	{
		if (canUseSkill && readyCharacter)
		{
			_effect_Skill.Play();
			// Only Fire and Create skills stop the ready pulse here.
			if (_character._skillType == UserSkillType.Fire || _character._skillType == UserSkillType.Create)
			{
				_effectScale_SkillButton.Reset();
			}
			_touchButtonSkill = true;
			_touchButtonSkillStop = false;
			_touchButtonX = false;
			canUseSkill = false;
			canUseSkillStop = true;
			readyCharacter = false;
			_time_Skill = 0f;
		}
	}
	/// <summary>
	/// Only the first touch on the left half of the screen drives the pad, and the method returns
	/// after handling it. With no such touch, the pad returns home, faded arrows are restored and
	/// all directions are cleared.
	/// </summary>
	private void UpdateTouchInput()
	{
		padArrowTransform.gameObject.SetActive(true);
		UpdateTouchButtons();
		for (int i = 0; i < Input.touchCount; i++)
		{
			_touch = Input.GetTouch(i);
			if (_touch.position.x < Screen.width / 2f)
			{
				_padShowTimer -= Time.deltaTime;
				if (_padShowTimer <= 0f && isShowPad)
				{
					isShowPad = false;
					_padShowTimer = _padShowTime;
					StartCoroutine("DoHidePad");
				}
				_ray = _camera.ScreenPointToRay(_touch.position);
				// If the ray misses the pad collider, currentTouchPosition keeps its last hit
				// point, so the direction comes from the previous position.
				if (Physics.Raycast(_ray, out _hit) && string.Equals(_hit.collider.name, STRING_PadTouchCollider))
				{
					currentTouchPosition = _hit.point;
					ui_touchPoint.position = currentTouchPosition;
					if (!ui_touchPoint.gameObject.activeSelf)
					{
						ui_touchPoint.gameObject.SetActive(true);
					}
					// Y is zeroed after placing the marker so the drag is measured on the XZ plane
					// only.
					currentTouchPosition.y = 0f;
				}
				dragOffset = currentTouchPosition - centerPosition;
				dragOffset.y = 0f;
				// Squared lengths are compared. With minDragValue 0.5, an offset of (0.3, 0, 0.3)
				// has a squared length of 0.18, below 0.25, so no direction. An offset of (0.6, 0,
				// 0.2) gives 0.40, and since |x| > |z| the direction is Right.
				if (dragOffset.sqrMagnitude >= minDragValue * minDragValue)
				{
					// Scaling keeps the dominant axis unchanged. An exact diagonal, where |x|
					// equals |z|, gives None.
					dragOffset = (currentTouchPosition - centerPosition).normalized * minDragValue;
					absOffsetX = Mathf.Abs(dragOffset.x);
					absOffsetZ = Mathf.Abs(dragOffset.z);
					if (absOffsetX > absOffsetZ)
					{
						if (dragOffset.x > 0f)
						{
							dragDirection = Direction.Right;
						}
						else
						{
							dragDirection = Direction.Left;
						}
					}
					else if (absOffsetX < absOffsetZ)
					{
						if (dragOffset.z > 0f)
						{
							dragDirection = Direction.Up;
						}
						else
						{
							dragDirection = Direction.Down;
						}
					}
					else
					{
						dragDirection = Direction.None;
					}
				}
				else
				{
					dragDirection = Direction.None;
				}
				// With movement locked, only Right or None survives.
				if (_lockMove && dragDirection != Direction.Right && dragDirection != Direction.None)
				{
					dragDirection = Direction.None;
				}
				moveDirection = dragDirection;
				// Arrows are redrawn only when the direction changes.
				if (_touchDirection != moveDirection)
				{
					_touchDirection = moveDirection;
					ShowDirectionArrow(_touchDirection);
				}
				// The center trails the touch on each axis. For example, with the center at x 0,
				// the touch at x 3 and maxDragValue 2, the center moves to x 1.
				if (moveDirection != Direction.None)
				{
					if (currentTouchPosition.x > centerPosition.x + maxDragValue)
					{
						centerPosition = new Vector3(currentTouchPosition.x - maxDragValue, centerPosition.y, centerPosition.z);
					}
					if (currentTouchPosition.x < centerPosition.x - maxDragValue)
					{
						centerPosition = new Vector3(currentTouchPosition.x + maxDragValue, centerPosition.y, centerPosition.z);
					}
					if (currentTouchPosition.z > centerPosition.z + maxDragValue)
					{
						centerPosition = new Vector3(centerPosition.x, centerPosition.y, currentTouchPosition.z - maxDragValue);
					}
					if (currentTouchPosition.z < centerPosition.z - maxDragValue)
					{
						centerPosition = new Vector3(centerPosition.x, centerPosition.y, currentTouchPosition.z + maxDragValue);
					}
					padArrowTransform.position = centerPosition;
				}
				return;
			}
		}
		if (centerPosition != basicCenterPosition)
		{
			centerPosition = basicCenterPosition;
			padArrowTransform.position = centerPosition;
		}
		ui_touchPoint.position = centerPosition;
		if (ui_touchPoint.gameObject.activeSelf)
		{
			ui_touchPoint.gameObject.SetActive(false);
		}
		if (!isShowPad)
		{
			isShowPad = true;
			StopCoroutine("DoHidePad");
			_padShowTimer = _padShowTime;
			RestorePadArrows();
		}
		dragDirection = Direction.None;
		moveDirection = Direction.None;
		ShowDirectionArrow(Direction.None);
		_touchDirection = Direction.None;
	}
	/// <summary>
	/// Scans right-half touches, and the first raycast hit on the push or skill button returns
	/// early, keeping this frame's flags. Every other path, including locked push, no hit or an
	/// unusable skill button, falls through to clear all button flags and hide button_Push.
	/// </summary>
	private void UpdateTouchButtons()
	{
		if (!_lockPush)
		{
			for (int i = 0; i < Input.touchCount; i++)
			{
				_touch = Input.GetTouch(i);
				if (_touch.position.x > Screen.width / 2f)
				{
					_ray = _camera.ScreenPointToRay(_touch.position);
					if (Physics.Raycast(_ray, out _hit))
					{
						if (string.Equals(_hit.collider.gameObject.name, STRING_Pad_ButtonX))
						{
							// An active button_Push marks a push that is already held, so a held
							// touch sets _touchButtonX on its first frame only. Releasing reaches
							// the clearing code below, which hides button_Push so the next press
							// registers again.
							if (!button_Push.activeSelf)
							{
								_touchButtonX = true;
								button_Push.SetActive(true);
								_effect_Push.Play();
							}
							else
							{
								_touchButtonX = false;
								_touchButtonSkill = false;
								_touchButtonSkillStop = false;
							}
							return;
						}
						if (string.Equals(_hit.collider.gameObject.name, STRING_Pad_ButtonSkill))
						{
							if (canUseSkill && readyCharacter)
							{
								TriggerSkill();
								return;
							}
							// The running skill can be stopped once, and only after 0.5 s have
							// passed since it started.
							if (canUseSkillStop && _time_Skill >= 0.5f)
							{
								_effectScale_SkillButton.Reset();
								_touchButtonSkillStop = true;
								canUseSkillStop = false;
								return;
							}
						}
					}
				}
			}
		}
		_touchButtonX = false;
		_touchButtonSkill = false;
		_touchButtonSkillStop = false;
		button_Push.SetActive(false);
	}
	/// <summary>
	/// Shows at most one arrow; None hides all four.
	/// </summary>
	private void ShowDirectionArrow(Direction direction)
	{
		if (direction == Direction.None)
		{
			arrow_Up.SetActive(false);
			arrow_Down.SetActive(false);
			arrow_Right.SetActive(false);
			arrow_Left.SetActive(false);
		}
		else if (direction == Direction.Right)
		{
			arrow_Up.SetActive(false);
			arrow_Down.SetActive(false);
			arrow_Right.SetActive(true);
			arrow_Left.SetActive(false);
		}
		else if (direction == Direction.Left)
		{
			arrow_Up.SetActive(false);
			arrow_Down.SetActive(false);
			arrow_Right.SetActive(false);
			arrow_Left.SetActive(true);
		}
		else if (direction == Direction.Up)
		{
			arrow_Up.SetActive(true);
			arrow_Down.SetActive(false);
			arrow_Right.SetActive(false);
			arrow_Left.SetActive(false);
		}
		else if (direction == Direction.Down)
		{
			arrow_Up.SetActive(false);
			arrow_Down.SetActive(true);
			arrow_Right.SetActive(false);
			arrow_Left.SetActive(false);
		}
	}
}
