/*
 * Plays a brief camera shake made of coroutines started by name, which share the lerp endpoints
 * and the `_time` counter through fields. Awake must run first, since it records the local pose
 * that both StopShake and each leg return to. RestartShake moves the camera back to that pose and
 * stops any running shake before starting a new one. DoShake then runs two legs of
 * DoShakeDirection: one forward 0.1 along local z and back, and one backward 0.1 and back. During
 * each leg the camera also yaws slightly.
 */
using UnityEngine;
using System.Collections;

public class CameraEffect_Controller : MonoBehaviour {

    Camera _camera;
    Vector3 _startPosition;
    Quaternion _startRotation;
    Vector3 _reShakePosition;
    Vector3 _moveTarget;
    Vector3 _moveEnd;

    const string _shake = "DoShake";
    const string _shake_direction = "DoShakeDirection";
    float _time;
    float _speed = 15.0f;

    void Awake() {
        _camera = GetComponent<Camera>();
        // The saved pose is in local space, so the shake is relative to the camera's parent.
        _startPosition = _camera.transform.localPosition;
        _startRotation = _camera.transform.localRotation;
    }

    public void RestartShake() {
        _camera.transform.localPosition = _startPosition;
        // The coroutines were started by their string names, so stopping them by the same names
        // ends them.
        StopCoroutine(_shake);
        StopCoroutine(_shake_direction);
        StartCoroutine(_shake);
    }

    public void StopShake() {
        StopCoroutine(_shake);
        StopCoroutine(_shake_direction);
        _camera.transform.localRotation = _startRotation;
        _camera.transform.localPosition = _startPosition;
    }

    IEnumerator DoShake() {
        _reShakePosition = _camera.transform.localPosition;
        // DoShakeDirection reads these two fields, so they must be set before each `yield return`.
        _moveTarget = _camera.transform.localPosition + new Vector3(0, 0, 0.1f);

        yield return StartCoroutine(_shake_direction);

        _reShakePosition = _camera.transform.localPosition;
        _moveTarget = _camera.transform.localPosition + new Vector3(0, 0, -0.1f);

        yield return StartCoroutine(_shake_direction);
    }


    IEnumerator DoShakeDirection() {
        _time = 0;
        while (_time < 1) {
            // This uses unscaled time, so the shake still plays when Time.timeScale is zero. At 60
            // fps, each step adds 0.0167 × 15 ≈ 0.25, so each half-leg takes about 4 frames, or
            // 1/15 s.
            _time += Time.unscaledDeltaTime * _speed;
            // The yaw builds up by 0.01 degrees per frame. The frame counts of the two halves can
            // differ, so the rotation is reset at the end rather than trusted to cancel out.
            _camera.transform.Rotate(Vector3.down * 0.01f);
            _camera.transform.localPosition = Vector3.Lerp(_reShakePosition, _moveTarget, _time);
            yield return null;
        }

        // Lerp clamps t, so overshooting 1 is harmless, but this line snaps exactly to the target
        // anyway.
        _camera.transform.localPosition = _moveTarget;
        _time = 0;
        // `_moveEnd` is a temporary value that swaps the endpoints, so the second half moves the
        // camera back to where the leg began.
        _moveEnd = _reShakePosition;
        _reShakePosition = _moveTarget;
        _moveTarget = _moveEnd;

        while (_time < 1) {
            _time += Time.unscaledDeltaTime * _speed;
            _camera.transform.Rotate(Vector3.up * 0.01f);
            _camera.transform.localPosition = Vector3.Lerp(_reShakePosition, _moveTarget, _time);
            yield return null;
        }

        _camera.transform.localRotation = _startRotation;
        _camera.transform.localPosition = _moveTarget;
    }
}
