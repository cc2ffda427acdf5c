using UnityEngine;

/// <summary>
/// A guard's view cone, used when no dynamic light is: radius, full angle around the forward of
/// this transform, and the material it is drawn with.
/// </summary>
class FieldOfView : MonoBehaviour
{
    public float radius = 5;
    public float angle = 30;
    public Material material;

    /// <summary>
    /// The height difference must lie between min and max; the angle from forward is measured
    /// flat, and doubled to compare against the full angle, as EnemyFlashlight does.
    /// </summary>
    public bool IsPositionInFieldOfView(Vector3 position, float min, float max)
    {
        Vector3 offset = position - transform.position;
        if (offset.y < min || offset.y > max || offset.sqrMagnitude > radius * radius)
        {
            return false;
        }
        offset.y = 0;
        Vector3 forward = transform.forward;
        forward.y = 0;
        return Vector3.Angle(offset, forward) * 2 <= angle;
    }
}
