using UnityEngine;

public static class MathUtils
{
    /// <summary>
    /// The angle in degrees from one vector to another, signed as Quaternion.AngleAxis turns about the axis.
    /// </summary>
    public static float AngleSigned(Vector3 from, Vector3 to, Vector3 axis)
    {
        float angle = Vector3.Angle(from, to);
        return Vector3.Dot(axis, Vector3.Cross(from, to)) < 0 ? -angle : angle;
    }

    public static bool MagGreater(Vector3 v, float magnitude)
    {
        return v.sqrMagnitude > magnitude * magnitude;
    }

    public static bool MagLower(Vector3 v, float magnitude)
    {
        return v.sqrMagnitude < magnitude * magnitude;
    }
}
