/*
 * Cycles every SpriteRenderer in _images through the _colors list in order, blending each color
 * into the next. After the last color it wraps back to the first, driven by a coroutine started in
 * OnEnable.
 */
using UnityEngine;
using System.Collections;

public class Effect_Color_SpriteRenderer : MonoBehaviour
{
	public SpriteRenderer[] _images;

	public Color[] _colors;
	int color_Current;
	int color_Target;
	Color _colorFinal;
	float time_Delta;
	public float speed;

	void OnEnable ()
	{
		color_Current = 0;
		color_Target = 1;
		_colorFinal = _colors [color_Current];

		for (int a = 0; a < _images.Length; a++) {
			_images [a].color = _colorFinal;
		}

		StartCoroutine (RoutineChangeColor ());
	}

	IEnumerator RoutineChangeColor ()
	{
		while (true) {

			if (time_Delta < 1f) {
				_colorFinal = Color.Lerp (_colors [color_Current], _colors [color_Target], time_Delta);
			} else {
				time_Delta = 0f;
				color_Current++;
				color_Target++;

				// The two indices wrap separately, so with 3 colors the pairs run 0 to 1, 1 to 2,
				// then 2 to 0.
				if (color_Current >= _colors.Length) {
					color_Current = 0;
				}
				if (color_Target >= _colors.Length) {
					color_Target = 0;
				}
			}

			for (int a = 0; a < _images.Length; a++) {
				_images [a].color = _colorFinal;
			}
			yield return new WaitForEndOfFrame ();
			// Each blend takes 1/speed seconds; with speed 2 it takes 0.5 s.
			time_Delta += Time.deltaTime * speed;
		}
	}
}
