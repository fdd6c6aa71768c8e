// Stand-in for PolyNav's PolyNav2D map (the asset is not available here). The scenes' map polygons
// are not here, so this map is open ground with no obstacles: every line of sight is clear and a path
// goes straight from start to end.
using System;
using UnityEngine;

public class PolyNav2D : MonoBehaviour
{
	public static PolyNav2D current;

	static PolyNav2D() { Host.OnReset(() => current = null); }

	void Awake()
	{
		current = this;
	}

	void OnDestroy()
	{
		if (current == this) current = null;
	}

	public bool CheckLOS(Vector2 start, Vector2 end)
	{
		return true;
	}

	// The path starts at start, as PolyNav's do (callers drop that first point).
	public void FindPath(Vector2 start, Vector2 end, Action<Vector2[]> callback)
	{
		callback(new[] { start, end });
	}
}
