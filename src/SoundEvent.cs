using UnityEngine;


/// <summary>
/// This script triggers a sound when the local main player enters its trigger.
/// The sound will trigger only once.
/// 
/// longRange means that the audio source keeps its own distance settings
/// instead of the short linear 3D falloff set up here.
/// 
/// </summary>
public class SoundEvent : MonoBehaviour {

    private AudioSource audioSource;
    public AudioClip audioClip;


    public bool longRange;

    /// <summary>
    /// Set on the first qualifying entry and never cleared, so the clip plays at most once per
    /// instance.
    /// </summary>
    private bool played;

	// Use this for initialization
	void Start () {
        audioSource = GetComponent<AudioSource>();

        // Short range: fully 3D with linear falloff from 0.1 to 3.5 units, silent beyond 3.5.
        if(!longRange)
        {
            audioSource.minDistance = 0.1f;
            audioSource.maxDistance = 3.5f;
            audioSource.spatialBlend = 1;
            audioSource.panStereo = 1;
            audioSource.rolloffMode = AudioRolloffMode.Linear;
        }

        audioSource.volume = 1;
    }
	






    private void OnTriggerEnter2D(Collider2D collision)
    {
        GameObject go = collision.gameObject;

        if(go.tag != "Player")
        {
            return;
        }

        if (played == true)
        {
            return;
        }

        PhotonView photonView;
        // Colliders tagged Player but without a PhotonView are ignored.
        if ((photonView = go.GetComponent<PhotonView>()) == null)
        {
            return;
        }

        // Only the object whose player.mainPlayer is true triggers the sound.
        if(go.GetComponent<Player>().player.mainPlayer == false)
        {
            return;
        }

        played = true;
        audioSource.PlayOneShot(audioClip);


    }




}
