// Stand-in for Unity's Light, LensFlare, ReflectionProbe and Camera (the engine is not available
// here): nothing is lit or drawn; they keep what the code sets and give it back.
namespace UnityEngine
{
	public sealed class Light : Behaviour
	{
		public Color color { get; set; } = Color.white;
		public float intensity { get; set; } = 1f;
		public int cullingMask { get; set; } = -1;
	}

	public sealed class LensFlare : Behaviour
	{
		public Color color { get; set; } = Color.white;
	}

	public sealed class ReflectionProbe : Behaviour
	{
		/// <summary>Not Unity's API: how many times RenderProbe was called.</summary>
		public int renderCount { get; private set; }

		public int RenderProbe() { return ++renderCount; }
	}

	public sealed class Camera : Behaviour
	{
		public float orthographicSize { get; set; } = 5f;
		/// <summary>The screen's width over its height, as for a camera that fills the screen.</summary>
		public float aspect { get { return Screen.width / (float)Screen.height; } }
	}
}
