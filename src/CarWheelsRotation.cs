/*
 * Gives the signed angle in degrees, from -180 to 180, from v1 to v2 about axis n.
 */
using UnityEngine;

public static class CarWheelsRotation
{
    public static float AngleSigned(Vector3 v1, Vector3 v2, Vector3 n)
    {
        return Mathf.Atan2(
            Vector3.Dot(n, Vector3.Cross(v1, v2)),
            Vector3.Dot(v1, v2)) * Mathf.Rad2Deg;
    }
}
