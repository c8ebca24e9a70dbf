using UnityEngine;

public static class PhysicsUtil
{
    public static float DistanceSquare(Vector3 a, Vector3 b)
    {
        return MathUtil.DistanceSq(a, b);
    }

    /// <summary>
    /// True when to lies within the cone of fovDegrees (full width) around forward, seen from
    /// from.
    /// </summary>
    public static bool InLineOfSight(Vector3 from, Vector3 to, Vector3 forward, float fovDegrees)
    {
        return Vector3.Angle(forward, to - from) <= fovDegrees * 0.5f;
    }
}
