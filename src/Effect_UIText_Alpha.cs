/*
 * Fades the alpha of every UI Text in _texts between minAlpha and maxAlpha, holding waitTime_Max
 * seconds at the top and waitTime_Min at the bottom. OnEnable records each text's color with
 * startAlpha applied, then starts RoutineChangeAlpha, which loops from then on. Only alpha is
 * rewritten.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class Effect_UIText_Alpha : MonoBehaviour
{
	public Text[] _texts;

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
		color_Current = new Color[_texts.Length];

		this.alpha_Current = startAlpha;
		for (int a = 0; a < _texts.Length; a++) {
			this.color_Current [a] = _texts [a].color;
			this.color_Current [a].a = this.alpha_Current;
			_texts [a].color = this.color_Current [a];
		}
		StartCoroutine (RoutineChangeAlpha ());
	}

	IEnumerator RoutineChangeAlpha ()
	{
		// The first hold matches the end that startAlpha sits at; any startAlpha other than
		// minAlpha gets the top-end hold.
		if (startAlpha == minAlpha) {
			yield return new WaitForSeconds (waitTime_Min);
		} else {
			yield return new WaitForSeconds (waitTime_Max);
		}

		while (true) {
			if (speed != 0f) {
				this.alpha_Current += Time.deltaTime * sign * speed;
			} else {
				// A speed of 0 makes each step jump to the opposite end instead of ramping.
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
			for (int a = 0; a < _texts.Length; a++) {
				this.color_Current [a].a = this.alpha_Current;
				_texts [a].color = this.color_Current [a];
			}

			if (time_wait>0f) {
				yield return new WaitForSeconds (time_wait);
				time_wait = 0f;
			} else {
				yield return new WaitForEndOfFrame ();
			}
		}
	}
}
