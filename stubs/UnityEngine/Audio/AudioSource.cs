// Stand-in for Unity's AudioSource (the engine is not available here): no sound device; it keeps its
// settings, whether it plays (from Play until Stop) and the last clip it was given to play.
namespace UnityEngine
{
	public enum AudioRolloffMode { Logarithmic = 0, Linear = 1 }

	public sealed class AudioSource : Behaviour
	{
		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public bool loop { get; set; }
		public bool mute { get; set; }
		public float spatialBlend { get; set; }
		public float panStereo { get; set; }
		public AudioRolloffMode rolloffMode { get; set; } = AudioRolloffMode.Logarithmic;
		public float minDistance { get; set; } = 1f;
		public float maxDistance { get; set; } = 500f;
		public bool isPlaying { get; private set; }
		/// <summary>Not Unity's API: the clip last started by Play or PlayOneShot.</summary>
		public AudioClip lastPlayedClip { get; private set; }

		public void Play()
		{
			isPlaying = true;
			lastPlayedClip = clip;
		}
		public void Stop() { isPlaying = false; }
		public void PlayOneShot(AudioClip clip) { lastPlayedClip = clip; }
	}
}
