// Stand-in for the Unity engine (UnityEngine): colliders, Rigidbody and Collision. No physics is simulated; Rigidbody keeps its velocity and forces.
namespace UnityEngine
{
    public class Collision
    {
        public GameObject gameObject { get; }
    }

    public class Collider : Component
    {
        bool mEnabled = true;

        public bool enabled { get { return mEnabled; } set { mEnabled = value; } }
    }

    public class SphereCollider : Collider
    {
    }

    public class Collider2D : Behaviour
    {
    }

    public class Rigidbody : Component
    {
        Vector3 mVelocity;
        Vector3 mForce;

        public Vector3 velocity { get { return mVelocity; } set { mVelocity = value; } }

        // Forces add up; nothing moves the body.
        public void AddForce(Vector3 force)
        {
            mForce += force;
        }
    }
}
