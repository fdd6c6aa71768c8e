// Stand-in for Unity's Animator (the engine is not available here): nothing animates; it keeps
// whether it is enabled and its speed.
namespace UnityEngine
{
	public sealed class Animator : Behaviour
	{
		public float speed { get; set; } = 1f;
	}
}
