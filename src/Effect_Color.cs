/*
 * Fades the alpha of every SpriteRenderer in _images between minAlpha and maxAlpha, holding at
 * each end for a random time. When sprites are given, it also swaps all renderers to a new sprite
 * each time the fade bottoms out. OnEnable records each renderer's color, applies startAlpha and
 * the first sprite, then starts RoutineChangeAlpha, which runs the loop from then on. Only the
 * alpha channel is ever rewritten.
 */
using UnityEngine;
using System.Collections;

public class Effect_Color : MonoBehaviour
{
	public SpriteRenderer[] _images;

	public Sprite[] _sprites;
	int sprite_Current;

	Color[] color_Current;

	public float startAlpha;
	public float minAlpha;
	public float maxAlpha;
	public float speed;
	public float max_waitTime_Min;
	public float max_waitTime_Max;

	public float min_waitTime_Min;
	public float min_waitTime_Max;

	float time_wait;
	float alpha_Current;
	Color color_Target;
	float time_Delta;
	/// <summary>
	/// Direction of the fade: 1 rises toward maxAlpha, -1 falls toward minAlpha.
	/// </summary>
	int sign = 1;

	void OnEnable ()
	{
		sprite_Current = 0;
		color_Current = new Color[_images.Length];

		this.alpha_Current = startAlpha;
		for (int a = 0; a < _images.Length; a++) {
			this.color_Current [a] = _images [a].color;
			this.color_Current [a].a = this.alpha_Current;
			_images [a].color = this.color_Current [a];

			if (_sprites.Length > 0) {
				_images [a].sprite = _sprites [sprite_Current];
			}
		}
		StartCoroutine (RoutineChangeAlpha ());
	}

	IEnumerator RoutineChangeAlpha ()
	{

		// The first hold is always a low-end one, whatever startAlpha is.
		time_wait = Random.Range (this.min_waitTime_Min, this.min_waitTime_Max);
		yield return new WaitForSeconds (time_wait);
		time_wait = 0f;

		while (true) {
			if (speed != 0f) {
				this.alpha_Current += Time.deltaTime * sign * speed;
			} else {
				// With speed 0, each step jumps straight to the other end instead of ramping.
				if (this.alpha_Current == minAlpha) {
					this.alpha_Current = maxAlpha;
				} else {
					this.alpha_Current = minAlpha;
				}
			}

			if (this.alpha_Current >= maxAlpha) {
				this.alpha_Current = maxAlpha;
				sign = -1;
				time_wait = Random.Range (this.max_waitTime_Min, this.max_waitTime_Max);
			} else if (this.alpha_Current <= minAlpha) {
				this.alpha_Current = minAlpha;
				sign = 1;
				time_wait = Random.Range (this.min_waitTime_Min, this.min_waitTime_Max);

				if (_sprites.Length > 0) {
					int nextSprite = UnityEngine.Random.Range (0, _sprites.Length);
					// Drawing the current sprite again moves one on and wraps to 0. With 3 sprites
					// and index 2 drawn again, it becomes 0, so the sprite changes whenever there
					// are at least two.
					if (sprite_Current == nextSprite) {
						sprite_Current++;
						if (sprite_Current >= _sprites.Length) {
							sprite_Current = 0;
						}
					} else {
						sprite_Current = nextSprite;
					}

					for (int a = 0; a < _images.Length; a++) {
						_images [a].sprite = _sprites [sprite_Current];
					}

				}
			}


			for (int a = 0; a < _images.Length; a++) {
				this.color_Current [a].a = this.alpha_Current;
				_images [a].color = this.color_Current [a];
			}

			// A hold set at either end takes the place of one frame wait and is then cleared.
			if (time_wait>0f) {
				yield return new WaitForSeconds (time_wait);
				time_wait = 0f;
			} else {
				yield return new WaitForEndOfFrame ();
			}
		}
	}
}
