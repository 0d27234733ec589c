/*
 * Makes a Transform's scale breathe. Update adds speedScale per second to localScale and reverses
 * once x passes the scale recorded in OnEnable plus or minus amountScale.x. Disabling restores the
 * recorded scale.
 */
using UnityEngine;

public class Effect_Scale : MonoBehaviour
{
	public Transform targetTransform;
	public Vector3 amountScale = new Vector3 (1f, 0f, 0f);

	Vector3 vStart;
	public Vector3 speedScale = new Vector3 (1f, 0f, 0f);

	Vector3 speedTemp;

	void OnEnable ()
	{
		vStart = targetTransform.localScale;
		speedTemp = speedScale;
	}

	void OnDisable ()
	{
		targetTransform.localScale = vStart;
	}

	// Update is called once per frame
	void Update ()
	{
		targetTransform.localScale += speedTemp * Time.deltaTime;

		// Only x decides when to reverse; y and z simply follow speedScale.
		if (targetTransform.localScale.x >= vStart.x + amountScale.x) {
			speedTemp = -speedScale;
		} else if (targetTransform.localScale.x <= vStart.x - amountScale.x) {
			speedTemp = speedScale;
		}
	}

	public void Reset ()
	{
		targetTransform.localScale = vStart;
		this.enabled = false;
	}
}
