// Stand-in for Photon PUN classic's PhotonPlayer, RoomInfo, Room and RoomOptions (no Photon server is reachable
// here). Custom properties merge at once (a null value removes the key) and raise their change callbacks.
using System.Linq;
using UnityEngine;
using ExitGames.Client.Photon;

public class PhotonPlayer
{
	internal PhotonPlayer(int id)
	{
		ID = id;
		name = "";
		customProperties = new Hashtable();
	}

	public int ID { get; private set; }
	public string name { get; set; }
	public Hashtable customProperties { get; private set; }
	public bool isLocal { get { return this == PhotonNetwork.player; } }
	public bool isMasterClient { get { return isLocal && PhotonNetwork.isMasterClient; } }

	public static PhotonPlayer Find(int ID) { return PhotonNetwork.playerList.FirstOrDefault(p => p.ID == ID); }

	public void SetCustomProperties(Hashtable propertiesToSet, Hashtable expectedValues = null, bool webForward = false)
	{
		if (!PhotonProperties.Merge(customProperties, propertiesToSet, expectedValues)) return;
		Host.SendToAll("OnPhotonPlayerPropertiesChanged", (object)new object[] { this, propertiesToSet });
	}
}

public class RoomInfo
{
	internal RoomInfo(string name, RoomOptions options)
	{
		this.name = name;
		customProperties = new Hashtable();
		if (options == null) return;
		PhotonProperties.Merge(customProperties, options.customRoomProperties, null);
		maxPlayers = options.maxPlayers;
	}

	public string name { get; private set; }
	public Hashtable customProperties { get; private set; }
	/// <summary>0 for no limit.</summary>
	public int maxPlayers { get; private set; }
	public int playerCount { get { return PhotonNetwork.room == this ? PhotonNetwork.playerList.Length : 0; } }
}

public class Room : RoomInfo
{
	internal Room(string name, RoomOptions options) : base(name, options)
	{
		open = options == null || options.isOpen;
		visible = options == null || options.isVisible;
	}

	public bool open { get; set; }
	public bool visible { get; set; }

	public void SetCustomProperties(Hashtable propertiesToSet, Hashtable expectedValues = null, bool webForward = false)
	{
		if (!PhotonProperties.Merge(customProperties, propertiesToSet, expectedValues)) return;
		Host.SendToAll("OnPhotonCustomRoomPropertiesChanged", propertiesToSet);
	}
}

public class RoomOptions
{
	public int maxPlayers;
	public bool isOpen = true;
	public bool isVisible = true;
	public Hashtable customRoomProperties;
	public string[] customRoomPropertiesForLobby;
}

static class PhotonProperties
{
	// Merges the changes (a null value removes its key) if every expected value is the current one.
	public static bool Merge(Hashtable target, Hashtable changes, Hashtable expected)
	{
		if (changes == null || expected != null && expected.Any(e => !Equals(target[e.Key], e.Value))) return false;
		foreach (var e in changes)
			if (e.Value == null) target.Remove(e.Key);
			else target[e.Key] = e.Value;
		return true;
	}
}
