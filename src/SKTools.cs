using UnityEngine;

public static class SKTools
{
    /// <summary>
    /// v turned by angle degrees about axis.
    /// </summary>
    public static Vector3 V3RotateAround(Vector3 v, float angle, Vector3 axis)
    {
        return Quaternion.AngleAxis(angle, axis) * v;
    }
}
