/*
 * Holds a reference to the RectTransform that contains a panel's items.
 */
using UnityEngine;

namespace Endgame
{
	public class ItemPanel : MonoBehaviour
	{
		public RectTransform Items;
	}
}
