// Stand-in for UnityEngine.RaycastHit (Unity engine): what Physics.Raycast hit (collider, point).
namespace UnityEngine
{
    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public Vector3 point { get; internal set; }
    }
}
