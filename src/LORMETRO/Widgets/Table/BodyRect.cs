/*
 * Watches the table body's RectTransform and, on its first size change or whenever its width
 * changes, stores that width and asks the owning Table to refresh later.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace LORMETRO.Widgets.Table
{
	public class BodyRect : UIBehaviour
	{
		private Table _table;
		private RectTransform _rt;
		public bool isMeasured;
		public float lastWidth;

		public Table table{
			get{ return _table; }
		}

		public RectTransform rt {
			get{ return _rt; }
		}

		public void Init(Table t, RectTransform rt){
			_table = t;
			_rt = rt;
		}

		protected override void OnRectTransformDimensionsChange (){
			// Height-only changes after the first measurement are ignored, so vertical resizing
			// never triggers a table refresh.
			if (!isMeasured || lastWidth != rt.rect.width) {
				lastWidth = rt.rect.width;
				base.OnRectTransformDimensionsChange ();
				table.DirtyLater ();
			}
			isMeasured = true;
		}
	}

}
