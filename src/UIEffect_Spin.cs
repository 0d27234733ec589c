using UnityEngine;

/// <summary>
/// Spins continuously, or rocks back and forth around zero when limit_Rotation is not zero.
/// </summary>
public class UIEffect_Spin : MonoBehaviour
{
    public RectTransform targetRectTransform;

    public float _speed = 1;
    public float limit_Rotation;

    Vector3 _speedVec;

    void Start()
    {
        _speedVec = new Vector3(0, 0, _speed);
    }

    void Update ()
    {
        targetRectTransform.Rotate(_speedVec);

        if(limit_Rotation != 0)
        {
            // Euler z is read as 0 to 360, so a limit of 20 turns back at 20 and again at 340;
            // below 180 is the positive side, above it the negative.
            if (targetRectTransform.localRotation.eulerAngles.z >= limit_Rotation && targetRectTransform.localRotation.eulerAngles.z < 180f)
            {
                _speedVec = new Vector3(0, 0, -_speed);
            }
            else if (targetRectTransform.localRotation.eulerAngles.z <= 360f - limit_Rotation && targetRectTransform.localRotation.eulerAngles.z > 180f)
            {
                _speedVec = new Vector3(0, 0, _speed);
            }
        }
	}
}
