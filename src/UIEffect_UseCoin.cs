/*
 * Fades each image in _targets from color_Start to color_Finish while moving this object from
 * position_Start to position_Finish, starting over on every enable. After 1/_speed seconds the
 * object deactivates itself, so activating it again replays the effect.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIEffect_UseCoin : MonoBehaviour
{
	public Image[] _targets;

	Transform _transform;

	private Color _color;
	public Color color_Start;
	public Color color_Finish;

    private Vector3 _localPosition;
    public Vector3 position_Start;
    public Vector3 position_Finish;

	float _time;

    public float _speed = 1;

    void OnEnable()
	{
		if (_transform == null)
		{
			_transform = transform;
		}

		_color = color_Start;
		_time = 0;

		for (int i = 0; i < _targets.Length; i++)
		{
			_targets[i].color = _color;
		}

		_transform.localPosition = position_Start;
	}

	void Update ()
	{
		_time += Time.deltaTime * _speed;

		if (_time < 1)
		{
			_color = Color.Lerp (color_Start, color_Finish, _time);

            _localPosition = Vector3.Lerp(position_Start, position_Finish, _time);

			for (int i = 0; i < _targets.Length; i++)
			{
				_targets[i].color = _color;
			}

			_transform.localPosition = _localPosition;
		}
		else
		{
			gameObject.SetActive (false);
		}
	}
}
