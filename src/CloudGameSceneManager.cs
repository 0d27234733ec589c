/*
 * Shows or hides a cloud group; showing respawns each listed cloud only if the group was inactive,
 * so repeated calls change nothing.
 */
using UnityEngine;

public class CloudGameSceneManager : MonoBehaviour
{
    public CloudGameScene_Controller[] clouds;



    public void ShowClouds()
    {
        if (!gameObject.activeSelf)
        {
            gameObject.SetActive(true);
            for (int i = 0; i < clouds.Length; i++)
            {
                clouds[i].Respawn();
            }
        }
    }


    public void HideClouds()
    {
        gameObject.SetActive(false);
    }


}
