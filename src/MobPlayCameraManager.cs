/*
 * Drops this camera manager's links to the gameplay and map objects, then destroys the component
 * at once.
 */
using UnityEngine;

public class MobPlayCameraManager : MonoBehaviour {
    public Camera _camera;
    public GameObject object_gamePlayManager;
    public MapData_Controller mapDataController;
    public void ReleaseAndDestroy() {
        object_gamePlayManager = null;
        mapDataController = null;
        // Only this component is destroyed, not its GameObject or the camera.
        DestroyImmediate(this);
    }
}
