// Stand-in for Photon PUN classic's PhotonNetwork (no Photon server is reachable here): a plain local client.
// Connecting succeeds a frame later into the default lobby. No other client exists, so the lobby lists no rooms,
// joining a room fails, and a created room holds this client alone as its master. offlineMode gives such a room
// at once without connecting. Answers of the "server" wait while isMessageQueueRunning is false, as PUN's do.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;

public enum PhotonTargets { All, Others, MasterClient }

public enum CloudRegionCode { eu, us, asia, jp, au, usw, sa, cae, none }

// Passed to OnFailedToConnectToPhoton, which is never raised here: connecting does not fail.
public enum DisconnectCause { }

public sealed class TypedLobby
{
	public static readonly TypedLobby Default = new TypedLobby();
}

public sealed class NetworkingPeer
{
	internal NetworkingPeer() { }
	/// <summary>The region of the connection: the one OverrideBestCloudServer chose, or none (no regions to ping here).</summary>
	public CloudRegionCode CloudRegion { get; internal set; }
	/// <summary>Closes the connection on this side at once; the disconnect callbacks follow.</summary>
	public void StopThread() { PhotonNetwork.Drop(); }
}

public static class PhotonNetwork
{
	enum State { Disconnected, Connecting, Master, Joining, Joined, Leaving }
	const int MaxViewIds = 1000;

	static State state;
	static bool offline, lobby, pumping;
	static Room currentRoom, offlineRoom;
	static CloudRegionCode preferredRegion;
	static List<Action> incoming;
	static int lastSceneViewId, lastPlayerViewId;
	internal static Dictionary<int, PhotonView> views;

	static PhotonNetwork()
	{
		Host.OnReset(Reset);
		Reset();
	}

	static void Reset()
	{
		state = State.Disconnected;
		offline = lobby = pumping = false;
		currentRoom = offlineRoom = null;
		preferredRegion = CloudRegionCode.none;
		incoming = new List<Action>();
		lastSceneViewId = lastPlayerViewId = 0;
		views = new Dictionary<int, PhotonView>();
		player = new PhotonPlayer(1);
		networkingPeer = new NetworkingPeer();
		automaticallySyncScene = false;
		isMessageQueueRunning = true;
	}

	public static NetworkingPeer networkingPeer { get; private set; }
	/// <summary>The local player: it exists (with its custom properties) before connecting and between rooms.</summary>
	public static PhotonPlayer player { get; private set; }
	public static PhotonPlayer[] playerList { get { return new[] { player }; } }
	public static Room room { get { return offline ? offlineRoom : currentRoom; } }
	public static bool connected { get { return offline || state >= State.Master; } }
	public static bool connecting { get { return !offline && state == State.Connecting; } }
	public static bool insideLobby { get { return !offline && lobby; } }
	public static bool inRoom { get { return offline ? offlineRoom != null : state == State.Joined; } }
	public static bool isMasterClient { get { return offline || currentRoom != null; } }
	public static bool automaticallySyncScene { get; set; }
	public static bool isMessageQueueRunning { get; set; }
	// The server's counts: this client is the only one, and only its own room exists.
	public static int countOfPlayers { get { return !offline && connected ? 1 : 0; } }
	public static int countOfPlayersInRooms { get { return !offline && currentRoom != null ? 1 : 0; } }
	public static int countOfRooms { get { return countOfPlayersInRooms; } }

	public static bool offlineMode
	{
		get { return offline; }
		set
		{
			if (value == offline) return;
			if (value && state != State.Disconnected)
			{
				Debug.LogError("PhotonNetwork: offline mode cannot start while connected or connecting.");
				return;
			}
			offline = value;
			offlineRoom = null;
			if (offline) Host.SendToAll("OnConnectedToMaster");
		}
	}

	/// <summary>The lobby's room list: no other client makes rooms, and a client in a room is not in the lobby.</summary>
	public static RoomInfo[] GetRoomList() { return new RoomInfo[0]; }

	public static bool OverrideBestCloudServer(CloudRegionCode region)
	{
		preferredRegion = region;
		return true;
	}

	public static bool ConnectToBestCloudServer(string gameVersion)
	{
		if (offline || state != State.Disconnected)
		{
			Debug.LogWarning("PhotonNetwork: can only connect while disconnected.");
			return false;
		}
		state = State.Connecting;
		Receive(() =>
		{
			if (state != State.Connecting) return;
			state = State.Master;
			networkingPeer.CloudRegion = preferredRegion;
			Host.SendToAll("OnConnectedToPhoton");
			Host.SendToAll("OnConnectedToMaster");
			JoinLobby();
		});
		return true;
	}

	static void JoinLobby()
	{
		if (state != State.Master) return;
		lobby = true;
		Host.SendToAll("OnJoinedLobby");
		Host.SendToAll("OnReceivedRoomListUpdate");
	}

	public static void Disconnect()
	{
		if (offline)
		{
			// At once; offline mode ends after the callback, whose handlers tell an offline end by offlineMode.
			offlineRoom = null;
			Host.SendToAll("OnDisconnectedFromPhoton");
			offline = false;
			return;
		}
		if (state == State.Disconnected)
		{
			Debug.LogWarning("PhotonNetwork: Disconnect while not connected.");
			return;
		}
		Drop();
	}

	// The connection ends on this side now; its room's networked objects go, and the callbacks arrive next.
	internal static void Drop()
	{
		if (state == State.Disconnected) return;
		bool wasInRoom = currentRoom != null;
		if (wasInRoom) DestroyInstantiated();
		state = State.Disconnected;
		currentRoom = null;
		lobby = false;
		Receive(() =>
		{
			if (wasInRoom) Host.SendToAll("OnLeftRoom");
			Host.SendToAll("OnDisconnectedFromPhoton");
		});
	}

	public static bool CreateRoom(string roomName) { return CreateRoom(roomName, null, null); }

	public static bool CreateRoom(string roomName, RoomOptions roomOptions, TypedLobby typedLobby)
	{
		if (offline) return EnterOfflineRoom(roomName, roomOptions);
		if (!OnMaster("CreateRoom")) return false;
		state = State.Joining;
		Receive(() =>
		{
			if (state != State.Joining) return;
			state = State.Joined;
			lobby = false;
			currentRoom = new Room(roomName, roomOptions);
			Host.SendToAll("OnCreatedRoom");
			Host.SendToAll("OnJoinedRoom");
		});
		return true;
	}

	/// <summary>Online no room exists to join; offline the room is made, as PUN's offline mode does.</summary>
	public static bool JoinRoom(string roomName)
	{
		if (offline) return EnterOfflineRoom(roomName, null);
		if (!OnMaster("JoinRoom")) return false;
		if (string.IsNullOrEmpty(roomName))
		{
			Debug.LogError("PhotonNetwork: JoinRoom needs a room name.");
			return false;
		}
		state = State.Joining;
		Receive(() =>
		{
			if (state != State.Joining) return;
			state = State.Master;
			Host.SendToAll("OnPhotonJoinRoomFailed", (object)new object[] { (short)32758, "Game does not exist" });
		});
		return true;
	}

	static bool OnMaster(string operation)
	{
		if (state == State.Master) return true;
		Debug.LogError("PhotonNetwork: " + operation + " needs a connection to the master server (wait for OnJoinedLobby).");
		return false;
	}

	static bool EnterOfflineRoom(string roomName, RoomOptions roomOptions)
	{
		if (offlineRoom != null)
		{
			Debug.LogError("PhotonNetwork: leave the offline room before entering another.");
			return false;
		}
		offlineRoom = new Room(roomName, roomOptions);
		Host.SendToAll("OnCreatedRoom");
		Host.SendToAll("OnJoinedRoom");
		return true;
	}

	public static bool LeaveRoom()
	{
		if (offline)
		{
			offlineRoom = null;
			Host.SendToAll("OnLeftRoom");
			return true;
		}
		if (state != State.Joined)
		{
			Debug.LogWarning("PhotonNetwork: LeaveRoom while not in a room.");
			return false;
		}
		DestroyInstantiated();
		state = State.Leaving;
		Receive(() =>
		{
			if (state != State.Leaving) return;
			state = State.Master;
			currentRoom = null;
			Host.SendToAll("OnLeftRoom");
			if (state == State.Master) Host.SendToAll("OnConnectedToMaster");
			JoinLobby();
		});
		return true;
	}

	// Server answers: delivered from the next frame on, in order, while the message queue runs.
	static void Receive(Action answer)
	{
		incoming.Add(answer);
		if (pumping) return;
		pumping = true;
		Host.NextFrame(Pump);
	}

	static void Pump()
	{
		pumping = false;
		for (int n = incoming.Count; n > 0 && isMessageQueueRunning; n--)
		{
			Action answer = incoming[0];
			incoming.RemoveAt(0);
			answer();
		}
		if (incoming.Count > 0 && !pumping)
		{
			pumping = true;
			Host.NextFrame(Pump);
		}
	}

	// ---- networked objects ----

	public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, int group, object[] data = null)
	{
		return Spawn(prefabName, position, rotation, data, player.ID);
	}

	/// <summary>A room-owned object (owner id 0, controlled by the master client, which is this client in any room here).</summary>
	public static GameObject InstantiateSceneObject(string prefabName, Vector3 position, Quaternion rotation, int group, object[] data)
	{
		return Spawn(prefabName, position, rotation, data, 0);
	}

	static GameObject Spawn(string prefabName, Vector3 position, Quaternion rotation, object[] data, int owner)
	{
		if (!inRoom)
		{
			Debug.LogError("PhotonNetwork: cannot instantiate " + prefabName + " outside a room.");
			return null;
		}
		GameObject prefab = Host.Prefab(prefabName);
		if (prefab == null)
		{
			Debug.LogError("PhotonNetwork: no prefab " + prefabName + " to instantiate.");
			return null;
		}
		GameObject go;
		using (Host.Deferred())
		{
			go = (GameObject)Object.Instantiate(prefab, position, rotation);
			PhotonView[] found = go.GetComponentsInChildren<PhotonView>(true);
			if (found.Length == 0) found = new[] { go.AddComponent<PhotonView>() };
			foreach (PhotonView view in found)
			{
				view.ownerId = owner;
				view.instantiationData = data;
				view.instantiated = true;
				view.viewID = NewViewId(owner);
			}
		}
		return go;
	}

	internal static int NewViewId(int owner)
	{
		int id;
		do id = owner == 0 ? ++lastSceneViewId : owner * MaxViewIds + ++lastPlayerViewId;
		while (views.ContainsKey(id));
		return id;
	}

	public static void Destroy(PhotonView targetView)
	{
		if (targetView == null) Debug.LogError("PhotonNetwork: Destroy of a null PhotonView.");
		else Destroy(targetView.gameObject);
	}

	/// <summary>Removes a networked object this client controls (everywhere while in a room, else locally).</summary>
	public static void Destroy(GameObject targetGo)
	{
		if (targetGo == null)
		{
			Debug.LogError("PhotonNetwork: Destroy of a null GameObject.");
			return;
		}
		PhotonView[] found = targetGo.GetComponentsInChildren<PhotonView>(true);
		if (found.Length == 0)
		{
			Debug.LogError("PhotonNetwork: " + targetGo.name + " has no PhotonView to destroy it by.");
			return;
		}
		if (inRoom && !found[0].isMine)
		{
			Debug.LogError("PhotonNetwork: " + targetGo.name + " is not controlled by this client.");
			return;
		}
		Remove(targetGo, found);
	}

	/// <summary>The master client removes every networked instantiated object of the room.</summary>
	public static void DestroyAll()
	{
		if (!isMasterClient) Debug.LogError("PhotonNetwork: only the master client may call DestroyAll.");
		else DestroyInstantiated();
	}

	static void DestroyInstantiated()
	{
		foreach (GameObject go in views.Values.Where(v => v && v.instantiated).Select(v => v.gameObject).Distinct().ToList())
			Remove(go, go.GetComponentsInChildren<PhotonView>(true));
	}

	static void Remove(GameObject go, PhotonView[] found)
	{
		foreach (PhotonView view in found) view.Unregister();
		Object.Destroy(go);
	}
}
