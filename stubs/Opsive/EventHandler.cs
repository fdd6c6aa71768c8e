// Stand-in for Opsive Third Person Controller's EventHandler (the asset is not available here): named events
// delivered to the handlers registered for them on an object.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Opsive.ThirdPersonController
{
	/// <summary>
	/// Keeps handlers per object (compared by reference) and event name; ExecuteEvent calls a copy
	/// of that list in registration order, skipping any handler whose delegate type does not match
	/// the arguments, and the whole table is cleared when Host resets.
	/// </summary>
	public static class EventHandler
	{
		static Dictionary<object, Dictionary<string, List<Delegate>>> handlers = new Dictionary<object, Dictionary<string, List<Delegate>>>(ReferenceEqualityComparer.Instance);

		static EventHandler() { Host.OnReset(() => handlers.Clear()); }

		public static void RegisterEvent<T1>(object obj, string eventName, Action<T1> handler) { Register(obj, eventName, handler); }
		public static void RegisterEvent<T1, T2, T3>(object obj, string eventName, Action<T1, T2, T3> handler) { Register(obj, eventName, handler); }
		public static void UnregisterEvent<T1>(object obj, string eventName, Action<T1> handler) { Unregister(obj, eventName, handler); }
		public static void UnregisterEvent<T1, T2, T3>(object obj, string eventName, Action<T1, T2, T3> handler) { Unregister(obj, eventName, handler); }

		public static void ExecuteEvent<T1>(object obj, string eventName, T1 arg1)
		{
			foreach (Delegate d in Handlers(obj, eventName))
				if (d is Action<T1> handler) handler(arg1);
		}

		public static void ExecuteEvent<T1, T2, T3>(object obj, string eventName, T1 arg1, T2 arg2, T3 arg3)
		{
			foreach (Delegate d in Handlers(obj, eventName))
				if (d is Action<T1, T2, T3> handler) handler(arg1, arg2, arg3);
		}

		static void Register(object obj, string eventName, Delegate handler)
		{
			Dictionary<string, List<Delegate>> events;
			if (!handlers.TryGetValue(obj, out events)) handlers[obj] = events = new Dictionary<string, List<Delegate>>();
			List<Delegate> list;
			if (!events.TryGetValue(eventName, out list)) events[eventName] = list = new List<Delegate>();
			list.Add(handler);
		}

		static void Unregister(object obj, string eventName, Delegate handler)
		{
			Dictionary<string, List<Delegate>> events;
			List<Delegate> list;
			if (!handlers.TryGetValue(obj, out events) || !events.TryGetValue(eventName, out list)) return;
			list.Remove(handler);
			if (list.Count == 0) events.Remove(eventName);
			if (events.Count == 0) handlers.Remove(obj);
		}

		// A copy, so that a handler may register or unregister while the event is delivered.
		static List<Delegate> Handlers(object obj, string eventName)
		{
			Dictionary<string, List<Delegate>> events;
			List<Delegate> list;
			if (obj == null || !handlers.TryGetValue(obj, out events) || !events.TryGetValue(eventName, out list)) return new List<Delegate>();
			return new List<Delegate>(list);
		}
	}

	public static class Utility
	{
		public static bool InLayerMask(int layer, int layerMask) { return (layerMask & (1 << layer)) != 0; }
	}
}
