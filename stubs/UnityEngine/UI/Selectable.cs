// Stand-in for Unity's UnityEngine.UI Selectable and Button (the engine is not available here): interactable,
// navigation (explicit targets, or the nearest selectable in the direction), colours, selection through the
// EventSystem. A click is the host invoking onClick.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public struct Navigation
	{
		[Flags]
		public enum Mode { None = 0, Horizontal = 1, Vertical = 2, Automatic = 3, Explicit = 4 }

		public Mode mode { get; set; }
		public Selectable selectOnUp { get; set; }
		public Selectable selectOnDown { get; set; }
		public Selectable selectOnLeft { get; set; }
		public Selectable selectOnRight { get; set; }
	}

	public struct ColorBlock
	{
		public Color normalColor { get; set; }
		public Color highlightedColor { get; set; }
		public Color disabledColor { get; set; }
	}

	public class Selectable : UIBehaviour, ISelectHandler, IDeselectHandler, IPointerDownHandler
	{
		bool interactableValue = true;

		public Navigation navigation { get; set; } = new Navigation { mode = Navigation.Mode.Automatic };
		public ColorBlock colors { get; set; } = new ColorBlock
		{
			normalColor = Color.white,
			highlightedColor = new Color32(245, 245, 245, 255),
			disabledColor = new Color32(200, 200, 200, 128)
		};

		// Turning it off while it is selected clears the selection.
		public bool interactable
		{
			get { return interactableValue; }
			set
			{
				if (interactableValue == value) return;
				interactableValue = value;
				if (!value && EventSystem.current != null && EventSystem.current.currentSelectedGameObject == gameObject)
					EventSystem.current.SetSelectedGameObject(null);
			}
		}

		public virtual void Select()
		{
			if (EventSystem.current == null || EventSystem.current.alreadySelecting) return;
			EventSystem.current.SetSelectedGameObject(gameObject);
		}

		public virtual Selectable FindSelectableOnUp()
		{
			if (navigation.mode == Navigation.Mode.Explicit) return navigation.selectOnUp;
			return (navigation.mode & Navigation.Mode.Vertical) != 0 ? FindSelectable(transform.rotation * Vector3.up) : null;
		}

		public virtual Selectable FindSelectableOnDown()
		{
			if (navigation.mode == Navigation.Mode.Explicit) return navigation.selectOnDown;
			return (navigation.mode & Navigation.Mode.Vertical) != 0 ? FindSelectable(transform.rotation * new Vector3(0f, -1f, 0f)) : null;
		}

		// The active interactable selectable ahead in the direction, favouring near and well-aligned ones.
		Selectable FindSelectable(Vector3 direction)
		{
			Selectable best = null;
			float bestScore = 0f;
			foreach (Selectable s in FindObjectsOfType<Selectable>())
			{
				if (s == this || !s.interactable || s.navigation.mode == Navigation.Mode.None) continue;
				Vector3 offset = s.transform.position - transform.position;
				float along = Vector3.Dot(direction, offset);
				if (along <= 0f) continue;
				float score = along / offset.sqrMagnitude;
				if (score > bestScore) { bestScore = score; best = s; }
			}
			return best;
		}

		// Selection and deselection only change the highlight, which nothing reads.
		public virtual void OnSelect(BaseEventData eventData) { }
		public virtual void OnDeselect(BaseEventData eventData) { }

		// A press selects it, when it can be selected.
		public virtual void OnPointerDown(PointerEventData eventData)
		{
			if (interactable && navigation.mode != Navigation.Mode.None && EventSystem.current != null)
				EventSystem.current.SetSelectedGameObject(gameObject, eventData);
		}
	}

	public class Button : Selectable
	{
		[Serializable]
		public class ButtonClickedEvent : UnityEvent { }

		public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
	}
}
