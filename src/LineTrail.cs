using UnityEngine;

/// <summary>
/// Draws a trail, such as a fuse, through its points with the LineRenderer on its object.
/// </summary>
[RequireComponent(typeof(LineRenderer))]
class LineTrail : MonoBehaviour
{
    public void SetPoints(Vector3[] points)
    {
        var line = GetComponent<LineRenderer>();
        line.SetVertexCount(points.Length);
        for (int i = 0; i < points.Length; i++)
        {
            line.SetPosition(i, points[i]);
        }
    }
}
