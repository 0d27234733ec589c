/*
 * Shows a marker sprite two units above a given player, resets its tint to opaque white, and keeps
 * it following that player every frame until hidden.
 */
using UnityEngine;

public class PlayerIcon_Controller : MonoBehaviour 
{
	public GameObject target_Player;
	public SpriteRenderer sprite_Icon;
	private Transform _TF;
	public bool IsVisible()
	{
		return this.gameObject.activeSelf;
	}
	public void Show(GameObject myPlayer)
	{
		this.target_Player = myPlayer;
		_TF = this.gameObject.transform;
		sprite_Icon.color = new Color(1,1,1,1);
		_TF.position = target_Player.transform.position+new Vector3(0,2,0) ;
		this.gameObject.SetActive(true);

	}
	public void Hide()
	{
		this.gameObject.SetActive(false);
	}
	/// <summary>
	/// Show must run first, because it assigns _TF and target_Player.
	/// </summary>
	void LateUpdate()
	{
		_TF.position = target_Player.transform.position+new Vector3(0,2,0);
	}

}
