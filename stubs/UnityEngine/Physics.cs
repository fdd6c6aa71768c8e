// Stand-in for Unity's physics (the engine is not available here).
namespace UnityEngine
{
	// Not Unity's API: the host calls Step after each FixedUpdate.
	static class PhysicsWorld
	{
		internal static void Step() { }
	}
}
