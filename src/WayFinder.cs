using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// An enemy's walking pattern around its home (its spawn slot). Each MoveToPattern of the enemy
/// walks to the next point it gives.
/// </summary>
public class WayFinder : MonoBehaviour
{
	public enum WAY_FINDER_TYPE
	{
		WAY_FINDER_TYPE_RECT = 0,		// random points in a rectangle around home
		WAY_FINDER_TYPE_HORIZONTAL = 1,	// left and right of home
		WAY_FINDER_TYPE_VERTICAL = 2,	// forward and back of home
		WAY_FINDER_TYPE_STAY = 3,		// back to home
		WAY_FINDER_TYPE_TRACK = 4		// the track points in turn
	}

	private const float FIELD_HALF_WIDTH = 30f;
	private const float RECT_WIDTH = 20f;

	/// <summary>
	/// The field column (0..2) of home. A summoned dummy is given its summoner's slot id instead
	/// (StageManager.GetCertainEnemyCount matches it).
	/// </summary>
	public int rectNum = -1;
	public List<Vector3> track = new List<Vector3>();
	public float rectHalfWidth = 8f;
	public float rectHalfDepth = 6f;

	private WAY_FINDER_TYPE type = WAY_FINDER_TYPE.WAY_FINDER_TYPE_RECT;
	private Vector3 home;
	private int nextIndex;

	public void Init(int wayFinderIndex, Vector3 homePos)
	{
		type = (WAY_FINDER_TYPE)Mathf.Clamp(wayFinderIndex, 0, (int)WAY_FINDER_TYPE.WAY_FINDER_TYPE_TRACK);
		home = homePos;
		nextIndex = 0;
		if (rectNum < 0)
		{
			rectNum = Mathf.Clamp((int)((homePos.x + FIELD_HALF_WIDTH) / RECT_WIDTH), 0, 2);
		}
	}

	public Vector3 NextPoint()
	{
		Vector3 p = home;
		switch (type)
		{
		case WAY_FINDER_TYPE.WAY_FINDER_TYPE_RECT:
			p.x += Random.Range(-rectHalfWidth, rectHalfWidth);
			p.z += Random.Range(-rectHalfDepth, rectHalfDepth);
			break;
		case WAY_FINDER_TYPE.WAY_FINDER_TYPE_HORIZONTAL:
			p.x += (nextIndex++ % 2 == 0) ? rectHalfWidth : -rectHalfWidth;
			break;
		case WAY_FINDER_TYPE.WAY_FINDER_TYPE_VERTICAL:
			p.z += (nextIndex++ % 2 == 0) ? rectHalfDepth : -rectHalfDepth;
			break;
		case WAY_FINDER_TYPE.WAY_FINDER_TYPE_TRACK:
			if (track != null && track.Count > 0)
			{
				p = track[nextIndex++ % track.Count];
			}
			break;
		}
		p.y = home.y;
		return p;
	}
}
