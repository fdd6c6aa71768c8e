// Stand-in for Dark Tonic's Master Audio namespace (the asset is not available here). The code only
// names the namespace in a `using` line, and C# needs a type in it for that.
namespace DarkTonic.MasterAudio
{
	// Placeholder so that the namespace exists; nothing uses it.
	internal static class MasterAudioNamespace
	{
	}
}
