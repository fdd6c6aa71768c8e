// Stand-in for Steamworks.NET's SteamManager sample script (no Steam client runs here): never initialized,
// so the game's own Steam checks stay in force.
using UnityEngine;

public class SteamManager : MonoBehaviour
{
	public static bool Initialized { get { return Steamworks.SteamClientState.initialized; } }

	/// <summary>Not Steamworks' API: a test's own call that signs the stand-in client in (or out). Host.Reset signs it out.</summary>
	public static void SetInitializedForTest(bool initialized) { Steamworks.SteamClientState.initialized = initialized; }
}
