// Stand-in for Photon Voice (PUN classic): no voice server and no microphone here, so these only hold state.
// A recorder never sends voice and a speaker never receives one.
using UnityEngine;

public class PhotonVoiceRecorder : Photon.MonoBehaviour
{
	/// <summary>The game's own addition to the recorder: the transmit state it means to have.</summary>
	public bool toTransmit;
	public bool Transmit { get; set; }
	/// <summary>Whether voice is being sent: never, without a microphone.</summary>
	public bool IsTransmitting { get { return false; } }

	void Awake() { Transmit = PhotonVoiceSettings.Instance.AutoTransmit; }
}

public class PhotonVoiceSpeaker : Photon.MonoBehaviour
{
	/// <summary>Linked to a remote client's voice: there are no other clients here.</summary>
	public bool IsVoiceLinked { get; internal set; }
	public bool IsPlaying { get { return IsVoiceLinked && enabled; } }
}

public static class PhotonVoiceNetwork
{
	// Leaves the voice room: there is no voice connection here to close.
	public static void Disconnect() { }
	public static void UnlinkSpeakerFromRemoteVoice(PhotonVoiceSpeaker speaker) { speaker.IsVoiceLinked = false; }
}

public class PhotonVoiceSettings
{
	static PhotonVoiceSettings instance;
	static PhotonVoiceSettings() { Host.OnReset(() => instance = null); }
	public static PhotonVoiceSettings Instance { get { return instance ?? (instance = new PhotonVoiceSettings()); } }

	public bool AutoConnect = true;
	public bool AutoDisconnect;
	/// <summary>A new recorder starts with Transmit set to this.</summary>
	public bool AutoTransmit = true;
	public bool VoiceDetection;
}
