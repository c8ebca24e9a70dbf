// Stand-in for Unity's physics and input: the one collider is the flat floor that the NavMesh stand-in walks on, the
// plane y = 0, so a ray hits it where it crosses that plane within its distance; a ray that starts on it or runs along
// it hits nothing. There is no input device, so no key is down.
namespace UnityEngine
{
    public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }

    public enum KeyCode { None = 0, UpArrow = 273, DownArrow = 274, F2 = 283, F4 = 285 }

    public struct Ray
    {
        public Vector3 origin;
        public Vector3 direction;

        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            this.direction = direction.normalized;
        }
    }

    public struct RaycastHit
    {
        public Vector3 point;
    }

    public class Collider : Component { }

    public class Rigidbody : Component
    {
        public Vector3 angularVelocity;
        public float maxAngularVelocity = 7f;

        // No physics engine: forces move nothing.
        public void AddRelativeTorque(Vector3 torque, ForceMode mode) { }
    }

    public static class Physics
    {
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = default;
            float distance = ray.direction.y == 0f ? 0f : -ray.origin.y / ray.direction.y;
            if (distance <= 0f || distance > maxDistance)
            {
                return false;
            }
            hitInfo.point = ray.origin + ray.direction * distance;
            return true;
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance, int layerMask) =>
            Raycast(new Ray(origin, direction), out _, maxDistance, layerMask);
    }

    public static class Input
    {
        public static Vector3 mousePosition => Vector3.zero;

        public static bool GetKey(KeyCode key) => false;
        public static bool GetKeyDown(KeyCode key) => false;
        public static bool GetMouseButtonDown(int button) => false;
    }
}
