using UnityEngine;

/// <summary>
/// Cubic Bezier path through a start point, two control points and an end point.
/// </summary>
public class Bezier
{
	private Vector3 p0;
	private Vector3 p1;
	private Vector3 p2;
	private Vector3 p3;

	public void CreatePath(Vector3 start, Vector3 control1, Vector3 control2, Vector3 end)
	{
		p0 = start;
		p1 = control1;
		p2 = control2;
		p3 = end;
	}

	/// <summary>
	/// The point at t, clamped to 0..1: 0 is the start and 1 the end.
	/// </summary>
	public Vector3 BezierPathCalculation(float t)
	{
		t = Mathf.Clamp01(t);
		float u = 1f - t;
		return p0 * (u * u * u) + p1 * (3f * u * u * t) + p2 * (3f * u * t * t) + p3 * (t * t * t);
	}
}
