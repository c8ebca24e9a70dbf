using UnityEngine;

public static class MathUtil
{
    public static float DistanceSq(Vector3 a, Vector3 b)
    {
        return (a - b).sqrMagnitude;
    }

    public static float DistanceSq(Transform a, Transform b)
    {
        return DistanceSq(a.position, b.position);
    }

    /// <summary>
    /// A uniformly random point inside the box.
    /// </summary>
    public static Vector3 RandomPointWithinArea(Bounds area)
    {
        Vector3 half = area.size * 0.5f;
        return area.center + new Vector3(Random.Range(-half.x, half.x), Random.Range(-half.y, half.y), Random.Range(-half.z, half.z));
    }

    /// <summary>
    /// The angle from v1 to v2 in degrees, positive when it turns clockwise about the axis (as
    /// Unity rotates), negative otherwise.
    /// </summary>
    public static float AngleSigned(Vector3 v1, Vector3 v2, Vector3 axis)
    {
        float side = Vector3.Dot(axis, Vector3.Cross(v1, v2));
        float angle = Vector3.Angle(v1, v2);
        return side < 0f ? -angle : angle;
    }
}
