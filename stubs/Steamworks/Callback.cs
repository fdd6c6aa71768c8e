// Stand-in for Steamworks.NET's Callback<T> (no Steam client runs here): the stand-in's results are
// dispatched to every live callback of their type at the start of the next frame (see SteamClientState).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Steamworks
{
	public sealed class Callback<T>
	{
		public delegate void DispatchDelegate(T param);

		// Weak, as in Steamworks.NET: a callback stops once nothing holds it and it is collected.
		static readonly List<WeakReference<Callback<T>>> live = new List<WeakReference<Callback<T>>>();
		readonly DispatchDelegate func;

		static Callback() { Host.OnReset(live.Clear); }
		Callback(DispatchDelegate func) { this.func = func; }

		public static Callback<T> Create(DispatchDelegate func)
		{
			Callback<T> callback = new Callback<T>(func);
			live.Add(new WeakReference<Callback<T>>(callback));
			return callback;
		}

		internal static void Dispatch(T param)
		{
			live.RemoveAll(w => !w.TryGetTarget(out _));
			foreach (WeakReference<Callback<T>> w in live.ToArray())
			{
				Callback<T> callback;
				if (!w.TryGetTarget(out callback)) continue;
				try { callback.func(param); }
				catch (Exception e) { Debug.LogException(e); }
			}
		}
	}
}
