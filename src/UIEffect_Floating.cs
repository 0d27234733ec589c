/*
 * Bobs a RectTransform up and down. Update moves it by speedVector per second and reverses once
 * its local y leaves the band of amount_Move around the position recorded in OnEnable.
 */
using UnityEngine;

public class UIEffect_Floating : MonoBehaviour
{
	public RectTransform targetRectTransform;
	public float amount_Move = 3f;
	Vector3 vStart;

	public Vector3 speedVector=new Vector3(0f,0.2f,0f);
	Vector3 speedTemp;


	void OnEnable ()
	{
		vStart = targetRectTransform.localPosition;
		speedTemp = speedVector;
	}


	// Update is called once per frame
	void Update ()
	{
		targetRectTransform.Translate (speedTemp * Time.deltaTime);

		if (targetRectTransform.localPosition.y >= vStart.y + amount_Move) {
			speedTemp = -speedVector;
		} else if (targetRectTransform.localPosition.y <= vStart.y - amount_Move) {
			speedTemp = speedVector;
		}
	}
}
