using UnityEngine;

/// <summary>
/// A keypad lock (tag "Lock") opened through LockController by entering keycode, or at once with a
/// lockpick when lockPickable. Its success effects run through these RPCs.
/// </summary>
public class Lock : Photon.MonoBehaviour
{
	public string keycode = string.Empty;
	public AudioClip unlockSFX;
	public string objectiveOnUnlock = string.Empty;
	public InventoryItem[] itemsOnSuccess;
	public GameObject[] activateOnSuccess;
	public GameObject[] destroyOnSuccess;
	public int difficulty = 99;
	public bool lockPickable = false;
	public bool alreadyUnlocked = false;
	public bool underContention = false;
	public int underContentionOwner = -1;

	[PunRPC]
	public void SetContention(bool contention, int owner)
	{
		underContention = contention;
		underContentionOwner = owner;
	}

	[PunRPC]
	public void DeactivateLock()
	{
		alreadyUnlocked = true;
	}

	[PunRPC]
	public void ActivateGO()
	{
		for (int i = 0; i < activateOnSuccess.Length; i++)
		{
			if (activateOnSuccess[i] != null)
			{
				activateOnSuccess[i].SetActive(true);
			}
		}
	}

	[PunRPC]
	public void DestroyGO(int viewID)
	{
		if (!PhotonNetwork.isMasterClient)
		{
			return;
		}
		PhotonView view = PhotonView.Find(viewID);
		if (view != null)
		{
			PhotonNetwork.Destroy(view.gameObject);
		}
	}
}
