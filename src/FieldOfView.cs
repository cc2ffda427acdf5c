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
    /// flat, and doubled to compare against the full angle, as EnemyFlashlight does. As with its
    /// dynamic light, a collider tagged with "Col" (other than "willa") in between hides the position.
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
        if (Vector3.Angle(offset, forward) * 2 > angle) return false;
        Vector3 origin = transform.position + Vector3.up * .2f;
        foreach (var hit in Physics.RaycastAll(origin, position - transform.position, Vector3.Distance(position, origin)))
            if (hit.collider.tag.Contains("Col") && hit.collider.name != "willa") return false;
        return true;
    }
}
