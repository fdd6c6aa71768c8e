/*
 * Tracks whether the table body is being dragged, and takes focus off the table's input cell when
 * a drag begins or the vertical scrollbar moves. Start and OnEnable attach the scrollbar listener
 * only if Initialize has already set the Table.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace LORMETRO.Widgets.Table
{
	public class ScrollWatcher : MonoBehaviour, IBeginDragHandler, IEndDragHandler
	{
		private bool _isDragging;

		public Table table { get; private set; }

		public bool isDragging {
			get { return _isDragging; }
		}


        private void Start(){
			if (table != null) {
				this.table.bodyScroller.verticalScrollbar.onValueChanged.AddListener (OnScrollerValueChanged);
			}
		}

        private void OnEnable(){
			if (table != null) {
				this.table.bodyScroller.verticalScrollbar.onValueChanged.AddListener (OnScrollerValueChanged);
			}
		}

        /// <summary>
        /// Detaching here stops a disabled watcher from reacting to scrollbar changes.
        /// </summary>
        private void OnDisable(){
			if (table != null) {
				this.table.bodyScroller.verticalScrollbar.onValueChanged.RemoveListener (OnScrollerValueChanged);
			}
		}

		public void OnBeginDrag (PointerEventData data){
			this._isDragging = true;
			if (table.inputCell != null) {
				table.inputCell.RemoveFocus (false);
			}
		}

		public void OnEndDrag (PointerEventData data){
			this._isDragging = false;
		}

		/// <summary>
		/// Always returns true; the stored Table is what Start and OnEnable check before
		/// subscribing.
		/// </summary>
		public bool Initialize(Table table){
			this.table = table;
			return true;
		}

		/// <summary>
		///This is called when scroller valueChanged!
		/// </summary>
		private void OnScrollerValueChanged(float f){

			if (table.inputCell != null) {
				table.inputCell.RemoveFocus (false);
			}
		}

	}
}
