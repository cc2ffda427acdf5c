/*
 * Proposes a camera pose for one rail, given a focus position. The pose is returned as a position,
 * a forward direction and a distance score. A rail takes one of three shapes, checked in order: an
 * area collider's bounds, a segment between two transforms, or a single transform. A distance of
 * float.MaxValue marks the pose unusable, either because the focus is outside Area or because no
 * rail is set. CameraRailHook calls FindNearestCameraPosition on every rail each frame and moves
 * its own transform to the lowest score, after applying PriorityOffset.
 */
using UnityEngine;

public class CameraOnRail : MonoBehaviour
{
    [Header("Area Based Camera Locking")]
    public Collider AreaRail;

    [Header("Area Based Camera Locking")]
    public Collider AreaLookTransform;

    [Header("Linear Rail Camera Locking")]
    public Transform LinearRailA;

    [Header("Optional")]
    public Transform LinearRailB;

    /// <summary>
    /// CameraRailHook subtracts this from the rail's distance, so a rail at distance 10 with offset
    /// 2 competes as 8.
    /// </summary>
    [Header("Forces this rail to be more important, higher values, higher priority.")]
    public float PriorityOffset;

    /// <summary>
    /// When set, CameraRailHook points the camera straight at the target instead of using the
    /// rail's forward.
    /// </summary>
    public bool AlwaysLookAtFocus;

    /// <summary>
    /// When set, CameraRailHook adds 500 to the distance if the dot of the rail's forward with the
    /// direction to the target is under 0.85.
    /// </summary>
    public bool FactorDotIntoDistance;

    public float DebugDot;

    [Header("Only use this Camera when player is in bounds")]
    public BoxCollider Area  = null;

    /// <summary>
    /// Added to the returned position only; distance is still measured from the un-offset rail
    /// point.
    /// </summary>
    public Vector3 Offset;

    /// <summary>
    /// Projects pnt onto the line and clamps the projection to the segment. For start (0,0,0), end
    /// (10,0,0) and pnt (4,3,0), d is 4 and the result is (4,0,0); a pnt at x = -2 clamps to start.
    /// A zero-length segment normalizes to the zero vector, so d is 0 and start is returned.
    /// </summary>
    public static Vector3 NearestPointOnFiniteLine(Vector3 start, Vector3 end, Vector3 pnt)
    {
        Vector3 line = (end - start);
        float len = line.magnitude;
        line.Normalize();

        Vector3 v = pnt - start;
        float d = Vector3.Dot(v, line);
        d = Mathf.Clamp(d, 0f, len);
        return start + line * d;
    }

    public void OnDrawGizmos()
    {
        Gizmos.color = Color.gray;
        if (LinearRailA != null && LinearRailB != null)
        {
            Gizmos.DrawLine(LinearRailA.transform.position, LinearRailB.transform.position);
        }
        else if (LinearRailA != null)
        {
            // DrawFrustum takes center, field of view, max range, min range and aspect; with only
            // A set, the rail is a fixed point drawn as a camera.
            Gizmos.DrawFrustum(LinearRailA.transform.position, 52, 45, 0.1f, 16.0f /9.0f);
        }
    }

    public void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.yellow;
        if (LinearRailA != null && LinearRailB != null)
        {
            Gizmos.DrawLine(LinearRailA.transform.position, LinearRailB.transform.position);
        }
        else if (LinearRailA != null)
        {
            Gizmos.DrawFrustum(LinearRailA.transform.position, 52, 45, 0.1f, 16.0f/9.0f);
        }
    }

    public void Awake()
    {
        if (Area != null)
        {
            // A trigger collider reports overlaps but does not physically block the player.
            Area.isTrigger = true;
        }
    }
    public bool DebugInArea;


    /// <summary>
    /// Only the Area test affects the result; with no Area every position counts as in view.
    /// Collider.bounds is a world axis-aligned box, so a rotated Area is tested against its
    /// enclosing box.
    /// </summary>
    bool IsInView(Vector3 position, Vector3 fromPos, Quaternion fromRot)
    {
        if (Area != null)
        {
            Debug.DrawLine(position, position + Vector3.up, Color.red);
            Debug.DrawLine(Area.center, Area.center + Vector3.up, Color.yellow);
            bool pAreaInBounds = Area.bounds.Contains(position);
            // Holds the result of the most recent check, for the inspector.
            DebugInArea = pAreaInBounds;
            if (!pAreaInBounds)
            {
                return false;
            }
        }

        return true;
    }

    public void FindNearestCameraPosition(Vector3 focusPosition, out float distance, out Vector3 forwardNormal, out Vector3 position)
    {
        if (AreaRail != null)
        {
            // If the focus is inside the bounds, this returns the focus itself, so the distance is
            // 0.
            Vector3 pClosestPoint = AreaRail.ClosestPointOnBounds(focusPosition);
            
            position = pClosestPoint + Offset;
            // AreaLookTransform must be assigned whenever AreaRail is, or this throws.
            forwardNormal = AreaLookTransform.transform.forward;
            distance = Vector3.Distance(pClosestPoint, focusPosition);

            if (!IsInView(focusPosition, position, Quaternion.FromToRotation(Vector3.forward, forwardNormal)))
            {
                distance = float.MaxValue;
            }

            return;
        }
        /////////// LINEAR RAIL EULERS //////////////
        if (LinearRailA != null)
        {
            if (LinearRailB != null)
            {
                Vector3 p = NearestPointOnFiniteLine(LinearRailA.position, LinearRailB.position, focusPosition);
                float pDistA = Vector3.Distance(p, LinearRailA.position);
                float pDistB = Vector3.Distance(p, LinearRailB.position);
                // The fraction of the way from A to B: with A at 0, B at 10 and p at 4 it is 4 /
                // (4 + 6) = 0.4, so the forward is 40% of the way from A's forward to B's.
                float pDistC = pDistA / (pDistA + pDistB);

                // Lerp between two unit vectors is generally shorter than unit length; it is not
                // normalized here.
                Vector3 forward = Vector3.Lerp(LinearRailA.forward, LinearRailB.forward, pDistC);

                distance = Vector3.Distance(p, focusPosition);
                forwardNormal = forward;

                position = p + Offset;

                if (!IsInView(focusPosition, position, Quaternion.FromToRotation(Vector3.forward, forwardNormal)))
                {
                    distance = float.MaxValue;
                }
                return;
            }
            distance = Vector3.Distance(LinearRailA.transform.position, focusPosition);

            position = LinearRailA.position + Offset;
            forwardNormal = LinearRailA.forward;

            if (!IsInView(focusPosition, position, Quaternion.FromToRotation(Vector3.forward, forwardNormal)))
            {
                distance = float.MaxValue;
            }
            return;
        }
        // With no rail configured, the score loses against any rail that returns a finite
        // distance.
        distance = float.MaxValue;
        forwardNormal = transform.forward;
        position = transform.position + Offset;
    }
}
