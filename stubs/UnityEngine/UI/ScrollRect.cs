// Stand-in for Unity's UnityEngine.UI ScrollRect and CanvasScaler (the engine is not available here): no
// layout runs, so the scroll position is kept as set and shared with the vertical scrollbar.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class ScrollRect : UIBehaviour
	{
		Vector2 position = new Vector2(0f, 1f);

		public RectTransform content { get; set; }
		public Scrollbar verticalScrollbar { get; set; }

		public Vector2 normalizedPosition
		{
			get { return verticalScrollbar != null ? new Vector2(position.x, verticalScrollbar.value) : position; }
			set
			{
				position = value;
				if (verticalScrollbar != null) verticalScrollbar.value = value.y;
			}
		}
	}

	public class CanvasScaler : UIBehaviour
	{
		public Vector2 referenceResolution { get; set; } = new Vector2(800f, 600f);
	}
}
