using UnityEngine;

/// <summary>
/// The lock on a door (tag and layer "Door", under the DoorScript it keeps shut). Each entry of
/// unlockReqs is an item id to use on it; when all are met, or a lockpick opens a lockPickable
/// door, the door unlocks and swings open on every client and this lock is removed.
/// </summary>
public class Door : Photon.MonoBehaviour
{
	public int[] unlockReqs = new int[0];
	public bool[] unlockReqsMet;
	public string interactText = string.Empty;
	public bool consumeItem = true;
	public bool lockPickable = false;
	public int difficulty = 99;
	DoorScript doorScript;

	void Awake()
	{
		unlockReqsMet = new bool[unlockReqs.Length];
		doorScript = GetComponentInParent<DoorScript>();
		if (doorScript != null)
		{
			doorScript.locked = true;
		}
	}

	// A lock removed with its object (such as one above the game's difficulty) leaves the door free.
	void OnDestroy()
	{
		if (doorScript != null)
		{
			doorScript.locked = false;
		}
	}

	// Meets the first unmet requirement for this item id, if there is one.
	public bool TryItem(int name)
	{
		for (int i = 0; i < unlockReqs.Length; i++)
		{
			if (!unlockReqsMet[i] && unlockReqs[i] == name)
			{
				photonView.RPC("MeetRequirement", PhotonTargets.All, i);
				return true;
			}
		}
		return false;
	}

	public bool TryUnlock(bool lockpick)
	{
		if (lockpick && lockPickable)
		{
			photonView.RPC("Unlock", PhotonTargets.All);
			return true;
		}
		return false;
	}

	[PunRPC]
	void MeetRequirement(int index)
	{
		unlockReqsMet[index] = true;
		for (int i = 0; i < unlockReqsMet.Length; i++)
		{
			if (!unlockReqsMet[i])
			{
				return;
			}
		}
		Unlock();
	}

	[PunRPC]
	void Unlock()
	{
		if (doorScript != null)
		{
			doorScript.locked = false;
			if (!doorScript.open)
			{
				doorScript.ChangeDoorState();
			}
		}
		Destroy(this);
	}
}
