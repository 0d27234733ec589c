/*
 * Makes a UI element bob up and down around its starting local position. Each frame it eases
 * toward a random vertical target, and on arriving it picks a new target on the other side of the
 * start.
 */
using UnityEngine;

public class Extra_Effect : MonoBehaviour {

    public RectTransform _rectTransform;

    Vector3 focusVec;
    Vector3 targetVec;
    Vector3 originVec;

    public float speed = 1.0f;
    // Use this for initialization
    void Start () {
        originVec = _rectTransform.localPosition;
        focusVec = _rectTransform.localPosition;
        targetVec = originVec + new Vector3(0, Random.Range(5.0f, 15.0f), 0);
        speed = 0.1f;
    }
	
	void LateUpdate ()
    {
        focusVec = Vector3.Lerp(focusVec, targetVec, Time.deltaTime * speed);
        _rectTransform.localPosition = focusVec;
        // Growing speed by 0.1 every frame enlarges the lerp fraction, so the approach speeds up
        // until the target is within 2 units and speed drops back to 0.1.
        speed += 0.1f;

        if(Mathf.Abs(focusVec.y - targetVec.y) <= 2.0f)
        {
            if(originVec.y > targetVec.y)
            {
                targetVec = originVec + new Vector3(0, Random.Range(10.0f, 15.0f), 0);
            }
            else
            {
                targetVec = originVec + new Vector3(0, Random.Range(-15.0f, -10.0f), 0);
            }
            speed = 0.1f;
        }
    }
}
