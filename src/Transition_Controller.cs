using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class Transition_Controller : MonoBehaviour 
{
	private static Transition_Controller m_oInstance;

	public Image ui_TransitionImage;
	public Sprite[] sprites_Transition;

	public GameObject copyRight;
	
	public Text ui_LoadingText;

	VoidDelegate _EffectDelegate;

	public static Transition_Controller Instance {
		get {
			if(m_oInstance == null)
			{
				// The search runs when nothing is cached, and also after the cached object is
				// destroyed, since Unity's null check is true for destroyed objects.
				m_oInstance = FindObjectOfType<Transition_Controller>();
			}
			return m_oInstance;
		}
	}

	public string loadMessage;
	public string loadDots = "...";

	float timeValue = 2f;

	public void SetRandomSprite()
	{
		// Range with ints excludes the maximum, so indices run from 0 to Length-1.
		int random = Random.Range(0,sprites_Transition.Length);
		ui_TransitionImage.sprite = sprites_Transition[random];
	}

	readonly string STRING_DoTransitionEffect = "DoTransitionEffect";
	readonly string STRING_DoTransitionShowEffect = "DoTransitionShowEffect";
	readonly string STRING_DoTransitionHideEffect = "DoTransitionHideEffect";

	public void ShowLoading()
	{	
		loadDots = "...";
		// The first tick comes after 0.1 s and then one every 0.5 s. The message itself is set
		// just below.
		InvokeRepeating("InvokeDoLoadingMessage", 0.1f, 0.5f );
		SetLoadMessage("Loading");
		
		DontDestroyOnLoad(Instance.gameObject);

		ui_LoadingText.font = LanguageManager.GetFont();
	}

	public void SetLoadMessage(string _message)
	{
		if(ui_LoadingText != null)
		{
			loadMessage = _message;

			ui_LoadingText.text = string.Format("{0}{1}",loadMessage,loadDots);
		}
	}

	void InvokeDoLoadingMessage()
	{
		if(ui_LoadingText==null) {
			CancelInvoke("InvokeDoLoadingMessage");
			return;
		}
		
		// Dots cycle from ... to . to .. and back to ..., so one full cycle takes 1.5 s at the 0.5
		// s repeat rate.
		if(loadDots.Length >= 3) {
			loadDots = ".";
		} else if(loadDots.Length == 1) {
			loadDots = "..";
		} else {
			loadDots = "...";
		}
		
		ui_LoadingText.text = string.Format("{0}{1}",loadMessage,loadDots);
	}


	public float GetFillAmount()
	{
		return ui_TransitionImage.fillAmount;
	}

	public void ResetTransition()
	{
		ui_TransitionImage.sprite = sprites_Transition[0];

		_EffectDelegate = null;

		// Stopping coroutines keeps a running fill from overwriting the full fill set below. With
		// the delegate cleared, no callback fires.
		StopAllCoroutines();
		
		ui_TransitionImage.fillAmount = 1f;
	}
	
	public void ShowTransition(VoidDelegate _delegate)
	{
		SetRandomSprite();

		_EffectDelegate = _delegate;

		StopAllCoroutines();

		StartCoroutine(STRING_DoTransitionShowEffect);
	}

	public void HideTransition()
	{
		_EffectDelegate = null;

		StopAllCoroutines();
		
		StartCoroutine(STRING_DoTransitionHideEffect);
	}

	public void HideTransition(VoidDelegate _delegate)
	{
		_EffectDelegate = _delegate;
		
		StopAllCoroutines();

		StartCoroutine(STRING_DoTransitionHideEffect);
	}

	public void HideUnlock()
	{
		_EffectDelegate = null;
		
		StopAllCoroutines();
		
		ui_TransitionImage.fillAmount = 0f;
	}
			
	IEnumerator DoTransitionEffect()
	{
		float amount = 1f;
		float fill = 0f;

		ui_TransitionImage.fillAmount = 0f;
		
		ui_TransitionImage.fillClockwise = true;
		
		fill = 0f;
		amount = 1f;
		while(ui_TransitionImage.fillAmount < 1f)
		{
			// smoothDeltaTime follows Time.timeScale, so this effect fills and then empties at a
			// time-scaled pace.
			fill += amount * Time.smoothDeltaTime * timeValue;
			
			if(fill > 1f)
			{
				fill = 1f;
			}
			
			ui_TransitionImage.fillAmount = fill;
			yield return new WaitForEndOfFrame();
		}

		fill = 1f;
		amount = 1f;
		
		ui_TransitionImage.fillClockwise = false;
		
		while(ui_TransitionImage.fillAmount > 0f)
		{
			fill -= amount * Time.smoothDeltaTime * timeValue;
			
			if(fill < 0f)
			{
				fill = 0f;
			}
			
			ui_TransitionImage.fillAmount = fill;
			yield return new WaitForEndOfFrame();
		}
		
		if(_EffectDelegate != null) {
			_EffectDelegate();
		}
	}

	IEnumerator DoTransitionShowEffect()
	{
		float amount = 1f;
		float fill = 0f;
		
		ui_TransitionImage.fillAmount = 0f;
		
		ui_TransitionImage.fillClockwise = true;
		
		fill = 0f;
		amount = 1f;
		
		while(ui_TransitionImage.fillAmount < 1f)
		{
			// unscaledDeltaTime lets the show finish even when Time.timeScale is 0. With timeValue
			// 2, 30 frames of 1/60 s add 2*30/60 = 1, so the fill is complete after about 0.5 s.
			fill += amount * Time.unscaledDeltaTime * timeValue;
			
			if(fill > 1f)
			{
				fill = 1f;
			}
			
			ui_TransitionImage.fillAmount = fill;
			yield return new WaitForEndOfFrame();
		}

		// One more frame passes with the screen fully covered before the callback runs.
		yield return new WaitForEndOfFrame();

		if(_EffectDelegate != null) {
			_EffectDelegate();
		}
	}

	IEnumerator DoTransitionHideEffect()
	{
		float amount = 1f;
		float fill = 0f;

		ui_TransitionImage.fillAmount = 1f;
		
		fill = 1f;
		amount = 1f;
		
		ui_TransitionImage.fillClockwise = false;
		
		yield return new WaitForEndOfFrame();

		// Unlike the show fill, this uses smoothDeltaTime, so the hide speed follows
		// Time.timeScale.
		while(ui_TransitionImage.fillAmount > 0f)
		{
			fill -= amount * Time.smoothDeltaTime * timeValue;
			
			if(fill < 0f)
			{
				fill = 0f;
			}
			
			ui_TransitionImage.fillAmount = fill;
			yield return new WaitForEndOfFrame();
		}
		
		if(_EffectDelegate != null) {
			_EffectDelegate();
		}

		if(copyRight != null) {
			CancelInvoke("InvokeDoLoadingMessage");
			copyRight.SetActive(false);
			DestroyImmediate(copyRight);
			copyRight = null;

			ui_LoadingText.gameObject.SetActive(false);
			DestroyImmediate(ui_LoadingText.gameObject);
			ui_LoadingText = null;
		}
	}
}
