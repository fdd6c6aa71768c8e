using UnityEngine;

/// <summary>
/// A pickup in the level (tag "Item"). While a player handles it, it is under contention by that
/// player's ID so no one else can take it at the same time.
/// </summary>
public class Item : Photon.MonoBehaviour
{
	public InventoryItem item = new InventoryItem();
	public int minPlayers = 0;
	public int difficulty = 99;
	public bool cullExempt = false;
	public bool luckyEligible = true;
	public string objectiveOnPickup = string.Empty;
	public bool underContention = false;
	public int underContentionOwner = -1;

	void Awake()
	{
		// A pickup spawned with a count (GameManager.InstantiateScenePrefab) carries it first.
		if (photonView != null && photonView.instantiationData != null && photonView.instantiationData.Length > 0)
		{
			item = new InventoryItem(item.name, (int)photonView.instantiationData[0]);
		}
	}

	/// <summary>
	/// Sets who is handling the item; unless sendToAll is false, every other client is told too.
	/// </summary>
	[PunRPC]
	public void SetContention(bool contention, int owner, bool sendToAll = true)
	{
		underContention = contention;
		underContentionOwner = owner;
		if (sendToAll)
		{
			photonView.RPC("SetContention", PhotonTargets.Others, contention, owner, false);
		}
	}

	// Picked up: the master client removes it for everyone.
	public void NotifyDestroyMe()
	{
		photonView.RPC("DestroyMe", PhotonTargets.MasterClient);
	}

	[PunRPC]
	void DestroyMe()
	{
		PhotonNetwork.Destroy(gameObject);
	}
}
