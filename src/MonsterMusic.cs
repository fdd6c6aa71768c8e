/*
 * Fades a randomly chosen music clip in and out on the attached AudioSource. StartRising picks a
 * clip and starts playback. Update moves fadeLevel up or down by 0.4 per second and copies it to
 * the volume, so a full rise or fall takes 2.5 s. StopRising only reverses the direction, and
 * Update stops playback once the level falls to zero.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class MonsterMusic : MonoBehaviour
{
    private const float fadeChange = 0.4f;
    public AudioClip[] music;
    private AudioSource audioSource;
    private float fadeLevel = 0;
    private bool musicRising = false;
    /// <summary>
    /// Set in the Enkindle scene when the siren object exists. After that, StartRising does nothing
    /// for the rest of this component's life.
    /// </summary>
    private bool neverAgain = false;
	void Start () 
    {
        audioSource = GetComponent<AudioSource>();
        if(audioSource == null)
        {
            gameObject.SetActive(false);
            return;
        }
    }
	void Update ()
    {
        // No clip is assigned before the first StartRising, so until then the component stays
        // idle.
        if(audioSource.clip == null || music == null || music.Length == 0)
        {
            return;
        }
        
        if(!musicRising && fadeLevel <= 0.0f)
        {
            if (audioSource.isPlaying)
            {
                audioSource.volume = 0f;
                audioSource.Stop();
            }
            return;
        }

        if(musicRising && fadeLevel >= 1.0f)
        {
            return;
        }

        if(!musicRising)
        {
            fadeLevel -= fadeChange * Time.deltaTime;
        }
        else
        {
            fadeLevel += fadeChange * Time.deltaTime;
        }

        audioSource.volume = fadeLevel;


    }
    public void StartRising()
    {
        if(music == null || music.Length == 0)
        {
            return;
        }

        if(musicRising)
        {
            return;
        }

        if(neverAgain)
        {
            return;
        }

        // A missing key leaves ambient audio allowed; only a stored value other than 1 blocks the
        // music.
        if (PlayerPrefs.HasKey("ambientAudio.txt"))
        {
            bool ambientAudioOn;
            ambientAudioOn = PlayerPrefs.GetInt("ambientAudio.txt") == 1;
            if (!ambientAudioOn)
            {
                return;
            }
        }
        if (SceneManager.GetActiveScene().name == "Enkindle" && GameObject.Find("Warning Siren") != null)
        {
            neverAgain = true;
            StopRising();
            return;
        }
        // A new clip is picked only from silence, so rising again partway through a fade-out keeps
        // the current clip.
        if (fadeLevel <= 0.0f)
        {
            audioSource.clip = music[UnityEngine.Random.Range(0, music.Length)];
        }
        if (!audioSource.isPlaying)
        {
            audioSource.Play();
        }
        musicRising = true;
    }

    public void StopRising()
    {
        musicRising = false;
    }

}
