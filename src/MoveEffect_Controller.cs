/*
 * Slides this object from basicPosition to finishPosition, driven frame by frame in LateUpdate.
 * StartMoving and ResetMove both snap it back to basicPosition, but only StartMoving arms the
 * move. Hide stops any move and places the object at a given spot. m_iState separates a 1.5-second
 * wait (state 0) from the interpolation phase (state 1).
 */
using UnityEngine;
using UnityEngine.UI;

public class MoveEffect_Controller : MonoBehaviour
{
	public Image	target;
	public Vector3	finishPosition;

	private Transform				m_oTransform;
	private float					m_fTimeCount;
	private int						m_iState;
	
	public Vector3	basicPosition	= Vector3.zero;
	private float	speed			= 5f;
	bool	isMove;

	public void Hide(Vector3 pos)
	{
		if (m_oTransform == null)
		{
			m_oTransform = gameObject.transform;
		}
		
		Finish();
		gameObject.transform.localPosition = pos;
	}

	public void ResetMove()
	{
		if (m_oTransform == null)
		{
			m_oTransform = gameObject.transform;
		}
		
		Initialization(false);
	}

	public void StartMoving()
	{
		if (m_oTransform == null)
		{
			m_oTransform = gameObject.transform;
		}
		
		Initialization(true);
	}
	
	/// <summary>
	/// The timer and state are reset only when arming, so ResetMove leaves old values behind; they
	/// matter again only once StartMoving runs.
	/// </summary>
	private void Initialization(bool isMove)
	{
		m_oTransform.localPosition = basicPosition;	
		this.isMove = isMove;
		if(this.isMove)
		{
			m_iState = 0;
			m_fTimeCount = 0f;
		}
	}
	
	private void Finish()
	{
		isMove = false;
	}

	void LateUpdate() {
		if(isMove) {
			if(m_iState == 0) {
				m_fTimeCount += Time.deltaTime;
				if(m_fTimeCount >= 1.5f) {
					m_fTimeCount = 0f;
					m_iState = 1;
				}
			} else if (m_iState == 1) {
				// The factor grows by speed times frame time, so with speed 5 the slide takes 0.2
				// s: after 0.1 s the factor is 0.5, which puts the object halfway.
				m_fTimeCount += Time.deltaTime * speed;
				if(m_fTimeCount >= 1.0f) {
					// This sets the exact end point and stops updates. The state becomes 2, which
					// neither branch handles.
					m_oTransform.localPosition = finishPosition;
					m_iState ++;
					isMove = false;
				} else {
					m_oTransform.localPosition = Vector3.Lerp(basicPosition, finishPosition, m_fTimeCount);
				}
			}
		}
	}
}
