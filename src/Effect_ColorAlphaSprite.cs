/*
 * Drives a repeating pulse on the UI Images from Update. Alpha eases from minAlpha up to maxAlpha
 * over time_ResetWait seconds, then eases back down over the same time. It then drops to 0 and
 * holds for 2.5 seconds before the next rise. Each Image keeps the color it had in Start, with
 * only alpha changing.
 */
using UnityEngine;
using UnityEngine.UI;

public class Effect_ColorAlphaSprite : MonoBehaviour
{
	public Image[] _images;
	Color[] _colorMain;

	public float minAlpha;
	public float maxAlpha;

	Color _color;
	float time_Delta;
	float time_Wait;
	float time_ResetWait;
	int fadeSign = 1;


	// Use this for initialization
	void Start ()
	{
		fadeSign = 1;
		time_Delta = 0f;
		time_Wait = 0f;
		time_ResetWait = 1.5f;
		_colorMain = new Color[_images.Length];
		for (int a = 0; a < _images.Length; a++) {
			_colorMain [a] = _images [a].color;
		}
	}

	// Update is called once per frame
	void Update ()
	{
		// A time_Wait of 0 means fading; a nonzero value means a hold is counting down and colors
		// are left alone.
		if (time_Wait == 0f) {
			time_Delta += Time.deltaTime;

			if (time_Delta >= time_ResetWait) {

				if (fadeSign > 0) {
					for (int a = 0; a < _images.Length; a++) {
						_colorMain [a].a = maxAlpha;
					}
					fadeSign = -1;
				} else {
					for (int a = 0; a < _images.Length; a++) {
						_colorMain [a].a = 0f;
					}
					fadeSign = 1;
					time_Wait = 2.5f;
				}

				time_Delta = 0f;
			} else {
				if (fadeSign > 0) {
					for (int a = 0; a < _images.Length; a++) {
						// With the 1.5 s span, a time_Delta of 0.75 gives t 0.5, so SmoothStep
						// lands halfway between the ends.
						_colorMain [a].a = Mathf.SmoothStep (minAlpha, maxAlpha, time_Delta / time_ResetWait);
					}
				} else {
					for (int a = 0; a < _images.Length; a++) {
						_colorMain [a].a = Mathf.SmoothStep (maxAlpha, minAlpha, time_Delta / time_ResetWait);
					}
				}
			}

			for (int a = 0; a < _images.Length; a++) {
				_images [a].color = _colorMain [a];
			}

		} else {
			time_Delta += Time.deltaTime;
			if (time_Delta >= time_Wait) {
				time_Delta = 0f;
				time_Wait = 0f;
			}
		}

	}
}
