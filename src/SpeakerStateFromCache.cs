using UnityEngine;

/// <summary>
/// On a voice speaker: applies the local player's cached mute ("spk" + owner ID, 1 muted) to the
/// speaker's volume, then reports initialSet so the cache may be written again.
/// </summary>
public class SpeakerStateFromCache : MonoBehaviour
{
	public bool initialSet = false;

	void Update()
	{
		if (initialSet)
		{
			return;
		}
		PhotonView view = GetComponent<PhotonView>();
		if (view == null || view.owner == null)
		{
			return;
		}
		object muted = PhotonNetwork.player.customProperties["spk" + view.owner.ID];
		if (muted != null && (int)muted == 1)
		{
			GetComponent<AudioSource>().volume = 0f;
		}
		initialSet = true;
	}
}
