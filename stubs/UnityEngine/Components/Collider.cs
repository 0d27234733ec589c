// Stand-in for UnityEngine.Collider, BoxCollider, Rigidbody and ForceMode (Unity engine): kept values, no physics.
namespace UnityEngine
{
    // Physics.Raycast hits the collider of the object that the host or a test tapped.
    public class Collider : Component
    {
    }

    public class BoxCollider : Collider
    {
        public Vector3 size { get; } = Vector3.one;
    }

    public enum ForceMode
    {
        Impulse = 1
    }

    public class Rigidbody : Component
    {
        // No simulation: nothing moves the body.
        public void AddForce(Vector3 force, ForceMode mode) { }
    }
}
