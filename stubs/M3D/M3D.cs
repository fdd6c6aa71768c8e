// Stand-in for the M3D namespace (the library is not available here). The code only names the
// namespace in `using` lines, and C# needs a type in it for that.
namespace M3D
{
	// Placeholder so that the namespace exists; nothing uses it.
	internal static class M3DNamespace
	{
	}
}
