using UnityEngine;

public partial struct ConeCutSquare
{
	/// <summary>
	/// The point where the line through ps1 and pe1 meets the line through ps2 and pe2. Parallel
	/// lines have none; callers only ask for segments that cross.
	/// </summary>
	private static void LineIntersectionPoint(out Vector2 point, Vector2 ps1, Vector2 pe1, Vector2 ps2, Vector2 pe2)
	{
		float a1 = pe1.y - ps1.y;
		float b1 = ps1.x - pe1.x;
		float c1 = a1 * ps1.x + b1 * ps1.y;

		float a2 = pe2.y - ps2.y;
		float b2 = ps2.x - pe2.x;
		float c2 = a2 * ps2.x + b2 * ps2.y;

		float delta = a1 * b2 - a2 * b1;
		point = new Vector2((b2 * c1 - b1 * c2) / delta, (a1 * c2 - a2 * c1) / delta);
	}
}

public partial struct ConeCutCircle
{
	/// <summary>
	/// How many points (0, 1 or 2) the line through point1 and point2 shares with the circle;
	/// unused outputs are NaN.
	/// </summary>
	public static int FindLineCircleIntersections(float cx, float cy, float radius, Vector2 point1, Vector2 point2, out Vector2 intersection1, out Vector2 intersection2)
	{
		float dx = point2.x - point1.x;
		float dy = point2.y - point1.y;

		float a = dx * dx + dy * dy;
		float b = 2 * (dx * (point1.x - cx) + dy * (point1.y - cy));
		float c = (point1.x - cx) * (point1.x - cx) + (point1.y - cy) * (point1.y - cy) - radius * radius;

		float det = b * b - 4 * a * c;
		intersection1 = new Vector2(float.NaN, float.NaN);
		intersection2 = new Vector2(float.NaN, float.NaN);
		if (a <= 0.0000001f || det < 0)
		{
			return 0;
		}
		if (det == 0)
		{
			float t = -b / (2 * a);
			intersection1 = new Vector2(point1.x + t * dx, point1.y + t * dy);
			return 1;
		}
		float t1 = (-b + Mathf.Sqrt(det)) / (2 * a);
		float t2 = (-b - Mathf.Sqrt(det)) / (2 * a);
		intersection1 = new Vector2(point1.x + t1 * dx, point1.y + t1 * dy);
		intersection2 = new Vector2(point1.x + t2 * dx, point1.y + t2 * dy);
		return 2;
	}
}
