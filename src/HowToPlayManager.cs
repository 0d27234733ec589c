/*
 * Drives a paged how-to-play screen. The pages sit side by side along x, and changing page slides
 * a camera transform with a coroutine while only the current page and one neighbour stay active.
 * Page changes come from three sources: the direction reported by padScrollManager in Update,
 * arrow buttons bound to the public scroll methods, and a horizontal touch swipe. All three go
 * through ScrollToNextPage or ScrollToPreviousPage, which do nothing while a scroll is running.
 * Holding a direction for 0.4 s, timed in LateUpdate, arms autoScroll so that more steps follow
 * without releasing. Input is ignored until the opening transition ends, and again once the exit
 * transition has begun.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class HowToPlayManager : MonoBehaviour
{
	#region Inspector variant
	/// <summary>
	/// Index of the last page, objects_Page.Length - 1; both scroll methods keep pageIndex within
	/// 0..maxPageIndex.
	/// </summary>
	private int maxPageIndex;
	public Transform _transformCamera;

	public GameObject[] objects_Page;
	public RectTransform[]	objects_PageRectTransform;
	public ButtonEffect arrow_Left;
	public ButtonEffect arrow_Right;
	public Image maxPageNumberImage;
	public Image pageNumberImage;
	public GamePadScrollManager padScrollManager;
	#endregion
	
	#region Member variant & Get/Set property
	private Vector3 startPosition;
	private Vector3 finishPosition;
	
	/// <summary>
	/// Negative, so finishPosition = -pageWidth * index moves the camera toward +x: page 2 gives x
	/// = 35.56.
	/// </summary>
	private readonly float pageWidth = -17.78f;
	/// <summary>
	/// DoScrollPage adds deltaTime * 8 to _time until it reaches 1, so a scroll lasts about 0.125
	/// s.
	/// </summary>
	private readonly float _speed = 8.0f;
	/// <summary>
	/// StartPageScroll stops and starts the coroutine by this name, so it must match the
	/// DoScrollPage method name.
	/// </summary>
	private readonly string STRING_DoScrollPage = "DoScrollPage";
	/// <summary>
	/// True while DoScrollPage runs; both scroll methods refuse to step while it is set.
	/// </summary>
	private bool scrolling;
	/// <summary>
	/// Set once by ExitToMainScene; after that Update returns at once and swipes are ignored.
	/// </summary>
	private bool pressedButton;

	private float _time;
	private int pageIndex;

	private float currentAxisHorizontal;
	private float beforeAxisHorizontal;

	private float amountAxisHorizontal;
	/// <summary>
	/// The direction that caused the last step; while it matches the held direction, no further
	/// step happens until autoScroll also matches.
	/// </summary>
	private Direction _direction;

	private Direction autoScroll;
	private Direction dir_checkPressButton;
	private bool doCheckPressButton;
	private float _time_checkPressButton;
	private bool isReady;

	/// <summary>
	/// Swipe threshold on the summed horizontal touch movement.
	/// </summary>
	private	float minDrag = 50f;
	[SerializeField]
	private float _delta;
	private float _doDelta;
	private Vector3 _beforePos;
	[SerializeField]
	private float _sumDelta;
	private Touch currentTouch;
	#endregion

	#region Initialize
	void Start()
	{
		pageIndex = 0;
		maxPageIndex = objects_Page.Length - 1;

		// A one-based page count is shown, so 5 pages read NumberSprites[5].
		maxPageNumberImage.sprite = GameResources.NumberSprites[maxPageIndex + 1];

		// Position 조정
		for(int i = 0; i <= maxPageIndex; ++i)
		{
			// Only pages 0 and 1 start active, matching the two-page window the scroll methods
			// keep.
			if(i <= 1)
				objects_Page[i].SetActive(true);
			else
				objects_Page[i].SetActive(false);

			objects_Page[i].transform.localPosition = new Vector3(1920f * i, 0f, 0f);
		}
		_transformCamera.localPosition = Vector3.zero;
		isReady = false;
		scrolling = false;
		pressedButton = false;

		// 화살표 처리
		ProcessArrow();

		// Input is only read after the transition finishes hiding and this callback sets isReady.
		Transition_Controller.Instance.HideTransition(() =>
		{
			isReady = true;
		});
	}
	#endregion

	#region MonoBehaviour_Func
	void Update()
	{
		if(isReady)
		{
			if(pressedButton)
				return;

			CheckInputHorizontal();
			if (Input.GetKeyDown(KeyCode.Z) || Input.GetKeyDown(KeyCode.Joystick1Button1))
			{
                DoBackButton();
			}
			// DoBackButton may have set pressedButton earlier in this frame, so the swipe check is
			// skipped once exit has started.
			if(pressedButton)
				return;

			// Touch swipes are only read when the pad reports no direction.
			if(padScrollManager.DragDirection == Direction.None)
				CheckDragScreen_Android();
		}
	}

	/// <summary>
	/// With Right held from rest, the first frame steps and starts the 0.4 s hold timer. Later
	/// frames do nothing because _direction is already Right, until LateUpdate sets autoScroll to
	/// Right. Each frame then requests a step, and the scroll guard limits this to one page per
	/// finished scroll. Releasing, which gives DragDirection None, clears _direction, autoScroll
	/// and the timer.
	/// </summary>
	void CheckInputHorizontal()
	{
		if(padScrollManager.DragDirection == Direction.None)
		{
			_direction = Direction.None;
			if(autoScroll != Direction.None)
				autoScroll = Direction.None;
			StopCheckPressButton();
		}
		// Reversing without passing through None also clears the state, so the new direction steps
		// in this same frame.
		if(_direction == Direction.Right && padScrollManager.DragDirection == Direction.Left)
		{
			_direction = Direction.None;
			if(autoScroll != Direction.None)
				autoScroll = Direction.None;
			StopCheckPressButton();
		}
		else if(_direction == Direction.Left && padScrollManager.DragDirection == Direction.Right)
		{
			_direction = Direction.None;
			if(autoScroll != Direction.None)
				autoScroll = Direction.None;
			StopCheckPressButton();
		}
		if(padScrollManager.DragDirection == Direction.Right)
		{
			if(autoScroll == Direction.Right || _direction != Direction.Right)
			{
				// At the last page a held Right only stops the timer, so autoScroll is not armed
				// against the edge.
				if(pageIndex < maxPageIndex)
				{
					_direction = Direction.Right;
					ScrollToNextPage();
					SoundManager.Instance.PlayUniqueEffect(List_EffectSound.Button_01);
					CheckPressButton(_direction);
				}
				else
				{
					StopCheckPressButton();
				}
			}
		}
		else if(padScrollManager.DragDirection == Direction.Left)
		{
			if(autoScroll == Direction.Left || _direction != Direction.Left)
			{
				if(pageIndex > 0)
				{
					_direction = Direction.Left;
					ScrollToPreviousPage();
					SoundManager.Instance.PlayUniqueEffect(List_EffectSound.Button_01);
					CheckPressButton(_direction);
				}
				else
				{
					StopCheckPressButton();
				}	
			}
		}
	}
	[Obfuscator.Attribute.DoNotRename]
	public void DoBackButton()
	{
		ExitToMainScene();
	}
	/// <summary>
	/// The pressedButton guard means repeated presses start only one transition.
	/// </summary>
	public void ExitToMainScene()
	{
        if (!pressedButton)
        {
            pressedButton = true;
            Transition_Controller.Instance.ShowTransition(LoadMainScene);
        }
	}
	private void LoadMainScene()
	{
		ChangeSceneManager.Instance.LoadScene(SceneKind.Scene_01_Main, true);
	}
	#endregion

	#region Click Button Event
	// Inspector에서 이벤트 지정
	public void ScrollToNextPage()
	{
		// Keeps the current and previous pages active. For example, stepping from 1 to 2 turns off
		// page 0 and turns on page 2, leaving {1, 2}.
		if(!scrolling && pageIndex < maxPageIndex)
		{
			if(arrow_Right.gameObject.activeSelf)
				arrow_Right.SetSelected();

			// Starting from the camera's actual position keeps the slide continuous.
			startPosition = _transformCamera.localPosition;
			finishPosition = new Vector3(-pageWidth * (pageIndex + 1), 0f ,0);

			++pageIndex;
			if(pageIndex > 1)
				objects_Page[pageIndex - 2].SetActive(false);
			objects_Page[pageIndex].SetActive(true);

			StartPageScroll();
			ProcessArrow();
		}
	}

	public void ScrollToPreviousPage()
	{
		// The mirror of ScrollToNextPage. With maxPageIndex 4, stepping from 3 to 2 turns off page
		// 4 and turns on page 2, leaving {2, 3}. The index check makes sure page pageIndex + 2
		// exists.
		if(!scrolling && pageIndex > 0)
		{
			if(arrow_Left.gameObject.activeSelf)
				arrow_Left.SetSelected();

			startPosition = _transformCamera.localPosition;
			finishPosition = new Vector3(-pageWidth * (pageIndex - 1), 0f ,0);

			--pageIndex;

			if(pageIndex < maxPageIndex - 1)
				objects_Page[pageIndex + 2].SetActive(false);
			objects_Page[pageIndex].SetActive(true);
			StartPageScroll();
			ProcessArrow();
		}
	}
	#endregion
	
	#region Process pageNumber & Arrow object
	/// <summary>
	/// Updates the one-based page number and hides the left arrow on page 0 and the right arrow on
	/// the last page.
	/// </summary>
	void ProcessArrow()
	{
		// currentPage
		pageNumberImage.sprite = GameResources.NumberSprites[pageIndex + 1];

		// arrow
		if(pageIndex == 0)
			arrow_Left.SetVisible(false);
		else
			arrow_Left.SetVisible(true);

		if(pageIndex == maxPageIndex)
			arrow_Right.SetVisible(false);
		else
			arrow_Right.SetVisible(true);
	}
	#endregion
	
	#region Do Scroll Page
	public void StartPageScroll()
	{
		// Stopping by name before starting means a new request replaces any scroll still in
		// flight.
		StopCoroutine(STRING_DoScrollPage);
		StartCoroutine(STRING_DoScrollPage);
	}
	/// <summary>
	/// Lerp is driven from 0 up to 1 or past it; at 60 fps each frame adds about 0.133, so the loop
	/// runs about 8 frames. Setting the final position afterwards lands the camera exactly on
	/// finishPosition even when _time overshoots.
	/// </summary>
	IEnumerator DoScrollPage()
	{
		_time = 0f;
		scrolling = true;
		while(_time < 1.0f)
		{
			_time += Time.deltaTime * _speed;
			_transformCamera.localPosition = Vector3.Lerp(startPosition, finishPosition, _time);
			yield return new WaitForEndOfFrame();
		}
		_transformCamera.localPosition = finishPosition;
		scrolling = false;
	}
	#endregion

	#region CheckPressButton
	/// <summary>
	/// Restarts the 0.4 s hold timer for dir; every step calls this, so the timer counts from the
	/// latest step.
	/// </summary>
	void CheckPressButton(Direction dir)
	{
		_time_checkPressButton = 0f;
		dir_checkPressButton = dir;
		doCheckPressButton = true;
	}
	void StopCheckPressButton()
	{
		doCheckPressButton = false;
	}
	/// <summary>
	/// Runs after Update each frame; once a direction has stayed unreleased for 0.4 s without
	/// StopCheckPressButton, autoScroll takes that direction.
	/// </summary>
	void LateUpdate()
	{
		if(doCheckPressButton)
		{
			_time_checkPressButton += Time.deltaTime;
			if(_time_checkPressButton >= 0.4f)
			{
				autoScroll = dir_checkPressButton;
				doCheckPressButton = false;
			}
		}
	}
	#endregion

	#region Check Slide Screen
	void CheckDragScreen_Editor()
	{
		if(Input.GetMouseButton(0) && !pressedButton)
		{
			if(_beforePos == Vector3.zero)
				_beforePos = Input.mousePosition;
			
			_delta = Input.mousePosition.x - _beforePos.x;
			_sumDelta += _delta;
			_beforePos = Input.mousePosition;
		}
		else
		{
			if(_sumDelta > minDrag)
			{
				ScrollToPreviousPage();
			}
			else if(_sumDelta < -minDrag)
			{
				ScrollToNextPage();
			}
			
			_delta = 0f;
			_sumDelta = 0f;
			_beforePos = Vector3.zero;
		}
	}
	/// <summary>
	/// Sums the x movement of the first touch while the finger is down, using a zero _beforePos to
	/// mean there is no previous sample. On release, a sum above 50 goes to the previous page and a
	/// sum below -50 goes to the next. For example, dragging from x 300 to x 200 gives -100, which
	/// goes to the next page. The state is then reset.
	/// </summary>
	void CheckDragScreen_Android()
	{
		if(Input.touchCount > 0 &&  !pressedButton)
		{
			currentTouch = Input.GetTouch(0);
			if(_beforePos == Vector3.zero)
				_beforePos = currentTouch.position;
			
			_delta = currentTouch.position.x - _beforePos.x;
			_beforePos = currentTouch.position;
			_sumDelta += _delta;
		}
		else
		{
			if(_sumDelta > minDrag)
			{
				ScrollToPreviousPage();
			}
			else if(_sumDelta < -minDrag)
			{
				ScrollToNextPage();
			}
			
			_delta = 0f;
			_sumDelta = 0f;
			_beforePos = Vector3.zero;
		}
	}
	#endregion
}
