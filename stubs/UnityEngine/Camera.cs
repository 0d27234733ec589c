// Stand-in for UnityEngine.Camera, Physics, Screen, SleepTimeout and QualitySettings (Unity engine): orthographic projection, raycasts that hit the tapped object.
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float orthographicSize { get; set; } = 5f;

        public static Camera main
        {
            get
            {
                foreach (var o in Engine.Find(typeof(Camera))) if (((Camera)o).enabled) return (Camera)o;
                return null;
            }
        }

        float Aspect => (float)Screen.width / Screen.height;

        // Orthographic: viewport (0..1) across 2*size*aspect by 2*size world units around the camera, z the depth.
        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 p = transform.worldToLocalMatrix.MultiplyPoint(position);
            return new Vector3(p.x / (2f * orthographicSize * Aspect) + 0.5f, p.y / (2f * orthographicSize) + 0.5f, p.z);
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            var local = new Vector3((position.x / Screen.width - 0.5f) * 2f * orthographicSize * Aspect, (position.y / Screen.height - 0.5f) * 2f * orthographicSize, 0f);
            return new Ray(transform.localToWorldMatrix.MultiplyPoint(local), transform.rotation * new Vector3(0f, 0f, 1f));
        }
    }

    public static class Physics
    {
        // No geometry: every ray hits the collider of the object that the host or a test last tapped, at the ray's point level with that object.
        public static bool Raycast(Ray ray, out RaycastHit hitInfo) => Raycast(ray, out hitInfo, float.PositiveInfinity);

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = default;
            GameObject go = StandIn.Tapped;
            if (go == null || !go.activeInHierarchy) return false;
            Collider c = go.GetComponentInChildren<Collider>();
            if (c == null) return false;
            hitInfo.collider = c;
            Vector3 d = go.transform.position - ray.origin;
            hitInfo.point = ray.origin + ray.direction * (d.x * ray.direction.x + d.y * ray.direction.y + d.z * ray.direction.z);
            return true;
        }
    }

    public static class Screen
    {
        public static int width { get; } = 1280;
        public static int height { get; } = 720;
        public static bool fullScreen { get; set; }
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public static class QualitySettings
    {
        public static int vSyncCount { get; set; } = 1;
    }
}
