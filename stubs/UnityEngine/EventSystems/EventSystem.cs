// Stand-in for Unity's UnityEngine.EventSystems.EventSystem (the engine is not available here): the current
// (first enabled) event system, the selected object, and the OnDeselect/OnSelect events sent on a change.
using System;
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
	public class EventSystem : UIBehaviour
	{
		static readonly List<EventSystem> systems = new List<EventSystem>();
		static EventSystem() { Host.OnReset(systems.Clear); }

		public static EventSystem current
		{
			get { return systems.Count > 0 ? systems[0] : null; }
			set
			{
				systems.Remove(value);
				if (value != null) systems.Insert(0, value);
			}
		}

		GameObject selected;
		bool selecting;

		public bool sendNavigationEvents { get; set; } = true;
		public GameObject currentSelectedGameObject { get { return selected; } }
		public bool alreadySelecting { get { return selecting; } }

		internal override void OnAdded() { }

		protected override void OnEnable()
		{
			base.OnEnable();
			if (!systems.Contains(this)) systems.Add(this);
		}

		protected override void OnDisable()
		{
			systems.Remove(this);
			base.OnDisable();
		}

		public void SetSelectedGameObject(GameObject selected) { SetSelectedGameObject(selected, new BaseEventData(this)); }

		public void SetSelectedGameObject(GameObject selected, BaseEventData pointer)
		{
			if (selecting)
			{
				Debug.LogError("SetSelectedGameObject(" + selected + ") ignored: a selection is already in progress.");
				return;
			}
			selecting = true;
			try
			{
				if (selected == this.selected) return;
				Send<IDeselectHandler>(this.selected, h => h.OnDeselect(pointer));
				this.selected = selected;
				Send<ISelectHandler>(selected, h => h.OnSelect(pointer));
			}
			finally { selecting = false; }
		}

		// Calls the handler on each active, enabled component of the object that implements it; an exception
		// is logged and the others still run, as in Unity.
		static void Send<T>(GameObject target, Action<T> call) where T : class
		{
			if (target == null) return;
			foreach (Component c in target.GetComponents<Component>())
			{
				var handler = c as T;
				if (handler == null || c is Behaviour b && !(b.enabled && b.gameObject.activeInHierarchy)) continue;
				try { call(handler); }
				catch (Exception e) { Debug.LogException(e); }
			}
		}
	}
}
