/*
 * Pulses the alpha of one Image between amountColor and 1 at _speed per second, clamping at each
 * end before reversing. The other channels keep the color read in OnEnable.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIEffect_Color : MonoBehaviour
{
	public Image _target;
	Color _color;
	public float amountColor;

	public float _speed;
	float speedTemp;

	void OnEnable ()
	{
		speedTemp = _speed;
		_color = _target.color;
	}

	// Update is called once per frame
	void Update ()
	{
		_color.a += speedTemp * Time.deltaTime;

		if (_color.a >= 1f) {
			speedTemp = -_speed;
			_color.a = 1f;
		} else if (_color.a <= amountColor) {
			speedTemp = _speed;
			_color.a = amountColor;
		}

		_target.color = _color;
	}
}
