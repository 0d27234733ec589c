/*
 * Drives a character selection screen in which a horizontal row of CharacterListButton slots
 * scrolls under touch. Each slot is scaled and tinted by its distance from the centre, and a slot
 * that leaves one end is moved to the other end and given a new character. Update waits until the
 * entrance transition has finished. It then reads touch drags, or steers the nearest slot to the
 * centre while any of the three buttons reports IsSelecting, and ButtonUpdate moves the slots
 * while keeping selectCharacterIndex and selectCharacter on the centred character. Select, buy and
 * back share the pressedButton lock, and a successful purchase saves the unlock and reports
 * revenue to Adjust and Facebook.
 */
using UnityEngine;
using UnityEngine.UI;
using Obfuscator.Attribute;
using com.adjust.sdk;

public class CharacterSelectSceneManager : MonoBehaviour
{
	/// <summary>
	/// Backing field for Instance, found lazily with FindObjectOfType on first access and cached
	/// after that.
	/// </summary>
	private static CharacterSelectSceneManager _instance;

	public int disctance = 400;

	public CharacterInfoManager _infoController;

	public GameObject button_Select;
	public GameObject button_Buy;

	public ButtonController btn_Select;
	public ButtonController btn_Buy;
	public ButtonController btn_Back;

	public CharacterListButton[] buttons_List;

	/// <summary>
	/// Tint for a slot 400 or more units from the centre; a slot nearer the centre is lerped from
	/// this toward white.
	/// </summary>
	readonly Color color_UnSelect = new Color(0.7f, 0.7f, 0.7f, 1.0f);

	/// <summary>
	/// Image scale for a slot 400 or more units from the centre; a slot nearer the centre is lerped
	/// from this toward Vector3.one.
	/// </summary>
	Vector3 Scale_Small = new Vector3(0.7f, 0.7f, 0.7f);

	/// <summary>
	/// Holds the character's _characterNumber, not its list position, and is the key passed to
	/// SaveData, the purchase flow and the info panel.
	/// </summary>
	[SerializeField]
	int selectCharacter = 0;

	/// <summary>
	/// Position in GameResources.Characters of the centred character; ButtonUpdate moves it by one
	/// each time a slot wraps.
	/// </summary>
	[SerializeField]
	int selectCharacterIndex = 0;

	/// <summary>
	/// Stays false until the entrance transition's hide callback runs, so Update ignores input and
	/// scrolling until then.
	/// </summary>
	bool isReady = false;

	public Spotlight_Controller spotlight;

	public GameObject button_CharacterAnimation;

	public Text _skillDescription;

	public Text _text_Price;

	/// <summary>
	/// Spotlight state from the previous frame; comparing it with newTurnOnSpotLight means
	/// SetSpotlightState is called only when the state changes.
	/// </summary>
	bool turnOnSpotLight = false;

	bool newTurnOnSpotLight = false;

	public static CharacterSelectSceneManager Instance
	{ 
		get
		{
			if(_instance == null)
			{
				_instance = FindObjectOfType(typeof(CharacterSelectSceneManager)) as CharacterSelectSceneManager;
			}
			return _instance;
		}
	}

	private void Start()
	{
		// These assignments replace any inspector values for the two speeds, so scrolling always
		// uses 20 and 80.
		minScrollSpeed = 20f;
		maxScrollSpeed = 80f;

		touchTime = 0;

		isReady = false;

		selectCharacter = SaveData.SelectedCharacter;

		// The list is searched by character number because the saved value is a _characterNumber,
		// while the slots and scrolling work with list positions.
		selectCharacterIndex = GameResources.Characters.FindIndex(x => x.GetComponent<Character_Controller>()._characterNumber == SaveData.SelectedCharacter);

		lastCharacter = GameResources.Characters.Count - 1;

		PlayEntranceAnimation();

		spotlight.SetSpotlightState(true);

		_infoController.Hide();
	}

	[DoNotRename]
	public void GoOpenCharacterBoxScene()
	{
		// pressedButton lets only one navigation, select or buy action start; the scene change
		// that follows never clears it.
		if(pressedButton == false)
		{
			pressedButton = true;
			Transition_Controller.Instance.ShowTransition(_GoOpenCharacterBoxScene);
		}
	}

	void _GoOpenCharacterBoxScene()
	{
		ClearCharacter();
		ChangeSceneManager.Instance.LoadScene(SceneKind.Scene_06_OpenCharacterBox, true);
	}

	/// <summary>
	/// Only used as a scratch value inside InitButtons.
	/// </summary>
	int characterIndex;

	public void PlayEntranceAnimation()
	{
		InitButtons();

		Transition_Controller.Instance.HideTransition(() => { isReady = true; });
	}

	public void ShowBuyPrice(string text)
	{
		_text_Price.text = text;
		button_Select.SetActive(false);
		button_Buy.SetActive(true);
	}

	public void ShowSelectButton()
	{
		button_Select.SetActive(true);
		button_Buy.SetActive(false);
	}

	void InitButtons()
	{
		for(int Loop = 0; Loop < buttons_List.Length; Loop++)
		{
			// Slot 3 gets the saved character and its neighbours get consecutive indices; with
			// selectCharacterIndex 5, slots 0, 1, 2 and 3 get 2, 3, 4 and 5, and later slots
			// continue from 6.
			characterIndex = selectCharacterIndex-(3-Loop);

			if(characterIndex == selectCharacterIndex)
			{
				buttons_List[Loop].Configure(characterIndex, true);
			}
			else
			{
				buttons_List[Loop].Configure(characterIndex, false);
			}
		}
	}

	[DoNotRename]
	public void SelectCharacter()
	{
		if(pressedButton == false)
		{
			// Selection goes ahead only when SaveData.HasClearedStage reports true for the centred
			// character's number; otherwise the tap does nothing and the lock stays free.
			if(SaveData.HasClearedStage(selectCharacter) == true)
			{
				pressedButton = true;
				AnimationCharacter();
				SaveData.SelectedCharacter = selectCharacter;
				SaveData.SavePrefs();
				// Invoke looks the method up by this string, so renaming
				// GotoMainScene_SelectCharacter breaks the call without a compile error.
				Invoke("GotoMainScene_SelectCharacter", 0.5f);
			}
		}

	}

	[DoNotRename]
	public void AnimationCharacter()
	{
		CharacterListButton _btn = Find_CharacterButton(selectCharacterIndex);

		if(_btn != null)
		{
			_btn.PlayUnlockEffects();
		}
	}

	void GotoMainScene_SelectCharacter()
	{
		Transition_Controller.Instance.ShowTransition(_GotoMainScene);
	}

	[DoNotRename]
	public void BuyCharacter()
	{
		if(pressedButton == false)
		{
			pressedButton = true;

			if(GpgsManager.Inst.IsSignedIn == true)
			{
				// ResetPressedButton is passed as the second callback so the lock is released if
				// the purchase does not complete; OnPurchaseSucceeded releases it on success.
				PurchaseFlow.StartPurchase(OnPurchaseSucceeded, ResetPressedButton, CharacterNames.GetCharacterKey(selectCharacter));
			}
			else
			{
				// When not signed in, the lock is released only by the popup's callback.
				PopUpManager.Instance.ShowPopup(PopupKind.NeedGoogleLogin, false, ResetPressedButton);
			}
		}
	}

	public void ResetPressedButton()
	{
		pressedButton = false;
	}

	public void OnPurchaseSucceeded()
	{
		pressedButton = false;

		// The unlock is recorded under the character number and saved before the info panel is
		// refreshed for the now-owned character.
		SaveData.AddClearedStage(selectCharacter);

		CharacterListButton _btn = Find_CharacterButton(selectCharacterIndex);

		if(_btn != null)
		{
			_btn.TryUnlock();
		}

		SaveData.SavePrefs();

		_skillDescription.enabled = false;
		_infoController.ShowCharacter(selectCharacter);
		_skillDescription.enabled = true;

		AdjustEvent events = new AdjustEvent("YOUR_ADJUST_EVENT_TOKEN");

		// Special characters are reported at 2200 KRW and others at 1100 KRW, and the Facebook log
		// below uses the same split.
		if(CharacterUnlockRules.IsSpecialCharacter(selectCharacter))
		{
			events.setRevenue(2200, "KRW");
		}
		else
		{
			events.setRevenue(1100, "KRW");
		}

		Adjust.trackEvent(events);

		if (CharacterUnlockRules.IsSpecialCharacter(selectCharacter))
		{
			FacebookManager.Instance.LogCharacterPurchase(2200, selectCharacter);
		}
		else
		{
			FacebookManager.Instance.LogCharacterPurchase(1100, selectCharacter);
		}
	}

	void Update()
	{
		if(isReady == true)
		{
			// While any of the three buttons reports IsSelecting, touch is ignored and CheckCenter
			// settles the row; otherwise touch input drives the scroll.
			if(btn_Buy.IsSelecting == true || btn_Select.IsSelecting == true || btn_Back.IsSelecting == true)
			{
				CheckCenter();
			}
			else
			{
				CheckTouchInput();
			}

			ButtonUpdate();

			newTurnOnSpotLight = false;
			// The spotlight is on when any slot lies strictly between -100 and 100 on x.
			for(int Loop = 0; Loop < buttons_List.Length; Loop++)
			{
				if(buttons_List[Loop].ownRectTransform.localPosition.x > -100)
				{
					if(buttons_List[Loop].ownRectTransform.localPosition.x < 100)
					{
						newTurnOnSpotLight = true;
						break;
					}
				}
			}

			if(turnOnSpotLight != newTurnOnSpotLight)
			{
				turnOnSpotLight = newTurnOnSpotLight;
				spotlight.SetSpotlightState(turnOnSpotLight);
				// Turning the spotlight off also hides an open info panel; the panel reopens below
				// once scrolling stops near a slot.
				if(_infoController.IsActive() == true && turnOnSpotLight == false)
				{
					_infoController.Hide();
				}
			}

			// Info is shown only when the row has stopped, no finger is down and the spotlight is
			// on.
			if(_scrollDelta == 0)
			{
				if(Input.touchCount > 0)
				{
					return;
				}

				if(_infoController.IsActive() == false && turnOnSpotLight == true)
				{
					_skillDescription.enabled = false;
					_infoController.ShowCharacter(selectCharacter);
					_skillDescription.enabled = true;
				}
			}
		}
	}

	void ButtonUpdate()
	{
		if(_scrollDelta != 0)
		{
			// _scrollDoDelta keeps the step for this frame, because the loop may set _scrollDelta
			// to 0 partway through; every slot then still moves by the same amount and the spacing
			// is kept.
			_scrollDoDelta = _scrollDelta;

			if(_scrollDelta != 0)
			{
				_beforeScrollDelta = _scrollDelta;
			}

			for(int Loop = 0; Loop < buttons_List.Length; Loop++)
			{
				buttons_List[Loop].ownRectTransform.localPosition += new Vector3(_scrollDoDelta, 0, 0);

				// For a non-positive delta the lerp factor is -x/400 on the left side; a slot at x
				// = -200 gets t = 0.5, giving scale 0.85 and tint 0.85.
				if(_scrollDelta <= 0)			//오른쪽으로 스크롤 할때 이미지 보정
				{
					// In the slow, untouched case a slot within ±minScrollSpeed/2 (±10) snaps to
					// full size and stops the scroll. When dragging or moving faster, only x
					// exactly 0 gets full size and nothing stops here.
					if(_scrollDelta >= -minScrollSpeed && isTouchScrolling == false)
					{
						if(buttons_List[Loop].ownRectTransform.localPosition.x > -400f)
						{
							if(buttons_List[Loop].ownRectTransform.localPosition.x < -(minScrollSpeed * 0.5f))
							{
								buttons_List[Loop]._transformImages.localScale = Vector3.Lerp(Vector3.one, Scale_Small, -buttons_List[Loop].ownRectTransform.localPosition.x / 400f);
								buttons_List[Loop]._imageFlower.color = Color.Lerp(Color.white, color_UnSelect, -buttons_List[Loop].ownRectTransform.localPosition.x / 400f);
							}
							else if(buttons_List[Loop].ownRectTransform.localPosition.x >= -(minScrollSpeed * 0.5f) && buttons_List[Loop].ownRectTransform.localPosition.x <= minScrollSpeed * 0.5f)
							{
								buttons_List[Loop]._transformImages.localScale = Vector3.one;
								buttons_List[Loop]._imageFlower.color = Color.white;
								_scrollDelta = 0;
							}
							else if(buttons_List[Loop].ownRectTransform.localPosition.x > minScrollSpeed * 0.5f && buttons_List[Loop].ownRectTransform.localPosition.x < 400f)
							{
								buttons_List[Loop]._transformImages.localScale = Vector3.Lerp(Scale_Small, Vector3.one, 1f - (buttons_List[Loop].ownRectTransform.localPosition.x / 400f));
								buttons_List[Loop]._imageFlower.color = Color.Lerp(color_UnSelect, Color.white, 1f - (buttons_List[Loop].ownRectTransform.localPosition.x / 400f));
							}
							else
							{
								buttons_List[Loop]._transformImages.localScale = Scale_Small;
								buttons_List[Loop]._imageFlower.color = color_UnSelect;
							}
						}
						else
						{
							buttons_List[Loop]._transformImages.localScale = Scale_Small;
							buttons_List[Loop]._imageFlower.color = color_UnSelect;
						}
					}
					else
					{
						if(buttons_List[Loop].ownRectTransform.localPosition.x > -400f)
						{
							if(buttons_List[Loop].ownRectTransform.localPosition.x < 0)
							{
								buttons_List[Loop]._transformImages.localScale = Vector3.Lerp(Vector3.one, Scale_Small, -buttons_List[Loop].ownRectTransform.localPosition.x / 400f);
								buttons_List[Loop]._imageFlower.color = Color.Lerp(Color.white, color_UnSelect, -buttons_List[Loop].ownRectTransform.localPosition.x / 400f);
							}
							else if(buttons_List[Loop].ownRectTransform.localPosition.x == 0)
							{
								buttons_List[Loop]._transformImages.localScale = Vector3.one;
								buttons_List[Loop]._imageFlower.color = Color.white;
							}
							else if(buttons_List[Loop].ownRectTransform.localPosition.x > 0 && buttons_List[Loop].ownRectTransform.localPosition.x < 400f)
							{
								buttons_List[Loop]._transformImages.localScale = Vector3.Lerp(Scale_Small, Vector3.one, 1f - (buttons_List[Loop].ownRectTransform.localPosition.x / 400f));
								buttons_List[Loop]._imageFlower.color = Color.Lerp(color_UnSelect, Color.white, 1f - (buttons_List[Loop].ownRectTransform.localPosition.x / 400f));
							}
							else
							{
								buttons_List[Loop]._transformImages.localScale = Scale_Small;
								buttons_List[Loop]._imageFlower.color = color_UnSelect;
							}
						}
						else
						{
							buttons_List[Loop]._transformImages.localScale = Scale_Small;
							buttons_List[Loop]._imageFlower.color = color_UnSelect;
						}
					}
					//애니매이션, 버튼 초기화, 캐릭터 이동
					if(buttons_List[Loop].ownRectTransform.localPosition.x < -1200 - minScrollSpeed *0.5f)
					{
						buttons_List[Loop].ownRectTransform.localPosition += new Vector3(2800.0f, 0, 0);
						buttons_List[Loop].Configure(buttons_List[Loop]._characterIndex + buttons_List.Length, false);
						selectCharacterIndex += 1;
						if(selectCharacterIndex <= lastCharacter)
						{
							selectCharacter = GameResources.Characters[selectCharacterIndex].GetComponent<Character_Controller>()._characterNumber;
						}
						if(selectCharacterIndex > lastCharacter)
						{
							_scrollDelta = 0;
						}
					}	
				}
				else if(_scrollDelta >= 0)
				{
					if(_scrollDelta != 0)
					{
						_beforeScrollDelta = _scrollDelta;
					}


					if(_scrollDelta <= minScrollSpeed && isTouchScrolling == false)
					{
						if(buttons_List[Loop].ownRectTransform.localPosition.x > -400f)
						{
							if(buttons_List[Loop].ownRectTransform.localPosition.x < -(minScrollSpeed * 0.5f))
							{
								buttons_List[Loop]._transformImages.localScale = Vector3.Lerp(Scale_Small, Vector3.one, 1f - ((-buttons_List[Loop].ownRectTransform.localPosition.x) / 400f));
								buttons_List[Loop]._imageFlower.color = Color.Lerp(color_UnSelect, Color.white, 1f - ((-buttons_List[Loop].ownRectTransform.localPosition.x) / 400f));
							}
							else if(buttons_List[Loop].ownRectTransform.localPosition.x > minScrollSpeed * 0.5f && buttons_List[Loop].ownRectTransform.localPosition.x < 400f)
							{
								buttons_List[Loop]._transformImages.localScale = Vector3.Lerp(Vector3.one, Scale_Small, buttons_List[Loop].ownRectTransform.localPosition.x / 400f);
								buttons_List[Loop]._imageFlower.color = Color.Lerp(Color.white, color_UnSelect, buttons_List[Loop].ownRectTransform.localPosition.x / 400f);
							}
							else if(buttons_List[Loop].ownRectTransform.localPosition.x >= -(minScrollSpeed * 0.5f) && buttons_List[Loop].ownRectTransform.localPosition.x <= minScrollSpeed * 0.5f)
							{
								buttons_List[Loop]._transformImages.localScale = Vector3.one;
								buttons_List[Loop]._imageFlower.color = Color.white;
								_scrollDelta = 0;
							}
							else
							{
								buttons_List[Loop]._transformImages.localScale = Scale_Small;
								buttons_List[Loop]._imageFlower.color = color_UnSelect;
							}
						}
						else
						{
							buttons_List[Loop]._transformImages.localScale = Scale_Small;
							buttons_List[Loop]._imageFlower.color = color_UnSelect;
						}
					}
					else
					{
						if(buttons_List[Loop].ownRectTransform.localPosition.x > -400f)
						{
							if(buttons_List[Loop].ownRectTransform.localPosition.x < 0)
							{
								buttons_List[Loop]._transformImages.localScale = Vector3.Lerp(Scale_Small, Vector3.one, 1f - ((-buttons_List[Loop].ownRectTransform.localPosition.x) / 400f));
								buttons_List[Loop]._imageFlower.color = Color.Lerp(color_UnSelect, Color.white, 1f - ((-buttons_List[Loop].ownRectTransform.localPosition.x) / 400f));
							}
							else if(buttons_List[Loop].ownRectTransform.localPosition.x > 0 && buttons_List[Loop].ownRectTransform.localPosition.x < 400f)
							{
								buttons_List[Loop]._transformImages.localScale = Vector3.Lerp(Vector3.one, Scale_Small, buttons_List[Loop].ownRectTransform.localPosition.x / 400f);
								buttons_List[Loop]._imageFlower.color = Color.Lerp(Color.white, color_UnSelect, buttons_List[Loop].ownRectTransform.localPosition.x / 400f);
							}
							else if(buttons_List[Loop].ownRectTransform.localPosition.x == 0)
							{
								buttons_List[Loop]._transformImages.localScale = Vector3.one;
								buttons_List[Loop]._imageFlower.color = Color.white;
							}
							else
							{
								buttons_List[Loop]._transformImages.localScale = Scale_Small;
								buttons_List[Loop]._imageFlower.color = color_UnSelect;
							}
						}
						else
						{
							buttons_List[Loop]._transformImages.localScale = Scale_Small;
							buttons_List[Loop]._imageFlower.color = color_UnSelect;
						}
					}

					//애니매이션, 버튼 초기화, 캐릭터 이동
					if(buttons_List[Loop].ownRectTransform.localPosition.x > 1200 + minScrollSpeed * 0.5f)
					{
						buttons_List[Loop].ownRectTransform.localPosition -= new Vector3(2800.0f, 0, 0);
						buttons_List[Loop].Configure(buttons_List[Loop]._characterIndex - buttons_List.Length, false);
						selectCharacterIndex -= 1;
						if(selectCharacterIndex >= 0)
						{
							selectCharacter = GameResources.Characters[selectCharacterIndex].GetComponent<Character_Controller>()._characterNumber;
						}
						if(selectCharacterIndex < 0)
						{
							_scrollDelta = 0;
						}
					}
				}					
			}
		}	
	}

	void CheckCenter()
	{
		// The threshold is set to 0.9 on every call, replacing the field's 0.7. With scale lerping
		// from 1 to 0.7 over 400 units, 0.9 means a slot within about 133 units of the centre.
		minCenterScale = 0.9f;

		if(centerButton != null)
		{
			// A held centre slot is dropped once it shrinks below the threshold, and the animation
			// button hides with it.
			if(centerButton._transformImages.localScale.x < minCenterScale)
			{
				button_CharacterAnimation.SetActive(false);
				centerButton = null;
			}
		}
			
		if(centerButton == null)
		{
			// Picks the largest slot above the threshold, which is the one closest to the centre.
			for(int Loop = 0; Loop < buttons_List.Length; Loop++)
			{
				if(minCenterScale < buttons_List[Loop]._transformImages.localScale.x)
				{
					if(centerButton == null)
					{
						centerButton = buttons_List[Loop];
					}
					else
					{
						if(centerButton._transformImages.localScale.x < buttons_List[Loop]._transformImages.localScale.x)
						{
							centerButton = buttons_List[Loop];
						}
					}
				}
			}
		}

		// With no slot near the centre, the row keeps creeping at minScrollSpeed in the direction
		// of the last non-zero scroll.
		if(centerButton == null)
		{
			if(_beforeScrollDelta > 0)
			{
				_scrollDelta = minScrollSpeed;
			}
			else
			{
				_scrollDelta = -minScrollSpeed;
			}
		}

		if(centerButton != null)
		{
			button_CharacterAnimation.SetActive(true);
			// Steers the centre slot back at minScrollSpeed until it lies within ±10.
			// ButtonUpdate's slow branch snaps it and zeroes the scroll in that same window.
			if(centerButton.ownRectTransform.localPosition.x > minScrollSpeed * 0.5f)
			{
				_scrollDelta = -minScrollSpeed;
			}
			else if(centerButton.ownRectTransform.localPosition.x < -(minScrollSpeed * 0.5f))
			{
				_scrollDelta = minScrollSpeed;
			}
			else if(_scrollDelta != 0)
			{
				_scrollDelta = 0;
			}
		}
	}

	void ClearCharacter()
	{
		for(int Loop = 0; Loop < buttons_List.Length; Loop++)
		{
			buttons_List[Loop].ReleaseCharacter();
		}
	}

	[DoNotRename]
	public void GotoMainScene()
	{
		if(pressedButton == false)
		{
			pressedButton = true;
			Transition_Controller.Instance.ShowTransition(_GotoMainScene);
		}
	}

	void _GotoMainScene()
	{
		ClearCharacter();
		ChangeSceneManager.Instance.LoadScene(SceneKind.Scene_01_Main, true);
	}

	/// <summary>
	/// Returns the slot currently showing list position index, or null when no slot in the row
	/// holds it.
	/// </summary>
	CharacterListButton Find_CharacterButton(int index)
	{
		for(int Loop = 0; Loop < buttons_List.Length; Loop++)
		{
			if(buttons_List[Loop]._characterIndex == index)
			{
				return buttons_List[Loop];
			}
		}

		return null;
	}

	//--------------------------Slide-----------------------
	public float minScrollSpeed = 20f;

	public float maxScrollSpeed = 40f;

	float minCenterScale = 0.7f;

	float minDrag = 10f;

	[SerializeField]
	float _beforeScrollDelta = 0;

	[SerializeField]
	float _scrollDelta = 0;

	float _scrollDoDelta = 0;

	[SerializeField]
	CharacterListButton centerButton; 

	/// <summary>
	/// Set by navigation, select and buy; only the purchase callbacks clear it. While set, touch no
	/// longer scrolls the row.
	/// </summary>
	bool pressedButton = false;

	void CheckTouchInput()
	{
		if(Input.touchCount > 0)
		{
			if(pressedButton == false)
			{
				scrollCurrentTouch = Input.GetTouch(0);

				// A zero _beforePos marks a new touch, so the first frame of a drag gives a delta
				// of 0 rather than a jump from the previous touch.
				if(_beforePos == Vector3.zero)
				{
					_beforePos = scrollCurrentTouch.position;
				}

				_scrollDelta = scrollCurrentTouch.position.x - _beforePos.x;
				_beforePos = scrollCurrentTouch.position;

				// Clamped to ±maxScrollSpeed, which is 80 after Start.
				if(_scrollDelta > maxScrollSpeed)
				{
					_scrollDelta = maxScrollSpeed;
				}
				else if(_scrollDelta < -maxScrollSpeed)
				{
					_scrollDelta = -maxScrollSpeed;
				}

				touchTime += Time.deltaTime;
				if(isTouchScrolling == false)
				{
					// Until a drag is recognised, held for 0.5 s or moved more than minDrag (10)
					// in one frame, the delta is zeroed, so a short tap does not scroll.
					if(touchTime >= 0.5f || _scrollDelta > minDrag || _scrollDelta < -minDrag)
					{
						isTouchScrolling = true;
						button_CharacterAnimation.SetActive(false);
					}
					else
					{
						_scrollDelta = 0;
					}
				}

				// A positive delta moves slots right toward index 0. When the slot for index 0 is
				// within ±10 of the centre the drag stops, and when it is past the centre on the
				// right it is pushed back at minScrollSpeed.
				if(_scrollDelta > 0)
				{
					edgeButton = Find_CharacterButton(0);

					if(edgeButton != null)
					{
						if(edgeButton.ownRectTransform.localPosition.x > -(minScrollSpeed * 0.5f))
						{
							if(edgeButton.ownRectTransform.localPosition.x < minScrollSpeed * 0.5f)
							{
								_scrollDelta = 0;
							}
							else if(edgeButton.ownRectTransform.localPosition.x > minScrollSpeed * 0.5f)
							{
								_scrollDelta = -minScrollSpeed;
							}
						}
					}

					edgeButton = null;
				}
				else if(_scrollDelta < 0)
				{
					// Same limit at the other end, using the slot that shows lastCharacter.
					edgeButton = Find_CharacterButton(lastCharacter);

					if(edgeButton != null)
					{
						if(edgeButton.ownRectTransform.localPosition.x > -(minScrollSpeed * 0.5f) && edgeButton.ownRectTransform.localPosition.x < minScrollSpeed * 0.5f)
						{
							_scrollDelta = 0;
						}
						else if(edgeButton.ownRectTransform.localPosition.x < -(minScrollSpeed * 0.5f))
						{
							_scrollDelta = minScrollSpeed;
						}
					}

					edgeButton = null;
				}
			}
		}
		else
		{
			// Releasing the finger resets the drag state so the next touch starts fresh.
			touchTime = 0;
			if(isTouchScrolling == true)
			{
				isTouchScrolling = false;
			}
			_beforePos = Vector3.zero;

			// Speeds beyond minScrollSpeed decay by deltaTime times 40 (or 30); a release at 80
			// falls to 20 after (80 - 20) / 40 = 1.5 s.
			if(_scrollDelta > minScrollSpeed)
			{
				if(_scrollDelta > 20)
				{
					_scrollDelta -= Time.deltaTime * 40f;	
				}
				else
				{
					_scrollDelta -= Time.deltaTime * 30f;						
				}
			}
			else if(_scrollDelta < -minScrollSpeed)
			{
				if(_scrollDelta < -20)
				{
					_scrollDelta += Time.deltaTime * 40f;
				}
				else
				{
					_scrollDelta += Time.deltaTime * 30f;
				}
			}
			else if(_scrollDelta > 0)
			{
				// Speeds between 0 and minScrollSpeed are raised to ±minScrollSpeed so the row
				// keeps creeping until ButtonUpdate snaps a slot.
				_scrollDelta = minScrollSpeed;
			}
			else if(_scrollDelta < 0)
			{
				_scrollDelta = -minScrollSpeed;
			}
			else
			{
				// Once the row is still, CheckCenter makes sure a slot ends centred.
				CheckCenter();
			}
		}
	}

	/// <summary>
	/// Last touch position; Vector3.zero means no touch is in progress.
	/// </summary>
	Vector3 _beforePos;

	[SerializeField]
	bool isTouchScrolling = false;

	CharacterListButton edgeButton;

	Touch scrollCurrentTouch;

	/// <summary>
	/// Seconds the current touch has been held; only used for the 0.5 s drag threshold.
	/// </summary>
	float touchTime;

	/// <summary>
	/// Highest valid index into GameResources.Characters, which sets the right-hand scroll limit
	/// and the stop point of the left wrap.
	/// </summary>
	int lastCharacter;
}
