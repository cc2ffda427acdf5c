/*
 * Distance is the square root of SqrDistance, the squared length of a minus b.
 */
using UnityEngine;

static class Vector3Utils
{
    public static float SqrDistance(Vector3 a, Vector3 b)
    {
        return (a - b).sqrMagnitude;
    }

    public static float Distance(Vector3 a, Vector3 b)
    {
        return Mathf.Sqrt(SqrDistance(a, b));
    }
}
