// Stand-in for Photon PUN classic's PhotonView, its RPCs, PhotonMessageInfo, PhotonStream, the GetPhotonView
// extension and the Photon.MonoBehaviour/PunBehaviour bases (no Photon server is reachable here). An RPC runs the
// [PunRPC] methods (the project's attribute) on the view's GameObject at once when its targets include this
// client, the only one; others get nothing.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using UnityEngine;

public class PhotonView : UnityEngine.MonoBehaviour
{
	static readonly Dictionary<(System.Type, string), MethodInfo[]> rpcMethods = new Dictionary<(System.Type, string), MethodInfo[]>();

	int id;
	internal bool instantiated;
	/// <summary>The owning player's ID; 0 for the room's objects (scene objects), which the master client controls.</summary>
	public int ownerId;
	public object[] instantiationData;

	public int viewID
	{
		get { return id; }
		set
		{
			Unregister();
			id = value;
			if (id != 0) PhotonNetwork.views[id] = this;
		}
	}

	public PhotonPlayer owner
	{
		get { return ownerId != 0 ? PhotonPlayer.Find(ownerId) : PhotonNetwork.isMasterClient ? PhotonNetwork.player : null; }
	}

	public bool isMine { get { return ownerId == PhotonNetwork.player.ID || ownerId == 0 && PhotonNetwork.isMasterClient; } }

	public static PhotonView Find(int viewID)
	{
		PhotonView view;
		return PhotonNetwork.views.TryGetValue(viewID, out view) && view ? view : null;
	}

	// A scene's view gets its ID when its object awakes (PUN gives them in the editor); a copied ID in use is replaced.
	void Awake()
	{
		PhotonView other;
		if (id == 0 || PhotonNetwork.views.TryGetValue(id, out other) && !ReferenceEquals(other, this) && other) viewID = PhotonNetwork.NewViewId(0);
		else viewID = id;
	}

	void OnDestroy() { Unregister(); }

	internal void Unregister()
	{
		PhotonView view;
		if (PhotonNetwork.views.TryGetValue(id, out view) && ReferenceEquals(view, this)) PhotonNetwork.views.Remove(id);
	}

	public void RPC(string methodName, PhotonTargets target, params object[] parameters)
	{
		if (!CanSend(methodName)) return;
		if (target == PhotonTargets.All || target == PhotonTargets.MasterClient && PhotonNetwork.isMasterClient) Execute(methodName, parameters);
	}

	public void RPC(string methodName, PhotonPlayer targetPlayer, params object[] parameters)
	{
		if (CanSend(methodName) && targetPlayer == PhotonNetwork.player) Execute(methodName, parameters);
	}

	static bool CanSend(string methodName)
	{
		if (PhotonNetwork.connected) return true;
		Debug.LogError("PhotonView: RPC " + methodName + " not sent: connect or use offline mode first.");
		return false;
	}

	void Execute(string methodName, object[] args)
	{
		var info = new PhotonMessageInfo(PhotonNetwork.player);
		bool named = false, ran = false;
		foreach (UnityEngine.MonoBehaviour mb in GetComponents<UnityEngine.MonoBehaviour>())
			foreach (MethodInfo m in RpcMethods(mb.GetType(), methodName))
			{
				named = true;
				object[] call = Arguments(m.GetParameters(), args, info);
				if (call == null) continue;
				ran = true;
				try { m.Invoke(mb, call); }
				catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException ?? e).Throw(); }
				break;
			}
		if (!ran) Debug.LogError("PhotonView " + id + " (" + name + ") has no [PunRPC] method " + methodName + (named ? " that takes " + args.Length + " argument(s)." : "."));
	}

	static MethodInfo[] RpcMethods(System.Type type, string name)
	{
		MethodInfo[] found;
		if (rpcMethods.TryGetValue((type, name), out found)) return found;
		var list = new List<MethodInfo>();
		for (System.Type t = type; t != null && t != typeof(UnityEngine.MonoBehaviour); t = t.BaseType)
			list.AddRange(t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
				.Where(m => m.Name == name && m.IsDefined(typeof(PunRPC), true)));
		return rpcMethods[(type, name)] = list.ToArray();
	}

	// The arguments as sent, with the message info added when the method takes it last; null if they do not fit.
	static object[] Arguments(ParameterInfo[] ps, object[] args, PhotonMessageInfo info)
	{
		if (ps.Length == args.Length + 1 && ps[args.Length].ParameterType == typeof(PhotonMessageInfo)) args = args.Concat(new object[] { info }).ToArray();
		if (ps.Length != args.Length) return null;
		for (int i = 0; i < ps.Length; i++)
			if (args[i] == null ? ps[i].ParameterType.IsValueType : !ps[i].ParameterType.IsInstanceOfType(args[i])) return null;
		return args;
	}
}

public struct PhotonMessageInfo
{
	public readonly PhotonPlayer sender;
	internal PhotonMessageInfo(PhotonPlayer sender) { this.sender = sender; }
}

// What OnPhotonSerializeView writes or reads. It is never called here: PUN sends views' state only to other clients.
public sealed class PhotonStream
{
	readonly List<object> data = new List<object>();
	int read;
	public bool isReading { get; internal set; }
	public void SendNext(object obj) { data.Add(obj); }
	public object ReceiveNext() { return data[read++]; }
}

public static class Extensions
{
	public static PhotonView GetPhotonView(this GameObject go) { return go.GetComponent<PhotonView>(); }
}

namespace Photon
{
	public class MonoBehaviour : UnityEngine.MonoBehaviour
	{
		public PhotonView photonView { get { return GetComponent<PhotonView>(); } }
	}

	// PUN's callbacks reach every MonoBehaviour by name; the code's PunBehaviours declare their own handlers, so
	// this base declares none (a base handler taking more of PUN's arguments would be called in their place).
	public class PunBehaviour : MonoBehaviour
	{
	}
}
