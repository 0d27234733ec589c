/*
 * Fades the alpha of every UI Image in _images between minAlpha and maxAlpha at speed per second.
 * It holds waitTime_Max seconds at the top and waitTime_Min at the bottom. OnEnable stamps
 * startAlpha onto each recorded color and starts RoutineChangeAlpha, which owns the loop
 * afterwards.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class Effect_UI_Alpha : MonoBehaviour
{
	public Image[] _images;

	Color[] color_Current;

	public float startAlpha;
	public float minAlpha;
	public float maxAlpha;
	public float speed;
	public float waitTime_Min;
	public float waitTime_Max;

	float time_wait;
	float alpha_Current;
	Color color_Target;
	float time_Delta;
	int sign = 1;

	void OnEnable ()
	{
		color_Current = new Color[_images.Length];

		this.alpha_Current = startAlpha;
		for (int a = 0; a < _images.Length; a++) {
			this.color_Current [a] = _images [a].color;
			this.color_Current [a].a = this.alpha_Current;
			_images [a].color = this.color_Current [a];
		}
		StartCoroutine (RoutineChangeAlpha ());
	}

	IEnumerator RoutineChangeAlpha ()
	{
		if (startAlpha == minAlpha) {
			yield return new WaitForSeconds (waitTime_Min);
		} else {
			yield return new WaitForSeconds (waitTime_Max);
		}

		while (true) {
			if (speed != 0f) {
				// For example, speed 0.5 carries alpha from 0.2 to 1 in about 1.6 s of frames
				// before the top hold.
				this.alpha_Current += Time.deltaTime * sign * speed;
			} else {
				if (this.alpha_Current == minAlpha) {
					this.alpha_Current = maxAlpha;
				} else {
					this.alpha_Current = minAlpha;
				}
			}

			if (this.alpha_Current >= maxAlpha) {
				this.alpha_Current = maxAlpha;
				sign = -1;
				time_wait = waitTime_Max;
			} else if (this.alpha_Current <= minAlpha) {
				this.alpha_Current = minAlpha;
				sign = 1;
				time_wait = waitTime_Min;
			}
			for (int a = 0; a < _images.Length; a++) {
				this.color_Current [a].a = this.alpha_Current;
				_images [a].color = this.color_Current [a];
			}

			// The hold chosen at an end is spent once, after which the loop steps once per frame
			// again.
			if (time_wait>0f) {
				yield return new WaitForSeconds (time_wait);
				time_wait = 0f;
			} else {
				yield return new WaitForEndOfFrame ();
			}
		}
	}
}
