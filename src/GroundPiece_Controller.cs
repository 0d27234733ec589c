/*
 * When this ground piece is disabled, every particle object in its assigned array is deactivated
 * along with it.
 */
using UnityEngine;

public class GroundPiece_Controller : MonoBehaviour
{

	public ParticleSystem[] particles;
	
	void OnDisable () 
	{
        if(particles != null)
        {
            for (int i = 0; i < particles.Length; i++)
            {
                particles[i].gameObject.SetActive(false);
            }
        }
        
    }
}
