/*
 * Moves a cloud and its shadow along local z, keeping the shadow shadow_Distance behind on z.
 * Respawn places the cloud relative to its linked cloud, and reaching z 13.5 wraps it back to -13.
 */
using UnityEngine;

public class CloudGameScene_Controller : MonoBehaviour
{
    public Transform transform_Cloud;
    public Transform transform_Shadow;

    public float shadow_Distance;

    readonly float moveSpeed = 0.3f;
    float currentSpeed;

    public CloudGameScene_Controller closeCloud;
    public void Respawn()
    {
        // closeCloud has nonzero speed only once it has been respawned or wrapped. For example, if
        // it sits at z 4, this cloud lands between z -9 and -6; otherwise it lands at z 2 to 6.
        if (closeCloud.currentSpeed != 0)
        {
            currentSpeed = moveSpeed;
            transform_Cloud.localPosition = new Vector3(transform_Cloud.localPosition.x, transform_Cloud.localPosition.y,
                closeCloud.transform_Cloud.localPosition.z - 10 - UnityEngine.Random.Range(0f, 3f));
            transform_Shadow.localPosition = transform_Cloud.localPosition - new Vector3(0, 0, shadow_Distance);
        }
        else
                {
            currentSpeed = moveSpeed;
            transform_Cloud.localPosition = new Vector3(transform_Cloud.localPosition.x, transform_Cloud.localPosition.y, UnityEngine.Random.Range(2f, 6f));
            transform_Shadow.localPosition = transform_Cloud.localPosition - new Vector3(0, 0, shadow_Distance);
        }

        gameObject.SetActive(true);
    }
    // Update is called once per frame
    void Update()
    {
        // currentSpeed is zero until Respawn or ResetPosition sets it, so the cloud stays still
        // before then.
        transform_Cloud.localPosition += new Vector3(0, 0, currentSpeed * Time.deltaTime);
        transform_Shadow.localPosition = transform_Cloud.localPosition - new Vector3(0, 0, shadow_Distance);

        if (transform_Cloud.localPosition.z >= 13.5f)
        {
            ResetPosition();
        }
    }
    void ResetPosition()
    {
        currentSpeed = moveSpeed;
        transform_Cloud.localPosition = new Vector3(transform_Cloud.localPosition.x, transform_Cloud.localPosition.y, -13);
        transform_Shadow.localPosition = transform_Cloud.localPosition - new Vector3(0, 0, shadow_Distance);
    }
}
