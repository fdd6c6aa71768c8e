// Stand-in for Unity's UnityEngine.Rendering enums (the engine is not available here): the values the
// code passes to materials, with Unity's numbers.
namespace UnityEngine.Rendering
{
	public enum BlendMode { One = 1, DstColor = 2, OneMinusDstColor = 4, DstAlpha = 7, OneMinusSrcAlpha = 10 }

	public enum BlendOp { Add = 0, ReverseSubtract = 2, Max = 4 }

	public enum ShadowCastingMode { Off = 0, On = 1 }
}
