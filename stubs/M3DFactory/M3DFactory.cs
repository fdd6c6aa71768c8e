// Stand-in for the M3DFactory namespace (the library is not available here). The code only names the
// namespace in a `using` line, and C# needs a type in it for that.
namespace M3DFactory
{
	// Placeholder so that the namespace exists; nothing uses it.
	internal static class M3DFactoryNamespace
	{
	}
}
