/*
 * Each frame, moves a particle trail to the point where the first touch's camera ray hits a
 * collider. The particles start on the first hit of a touch and stop whenever no touch remains.
 */
using UnityEngine;

public class TouchTailEffectController : MonoBehaviour
{

    public Camera _camera;

    public Collider _collider;

    public ParticleSystem _Particle;
    public Transform _transform;
    bool isTouched;

    private Ray ray;
    private RaycastHit hit;
    private Touch touch;


    private void Update()
    {
        FollowTouch();
    }

    private void FollowTouch()
    {
        if (Input.touchCount > 0)
        {
            touch = Input.GetTouch(0);
            ray = _camera.ScreenPointToRay(touch.position);
            // A touch that hits nothing leaves the position and the particle state unchanged.
            if (Physics.Raycast(ray, out hit))
            {
                _transform.position = hit.point;

                if (!isTouched)
                {
                    isTouched = true;
                    
                    _Particle.Play();
                }
            }
        }
        else
        {
            // Stop is called on every frame without a touch.
            isTouched = false;
            _Particle.Stop();
        }
    }
}
