/*
 * Restarts the named animator state each time the object is enabled.
 */
using UnityEngine;

public class AnimationAutoPlay : MonoBehaviour
{
	public string animationName;
    public Animator _Animator;

    private void OnEnable()
    {
        _Animator.PlayInFixedTime(animationName);
    }
}
