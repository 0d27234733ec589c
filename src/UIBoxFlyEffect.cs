/*
 * Bobs an icon up and down by 5 units while its shadow narrows and widens, taking one second per
 * leg while flying. Awake captures the resting pose as the start of the first leg. Update lerps
 * with currentTime as the 0 to 1 factor, then snaps to the end and swaps the endpoints so the next
 * leg runs back. StopFlying freezes the motion mid-leg without resetting the timer.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIBoxFlyEffect : MonoBehaviour
{

    public Image targetImage;
    public Image targetShadowImage;

    private RectTransform trIc;
    private RectTransform trSh;

    private float currentTime;

    private const float flyHeight = 5f;
    private Vector3 p1;
    private Vector3 p2;

    private Vector3 scale1;
    private Vector3 scale2;

    // swap time anim
    private Vector3 swap;

    private bool isFlying;





    void Awake()
    {
        isFlying = false;
        trIc = targetImage.rectTransform;
        trSh = targetShadowImage.rectTransform;

        p1 = trIc.localPosition;
        p2 = trIc.localPosition + new Vector3(0, flyHeight, 0);

        scale1 = trSh.localScale;

        // The shadow is 0.05 narrower in x when the icon is at its high point.
        scale2 = trSh.localScale - new Vector3(0.05f, 0, 0);


    }

    public void StartFlying()
    {
        isFlying = true;
    }

    public void StopFlying()
    {
        isFlying = false;
    }

	// Update is called once per frame
	void Update () {
		if(isFlying)
        {
            currentTime += Time.deltaTime;
            // At, say, 1.02 seconds the pose snaps to the end of the leg and the timer restarts at
            // 0, dropping the 0.02 overshoot.
            if(currentTime > 1f)
            {
                currentTime = 0;
                trIc.localPosition = p2;
                trSh.localScale = scale2;

                swap = p1;
                p1 = p2;
                p2 = swap;

                swap = scale1;
                scale1 = scale2;
                scale2 = swap;
            } 
            else
            {
                trIc.localPosition = Vector3.Lerp(p1, p2, currentTime);
                trSh.localScale = Vector3.Lerp(scale1, scale2, currentTime);
            }
        }


		
	}
}
