/*
 * Shows a given number of pooled coins, all sharing one goal taken after the goal is reparented
 * under this object.
 */
using UnityEngine;

public class Coins_Controller : MonoBehaviour
{
	public CoinMoveToUI[] coins;
	public Transform _object_Goal;
    
	void Start()
	{
		_object_Goal.SetParent( this.transform );

		for ( int i = 0; i < coins.Length; ++i )
		{
            coins[i].SetGoalPosition(_object_Goal.localPosition);
		}
	}

	public void ShowCoins(int _count)
	{
		SoundManager.Instance.PlayEffect(List_EffectSound.CandyEffect);

		// Toggling the object off and on runs OnEnable again on coins that are already active,
		// which restarts their flight.
		this.gameObject.SetActive(false);
		this.gameObject.SetActive(true);

		for (int i = 0; i < _count; ++i)
		{
			if (i < coins.Length)
			{
				coins[i].gameObject.SetActive(true);
			}
		}
		for (int i = _count; i < coins.Length; ++i)
		{
			if (i < coins.Length)
			{
				coins[i].gameObject.SetActive(false);
			}
		}
	}
}
