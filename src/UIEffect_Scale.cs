/*
 * Pulses the scale around its value at enable time by adding speedScale per second. It reverses
 * whenever x moves amountScale.x past that starting x in either direction; only x decides when it
 * turns.
 */
using UnityEngine;

public class UIEffect_Scale : MonoBehaviour
{
    public RectTransform targetRectTransform;

    private Vector3 _initScale;

    public Vector3 amountScale = new Vector3(1, 0, 0);
    public Vector3 speedScale = new Vector3(1, 0, 0);

    private Vector3 _currentSpeed;

    private void OnEnable()
    {
        _initScale = targetRectTransform.localScale;
        _currentSpeed = speedScale;
    }

    void Update ()
    {
        targetRectTransform.localScale += _currentSpeed * Time.deltaTime;

        if(targetRectTransform.localScale.x >= _initScale.x + amountScale.x)
        {
            _currentSpeed = -speedScale;

        }
        else if(targetRectTransform.localScale.x <= _initScale.x - amountScale.x)
        {
            _currentSpeed = speedScale;
        }
	}

    /// <summary>
    /// Restores the scale captured in OnEnable and stops Update until the component is re-enabled.
    /// </summary>
    public void Reset()
    {
        targetRectTransform.localScale = _initScale;
        enabled = false;
    }
}
