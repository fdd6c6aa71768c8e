// Stand-in for Unity's ParticleSystem (the engine is not available here): no particles; it keeps
// whether it was told to play.
namespace UnityEngine
{
	public sealed class ParticleSystem : Component
	{
		public bool isPlaying { get; private set; }

		public void Play() { isPlaying = true; }
	}
}
