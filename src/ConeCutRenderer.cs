/*
 * Flattens the scene's box colliders onto the ground plane, mapping world x,z to 2D x,y, and
 * collects angles around the renderer's position. The first renderer to Start builds a static
 * ConeCutDB shared by every instance. That database holds the 3D colliders, a four-corner
 * ConeCutSquare per box, and a BoxCollider2D mirror of each box under a "Colliders2D" root. Render
 * then walks every square's edges. For each edge with a corner within a unit circle of the
 * renderer, it records the angle to that corner. If the other corner lies outside, it also records
 * the angle to where the edge crosses the circle. Start must run before Render, since Render reads
 * DB.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using System.Linq;

class ConeCutRenderer : MonoBehaviour
{
		/// <summary>
		/// Static and built once, so colliders created after the first Start are not included
		/// unless DB is reset to null.
		/// </summary>
		public static ConeCutDB DB;
        public float Radius;

        private static Func<BoxCollider, ConeCutSquare> cc;
        /// <summary>
        /// Refilled on each Render call with angles in degrees, two per qualifying edge.
        /// </summary>
        protected List<float> ImportantAngles = new List<float>(360);

		public void Start()
		{
        		if (DB == null)
                {
            		DB = new ConeCutDB()
            		{
                		BoxColliders = GameObject.FindObjectsOfType<BoxCollider>(),
                		CapsuleColliders = GameObject.FindObjectsOfType<CapsuleCollider>()
            		};
            		// Boxes follows the order of BoxColliders, one square per collider.
            		DB.Boxes = DB.BoxColliders.Select(b => new ConeCutSquare(b)).ToArray();
            		GameObject root = new GameObject("Colliders2D");
            		root.transform.position = Vector3.zero;
            		foreach (BoxCollider box in DB.BoxColliders)
            		{
                		GameObject child = new GameObject();
                		child.transform.parent = root.transform;
                		// World x and z become 2D x and y; a box at (3, 1, 5) gets a child at (3,
                		// 5, 0).
                		child.transform.position = new Vector3(box.transform.position.x, box.transform.position.z);
                		// A rotation about the world up axis becomes a rotation about the 2D
                		// plane's z axis.
                		child.transform.eulerAngles = new Vector3(0f, 0f, box.transform.eulerAngles.y);
                		BoxCollider2D box2D = child.AddComponent<BoxCollider2D>();
                		box2D.size = new Vector2(box.size.x, box.size.z);
                		box2D.center = new Vector2(box.center.x, box.center.z);
            		}
                }
		}

		public void Render()
		{
        		Vector2 p0 = new Vector2(this.transform.position.x, this.transform.position.z);
        		// The corner test uses this fixed radius of 1, not the Radius field; comparisons
        		// use squared distances to avoid square roots.
        		float C = 1f;
        		ImportantAngles.Clear();
        		foreach (ConeCutSquare sq in DB.Boxes)
        		{
                		Vector2 C1 = sq.C1;
                		float C1DSqr = Vector3Utils.SqrDistance(C1, p0);
                		Vector2 C2 = sq.C2;
                		float C2DSqr = Vector3Utils.SqrDistance(C2, p0);
                		Vector2 C3 = sq.C3;
                		float C3DSqr = Vector3Utils.SqrDistance(C3, p0);
                		Vector2 C4 = sq.C4;
                		float C4DSqr = Vector3Utils.SqrDistance(C4, p0);
                		bool C1InR = C1DSqr <= C * C;
                		bool C2InR = C2DSqr <= C * C;
                		bool C3InR = C3DSqr <= C * C;
                		bool C4InR = C4DSqr <= C * C;
                		// Boxes with no corner inside the circle add no angles, even if an edge
                		// crosses it.
                		if (C1InR || C2InR || C3InR || C4InR)
                		{
                        		FindImportantPointsOnLine(C1InR, C2InR, p0, C1, C2, C);
                        		FindImportantPointsOnLine(C2InR, C3InR, p0, C2, C3, C);
                        		FindImportantPointsOnLine(C3InR, C4InR, p0, C3, C4, C);
                        		FindImportantPointsOnLine(C4InR, C1InR, p0, C4, C1, C);
                		}
        		}
        		foreach (BoxCollider col in DB.BoxColliders)
        		{
                		if (InRange(col, p0, Radius))
                		{
                		}
        		}
		}

        /// <summary>
        /// If both ends are inside, both corner angles are added. If exactly one is inside, that
        /// corner's angle is added along with the angle of the edge's crossing with the circle. If
        /// neither is inside, nothing is added.
        /// </summary>
        private void FindImportantPointsOnLine(bool p1Inside, bool p2Inside, Vector2 origin, Vector2 p1, Vector2 p2, float radius)
        {
                if (p1Inside && p2Inside)
                {
                        ImportantAngles.Add(Angle(origin, p1));
                        ImportantAngles.Add(Angle(origin, p2));
                }
                else if (p1Inside ^ p2Inside)
                {
                        if (p1Inside)
                        {
                                ImportantAngles.Add(Angle(origin, p1));
                                // ClosestIntersection returns the crossing nearest p1; when p1 is
                                // the inside corner, that is the crossing nearest it.
                                ImportantAngles.Add(Angle(origin, ConeCutCircle.ClosestIntersection(origin, radius, p1, p2)));
                        }
                        else if (p2Inside)
                        {
                                ImportantAngles.Add(Angle(origin, p2));
                                ImportantAngles.Add(Angle(origin, ConeCutCircle.ClosestIntersection(origin, radius, p1, p2)));
                        }
                }
        }
            

        /// <summary>
        /// The direction from origin to position, in degrees from the x axis, -180 to 180.
        /// </summary>
        protected float Angle(Vector2 origin, Vector2 position)
        {
                return Mathf.Atan2(position.y - origin.y, position.x - origin.x) * Mathf.Rad2Deg;
        }

        /// <summary>
        /// Mathf.Cos and Mathf.Sin take radians, unlike the degrees Angle returns.
        /// </summary>
        protected Vector2 ToCircle(float ang)
        {
                return new Vector2(Mathf.Cos(ang), Mathf.Sin(ang));
        }

        /// <summary>
        /// Compares squared distance from origin to the nearest point of the collider's world
        /// bounds against radius squared.
        /// </summary>
        protected bool InRange(Collider c, Vector3 origin, float radius)
        {
                Vector3 cp = c.ClosestPointOnBounds(origin);
                return Vector3Utils.SqrDistance(cp, origin) <= radius * radius;
        }
}

class ConeCutDB
{
       public ConeCutSquare[] Boxes;

       public BoxCollider[] BoxColliders;

       public CapsuleCollider[] CapsuleColliders;
}

public partial struct ConeCutSquare
{
	public Vector2 C1;
	
	public Vector2 C2;
	
	public Vector2 C3;
	
	public Vector2 C4;
	
	/// <summary>
	/// The four corners lie at the box's center height and go round the footprint: (+x,+z),
	/// (-x,+z), (-x,-z), (+x,-z). Consecutive pairs, plus C4 to C1, are therefore the four sides.
	/// Corners are transformed to world space first, so scale and rotation are included.
	/// </summary>
	public ConeCutSquare(BoxCollider b)
	{
		_tmpHitValues = new bool[4];
		_tmpHits = new Vector2[4];
		
		Transform t = b.transform;
		Vector3 s = b.size;
		Vector3 ct = b.center;
		
		Vector3 v0 = t.TransformPoint(ct + new Vector3(s.x, 0f, s.z) * 0.5f);
		Vector3 v1 = t.TransformPoint(ct + new Vector3(-s.x, 0f, s.z) * 0.5f);
		Vector3 v2 = t.TransformPoint(ct + new Vector3(-s.x, 0f, -s.z) * 0.5f);
		Vector3 v3 = t.TransformPoint(ct + new Vector3(s.x, 0f, -s.z) * 0.5f);

		C1 = new Vector2(v0.x, v0.z);
		C2 = new Vector2(v1.x, v1.z);
		C3 = new Vector2(v2.x, v2.z);
		C4 = new Vector2(v3.x, v3.z);
	}
	
	/// <summary>
	/// Scratch buffers reused by IsBlocked. Copies of the struct share these arrays, and a
	/// default-constructed square has none, so IsBlocked needs a square built with the constructor.
	/// </summary>
	private Vector2[] _tmpHits;
	
	private bool[] _tmpHitValues;
	
	/// <summary>
	/// Tests the segment start to end against each side and, when any side is hit, returns the hit
	/// closest to start in where.
	/// </summary>
	public bool IsBlocked(Vector2 start, Vector2 end, out Vector2 where)
	{
		if (_tmpHitValues[0] = FasterLineSegmentIntersection(start, end, C1, C2))
		{
			LineIntersectionPoint(out _tmpHits[0], start, end, C1, C2);
		}
		if (_tmpHitValues[1] = FasterLineSegmentIntersection(start, end, C2, C3))
		{
			LineIntersectionPoint(out _tmpHits[1], start, end, C2, C3);
		}
		if (_tmpHitValues[2] = FasterLineSegmentIntersection(start, end, C3, C4))
		{
			LineIntersectionPoint(out _tmpHits[2], start, end, C3, C4);
		}
		if (_tmpHitValues[3] = FasterLineSegmentIntersection(start, end, C4, C1))
		{
			LineIntersectionPoint(out _tmpHits[3], start, end, C4, C1);
		}
		float shrt = float.MaxValue;
		bool r = false;
		int index = -1;
		for (int i = 0; i < 4; i++)
		{
			if (_tmpHitValues[i])
			{
				r = true;
			}
			
			// Entries for sides not hit this call may hold points from earlier calls; the flag
			// check below keeps them from being chosen.
			float dist = Vector3Utils.SqrDistance(_tmpHits[i], start);
			if (_tmpHitValues[i] && dist < shrt)
			{
				index = i;
				shrt = dist;
			}
		}
		if (r)
		{
			where = _tmpHits[index];
			return true;
		}
		else
		{
			where = Vector3.zero;
			return false;
		}
	}
	
	/// <summary>
	/// Rejects parallel segments, whose denominator is zero. A hit is kept only when both
	/// numerators lie between zero and the denominator, on whichever side of zero the denominator
	/// falls.
	/// </summary>
	private static bool FasterLineSegmentIntersection(Vector2 p1, Vector2 p2, Vector2 p3, Vector2 p4)
	{
		Vector2 a = p2 - p1;
		Vector2 b = p3 - p4;
		Vector2 c = p1 - p3;
		
		float alphaNumerator = b.y * c.x - b.x * c.y;
		float betaNumerator = a.x * c.y - a.y * c.x;
		float denominator = a.y * b.x - a.x * b.y;
		
		float alpha = denominator;
		float beta = denominator;
		
		bool intersects = true;
		
		if (denominator == 0 || alpha == 0 || beta == 0)
		{
			intersects = false;
		}
		else
		{
			if (denominator > 0)
			{
				if (alphaNumerator < 0 || alphaNumerator > denominator)
				{
					intersects = false;
				}
			}
			else if (alphaNumerator > 0 || alphaNumerator < denominator)
			{
				intersects = false;
			}
			if (intersects && beta > 0)
			{
				if (betaNumerator < 0 || betaNumerator > beta)
				{
					intersects = false;
				}
			}
			else if (betaNumerator > 0 || betaNumerator < beta)
			{
				intersects = false;
			}
		}
		return intersects;
	}
}

public partial struct ConeCutCircle
{
        /// <summary>
        /// When the helper reports one point it is returned. With two, the one nearer lineStart
        /// wins. Any other count yields Vector2.zero.
        /// </summary>
        public static Vector2 ClosestIntersection(Vector2 center, float radius, Vector2 lineStart, Vector2 lineEnd)
        {
            Vector2 p1, p2;
            int count = FindLineCircleIntersections(center.x, center.y, radius, lineStart, lineEnd, out p1, out p2);

            if (count == 1) return p1;
            if (count == 2)
            {
                double sideA = Vector3Utils.SqrDistance(p1, lineStart);
                double sideB = Vector3Utils.SqrDistance(p2, lineStart);

                if (sideA < sideB)
                {
                    return p1;
                }
                else
                {
                    return p2;
                }
            }
            return Vector2.zero;
        }
}
