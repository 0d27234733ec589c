/*
 * Serializable per-mob settings: attack type, score and speed.
 */
using UnityEngine;

[System.Serializable]
public class MobInfo  {

	public MobAttackType attackType;
	public int score;
	public float speed;
}
