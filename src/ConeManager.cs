/*
 * Builds a flat 2D copy of the scene's collision geometry at start: each 3D box or capsule
 * collider whose tag contains "Collision" gets a child object under one shared root, holding a
 * polygon traced from the box's top face or a circle sized from the capsule. World x and z become
 * 2D x and y. Each new 2D collider is handed to any BlockingPlatform or MovingPlatform on its
 * source object.
 */
using System;
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

class ConeManager : MonoBehaviour
{
    /// <summary>
    /// If this is assigned beforehand, Start builds nothing; the 2D copy is made only when it is
    /// null.
    /// </summary>
    public ConeCutDB DB;

    /// <summary>
    /// Scratch space for the eight box corners, reused by every TopVerts call.
    /// </summary>
    readonly Vector3[] _dataTmp = new Vector3[8];

    public void Start()
    {
        if (DB == null)
        {
            DB = new ConeCutDB
            {
                BoxColliders = FindObjectsOfType<BoxCollider>().Where(b => b.tag.Contains("Collision")).ToArray(),
                CapsuleColliders =
                    FindObjectsOfType<CapsuleCollider>().Where(b => b.tag.Contains("Collision")).ToArray(),
            };
            // One ConeCutSquare per box collider, in the same order as BoxColliders.
            DB.Boxes = DB.BoxColliders.Select(b => new ConeCutSquare(b)).ToArray();
            
            var root = new GameObject("Colliders2D");
            
            root.transform.position = Vector3.zero + new Vector3(0, 0, -150);
            root.transform.eulerAngles = Vector3.zero;
            // The negative x scale mirrors every child's local shape across the root's x axis.
            root.transform.localScale = new Vector3(-1, 1, 1);
            root.layer = LayerMask.NameToLayer("ShadowLayer");
            root.transform.position = Vector3.zero;
            

            // One buffer serves all boxes; TopVerts overwrites it, and SetPath gets a freshly
            // projected array each time.
            var verts = new Vector3[4];
            
            foreach (var b in DB.BoxColliders)
            {
                var go = new GameObject();
                go.layer = root.layer;
                go.transform.parent = root.transform;
                // 3D x and z map to 2D x and y; height is dropped.
                go.transform.position = new Vector3(b.transform.position.x, b.transform.position.z);
                var poly = go.AddComponent<PolygonCollider2D>();
                TopVerts(verts, b);
                // Path points are offsets from the box's position, so they lie in the child's
                // local space around the position set above.
                poly.SetPath(0, verts.Select(v => new Vector2(v.x, v.z)).ToArray());

                var blockingPlatform = b.GetComponent<BlockingPlatform>();
                if (blockingPlatform != null)
                    blockingPlatform.PairedCollider = poly;
                
                var movingPlatform = b.GetComponent<MovingPlatform>();
                if (movingPlatform != null)
                    movingPlatform.PairedCollider = poly;
            }

            foreach (var b in DB.CapsuleColliders)
            {
                var go = new GameObject();
                go.layer = root.layer;
                go.transform.parent = root.transform;
                go.transform.position = new Vector3(b.transform.position.x, b.transform.position.z);
                // The capsule's turn about the vertical axis becomes a turn in the 2D plane.
                go.transform.eulerAngles = new Vector3(0, 0, b.transform.eulerAngles.y);
                var circle = go.AddComponent<CircleCollider2D>();
                // Only the x scale is used, so an unevenly scaled capsule gets the radius along
                // its x axis.
                circle.radius = b.radius * b.transform.lossyScale.x;
                circle.center = Vector2.zero;

                var blockingPlatform = b.GetComponent<BlockingPlatform>();
                if (blockingPlatform != null)
                    blockingPlatform.PairedCollider = circle;
                
                var movingPlatform = b.GetComponent<MovingPlatform>();
                if (movingPlatform != null)
                    movingPlatform.PairedCollider = circle;
            }
        }
    }

    /// <summary>
    /// Writes the box's top face into vertices as four corners relative to the box's transform
    /// position, so vertices needs room for four.
    /// </summary>
    public void TopVerts(Vector3[] vertices, BoxCollider c)
    {
        var t = c.transform;
        var ext = c.size * 0.5f;
        var p = c.center;
        float px = p.x, py = p.y, pz = p.z;

        _dataTmp[0] = t.TransformPoint(ext.x + px, ext.y + py, ext.z + pz);
        _dataTmp[1] = t.TransformPoint(ext.x + px, ext.y + py, -ext.z + pz);
        _dataTmp[2] = t.TransformPoint(ext.x + px, -ext.y + py, ext.z + pz);
        _dataTmp[3] = t.TransformPoint(ext.x + px, -ext.y + py, -ext.z + pz);
        _dataTmp[4] = t.TransformPoint(-ext.x + px, ext.y + py, ext.z + pz);
        _dataTmp[5] = t.TransformPoint(-ext.x + px, ext.y + py, -ext.z + pz);
        _dataTmp[6] = t.TransformPoint(-ext.x + px, -ext.y + py, ext.z + pz);
        _dataTmp[7] = t.TransformPoint(-ext.x + px, -ext.y + py, -ext.z + pz);

        var avgY = (_dataTmp[0].y
                    + _dataTmp[1].y
                    + _dataTmp[2].y
                    + _dataTmp[3].y
                    + _dataTmp[4].y
                    + _dataTmp[5].y
                    + _dataTmp[6].y
                    + _dataTmp[7].y) / 8f;
        // Corners at or above the mean height form the top face; for an upright box these are
        // corners 0, 1, 4 and 5.
        var topCorners = _dataTmp.Where(d => d.y >= avgY).ToArray();

        // Taking them in the order 1, 0, 2, 3 gives (+x,-z), (+x,+z), (-x,+z), (-x,-z), which
        // walks around the rectangle so the polygon does not cross itself.
        vertices[0] = topCorners[1] - t.position;
        vertices[1] = topCorners[0] - t.position;
        vertices[2] = topCorners[2] - t.position;
        vertices[3] = topCorners[3] - t.position;
    }
}
