using UnityEngine;

/// <summary>
/// Rotates every frame by _direction times _speed degrees, reversing at limit_Rotation when it is
/// non-zero.
/// </summary>
public class Effect_Spin : MonoBehaviour
{
	public float _speed = 1f;
	public Vector3 _direction = new Vector3 (0f, 0f, 1f);

	public Transform targetTransform;
	public float limit_Rotation;
	int spinSign;
	Vector3 veloc;

	// Use this for initialization
	void Start ()
	{
		spinSign = 1;
		veloc = _direction * _speed * spinSign;
	}

	// Update is called once per frame
	void Update ()
	{
		// A zero timeScale pauses the spin, since Rotate uses a fixed step per frame rather than
		// deltaTime.
		if (Time.timeScale > 0f) {
			targetTransform.Rotate (veloc);

			if (limit_Rotation != 0f) {
				// Only the first non-zero axis of _direction is checked for the limit.
				if (_direction.x != 0f) {
					if (spinSign > 0f) {
						if (targetTransform.localRotation.eulerAngles.x >= limit_Rotation && targetTransform.localRotation.eulerAngles.x < 180f) {
							spinSign = -1;
						}
					} else if (spinSign < 0f) {
						// Euler angles read 0 to 360, so a negative tilt of limit shows as 360
						// minus limit; with limit 30 the turn back happens at 330. Angles below 180
						// are the positive side, which is passed on the way there.
						if (targetTransform.localRotation.eulerAngles.x <= 360f - limit_Rotation && targetTransform.localRotation.eulerAngles.x > 180f) {
							spinSign = 1;
						}
					}
				} else if (_direction.y != 0f) {
					if (spinSign > 0f) {
						if (targetTransform.localRotation.eulerAngles.y >= limit_Rotation && targetTransform.localRotation.eulerAngles.y < 180f) {
							spinSign = -1;
						}
					} else if (spinSign < 0f) {
						if (targetTransform.localRotation.eulerAngles.y <= 360f - limit_Rotation && targetTransform.localRotation.eulerAngles.y > 180f) {
							spinSign = 1;
						}
					}
				} else if (_direction.z != 0f) {
					if (spinSign > 0f) {
						if (targetTransform.localRotation.eulerAngles.z >= limit_Rotation && targetTransform.localRotation.eulerAngles.z < 180f) {
							spinSign = -1;
						}
					} else if (spinSign < 0f) {
						if (targetTransform.localRotation.eulerAngles.z <= 360f - limit_Rotation && targetTransform.localRotation.eulerAngles.z > 180f) {
							spinSign = 1;
						}
					}
				}
			}

			veloc = _direction * _speed * spinSign;
		}
	}
}
