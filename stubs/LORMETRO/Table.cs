// Stand-in for LORMETRO's Table widget (the widget is not available here). The table keeps its
// columns, its data (one Datum a row) and a row for each datum once rendered, a header row holding
// the column titles, and the selected datum and column; selecting can call the callback given to
// Initialize. It builds its body (a ScrollRect with a vertical Scrollbar, watched by the game's
// ScrollWatcher and BodyRect) when it wakes. Nothing is drawn.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace LORMETRO.Widgets.Table
{
	public class Table : MonoBehaviour
	{
		public List<Datum> data = new List<Datum>();
		public List<Row> rows = new List<Row>();
		public Row headerRow;
		public Datum selectedDatum;
		public int selectedColumn;
		public InputCell inputCell;
		public ScrollRect bodyScroller;
		public float rowAnimationDuration = 0.2f;
		public Color cellSelectColor = Color.white;
		public Color rowSelectColor = Color.white;

		readonly List<string> columnTitles = new List<string>();
		Action<Datum> onSelected;
		bool dirty;

		void Awake()
		{
			if (bodyScroller != null) return;
			GameObject body = new GameObject("Body", typeof(RectTransform));
			body.transform.SetParent(transform, false);
			bodyScroller = body.AddComponent<ScrollRect>();
			GameObject bar = new GameObject("Scrollbar Vertical", typeof(RectTransform));
			bar.transform.SetParent(body.transform, false);
			bodyScroller.verticalScrollbar = bar.AddComponent<Scrollbar>();
			body.AddComponent<BodyRect>().Init(this, (RectTransform)body.transform);
			body.AddComponent<ScrollWatcher>().Initialize(this);
		}

		void Update()
		{
			if (dirty) StartRenderEngine();
		}

		// Clears the columns, the data, the rows and the selection.
		public void ResetTable()
		{
			columnTitles.Clear();
			data.Clear();
			rows.Clear();
			headerRow = null;
			selectedDatum = null;
			selectedColumn = 0;
			onSelected = null;
		}

		// The widths only size the drawn columns; the icon goes with the title.
		public void AddTextColumn(string title, Sprite titleIcon, float minWidth, float maxWidth)
		{
			columnTitles.Add(title);
		}

		// An image column's elements hold the keys of the sprites given to Initialize.
		public void AddImageColumn(string title, Sprite titleIcon, float minWidth, float maxWidth)
		{
			columnTitles.Add(title);
		}

		// The sprites are what image cells show by key; the game's tables are not editable (no
		// input cell) and have no edit callback.
		public void Initialize(Action<Datum> onSelected, Dictionary<string, Sprite> sprites, bool editable, Action<Datum> onEdited)
		{
			this.onSelected = onSelected;
			Datum header = Datum.Body("header");
			foreach (string title in columnTitles) header.elements.Add(title);
			headerRow = new Row(header);
		}

		// Makes a row for each datum, in order.
		public void StartRenderEngine()
		{
			dirty = false;
			rows.Clear();
			foreach (Datum d in data) rows.Add(new Row(d));
		}

		// The rows are made again on the next frame.
		public void DirtyLater()
		{
			dirty = true;
		}

		public Element GetSelectedElement()
		{
			return selectedDatum == null ? null : selectedDatum.elements[selectedColumn];
		}

		public void SetSelected(Datum datum, int column, bool callCallback, bool scrollTo)
		{
			selectedDatum = datum;
			selectedColumn = column;
			int index = data.IndexOf(datum);
			if (scrollTo && index >= 0 && bodyScroller != null && bodyScroller.verticalScrollbar != null)
				bodyScroller.verticalScrollbar.value = data.Count > 1 ? 1f - (float)index / (data.Count - 1) : 1f;
			if (callCallback && onSelected != null) onSelected(datum);
		}

		public void SetSelected(int row, int column, bool callCallback, bool scrollTo)
		{
			SetSelected(data[row], column, callCallback, scrollTo);
		}

		// Selects the datum above the selected one, if there is one.
		public void MoveSelectionUp(bool callCallback)
		{
			int index = data.IndexOf(selectedDatum);
			if (index > 0) SetSelected(index - 1, selectedColumn, callCallback, true);
		}

		public void MoveSelectionDown(bool callCallback)
		{
			int index = data.IndexOf(selectedDatum);
			if (index >= 0 && index < data.Count - 1) SetSelected(index + 1, selectedColumn, callCallback, true);
		}
	}

	// A rendered row: the datum it shows.
	public class Row
	{
		public Datum datum;

		public Row(Datum datum)
		{
			this.datum = datum;
		}
	}

	// The cell being edited. The game's tables are not editable, so Table.inputCell stays null.
	public class InputCell : MonoBehaviour
	{
		public void RemoveFocus(bool keepValue)
		{
			if (EventSystem.current != null && EventSystem.current.currentSelectedGameObject == gameObject)
				EventSystem.current.SetSelectedGameObject(null);
		}
	}
}
