// Stand-in for UnityEngine.AI: the NavMesh is a flat, open floor at y = 0.
using System;

namespace UnityEngine.AI
{
    public enum NavMeshPathStatus { PathComplete, PathPartial, PathInvalid }

    public struct NavMeshHit
    {
        public Vector3 position;
        public float distance;
    }

    public class NavMeshPath
    {
        public Vector3[] corners = new Vector3[0];
        public NavMeshPathStatus status = NavMeshPathStatus.PathInvalid;
    }

    public class NavMeshObstacle : Behaviour { }

    public static class NavMesh
    {
        public const int AllAreas = -1;

        static Vector3 OnFloor(Vector3 p) => new Vector3(p.x, 0f, p.z);

        public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
        {
            float distance = Math.Abs(sourcePosition.y);
            if (distance > maxDistance)
            {
                hit = new NavMeshHit { position = new Vector3(float.PositiveInfinity, float.PositiveInfinity, float.PositiveInfinity), distance = float.PositiveInfinity };
                return false;
            }
            hit = new NavMeshHit { position = OnFloor(sourcePosition), distance = distance };
            return true;
        }

        public static bool CalculatePath(Vector3 sourcePosition, Vector3 targetPosition, int areaMask, NavMeshPath path)
        {
            // Always succeeds with a straight two-corner path and ignores areaMask; Unity's path
            // follows the NavMesh and can be partial or fail.
            path.corners = new[] { OnFloor(sourcePosition), OnFloor(targetPosition) };
            path.status = NavMeshPathStatus.PathComplete;
            return true;
        }
    }
}
