// Stand-in for Endgame's ListView (the asset is not available here; the game's own CustomSelectable,
// CustomButton and ItemPanel are in src/Endgame/): items with their sub-items, which of them are
// selected, and whether the list has the focus. Nothing is drawn.
using System.Collections.Generic;
using UnityEngine;

namespace Endgame
{
	public class ListView : MonoBehaviour
	{
		public readonly List<ListViewItem> Items = new List<ListViewItem>();
		public bool Initialised { get; private set; }
		public bool Focused { get; private set; }

		public List<ListViewItem> SelectedItems { get { return Items.FindAll(i => i.Selected); } }
		public bool IsFirstItemSelected { get { return Items.Count > 0 && Items[0].Selected; } }
		public bool IsLastItemSelected { get { return Items.Count > 0 && Items[Items.Count - 1].Selected; } }

		void Awake()
		{
			Initialised = true;
		}

		// Its selectable tells it when it gains or loses the focus.
		public void OnSelect(bool selected)
		{
			Focused = selected;
		}
	}

	public class ListViewItem
	{
		public readonly List<ListViewSubItem> SubItems = new List<ListViewSubItem>();
		public bool Selected;
	}

	public class ListViewSubItem
	{
		public string Text;
	}
}
