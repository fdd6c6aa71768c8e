using UnityEngine;

/// <summary>
/// The rain ambience on its AudioSource. It rests at volume and rises to musicVolume between
/// FadeVolumeIn and FadeVolumeOut (an onslaught wave), and is off when ambient audio is.
/// </summary>
public class AmbientRain : MonoBehaviour
{
	public float volume = 0.3f;
	public float musicVolume = 0.6f;
	public float fadeSpeed = 0.2f;
	AudioSource audioSource;
	bool raised = false;

	void Awake()
	{
		audioSource = GetComponent<AudioSource>();
	}

	void Start()
	{
		audioSource.volume = volume;
		if (PlayerPrefs.HasKey("ambientAudio.txt") && PlayerPrefs.GetInt("ambientAudio.txt") != 1)
		{
			StopPlaying();
		}
		else
		{
			StartPlaying();
		}
	}

	void Update()
	{
		float target = raised ? musicVolume : volume;
		float step = fadeSpeed * Time.deltaTime;
		float v = audioSource.volume;
		audioSource.volume = v < target ? System.Math.Min(v + step, target) : System.Math.Max(v - step, target);
	}

	public void FadeVolumeIn()
	{
		raised = true;
	}

	public void FadeVolumeOut()
	{
		raised = false;
	}

	public void StartPlaying()
	{
		if (!audioSource.isPlaying)
		{
			audioSource.Play();
		}
	}

	public void StopPlaying()
	{
		audioSource.Stop();
	}
}
