/*
 * Returns whether the GameObject is active in the scene hierarchy.
 */
using UnityEngine;

public static class GameObjectExtensions
{
	public static bool GetActive(this GameObject target)
	{
		return target.activeInHierarchy;
	}
}
