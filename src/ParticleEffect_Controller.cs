/*
 * Plays a child particle system and, once it has fully died out, either hands the object back to
 * the pool under _Name or just deactivates it. isRunning is the flag Update watches: SpawnFromPool
 * and StopAndRelease set it, while PlayEffect and ReleaseToPool clear it.
 */
using UnityEngine;

public class ParticleEffect_Controller : MonoBehaviour
{
	public string _Name;
	public bool AutoPlay;

	private bool isRunning;

	ParticleSystem _PS;
	public bool releasePool = true;
	
	void OnEnable ()
	{
		if (AutoPlay)
			SpawnFromPool ();
	}

	public bool IsPlaying()
	{
		if(_PS == null)
			_PS = this.GetComponentInChildren<ParticleSystem> ();

		if(_PS!=null)
		return _PS.isPlaying;
		else
		return false;
	}

	public void PlayEffect ()
	{

		// Cleared so that a plain PlayEffect call is not auto-released; SpawnFromPool sets it
		// again after playing.
		isRunning = false;

		if (!gameObject.activeSelf)
			gameObject.SetActive (true);
		if(_PS == null)
			_PS = this.GetComponentInChildren<ParticleSystem> ();

		if(_PS!=null)
		_PS.Play (true);
	}
	/// <summary>
	/// particle process【パーティクルの実行】
	/// </summary>
	public void SpawnFromPool ()
	{
		PlayEffect ();
		if(releasePool)
		transform.parent = GameResources.GetOrCreateGroup (GameResources.VisibleRoot, _Name);
		isRunning = true;

	}
	/// Stop【ストップ】
	public void StopEffect ()
	{
		if(_PS!=null)
		_PS.Stop (true);
	}

	/// <summary>
	/// Destroy【破壊】
	/// </summary>
	public void StopAndRelease ()
	{

		if (_PS != null) {
			if (releasePool)
				transform.parent = GameResources.GetOrCreateGroup (GameResources.VisibleRoot, _Name);
			_PS.Stop (true);
			isRunning = true;
		}
	}

	/// <summary>
	/// objectを破棄する【　objectの破棄】  
	/// </summary>
	void Update ()
	{
		// IsAlive(true) also counts child systems, so the release waits until every particle in
		// the hierarchy is gone.
		if (isRunning == true && _PS != null && _PS.IsAlive (true) == false) {
					ReleaseToPool ();
		}
			
	}


	public void ReleaseToPool ()
	{
		isRunning = false;
		if (releasePool)
			GameResources.ReturnToPool (_Name, gameObject);
		else
			gameObject.SetActive (false);
	}
}
