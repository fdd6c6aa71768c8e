// Stand-in for Rewired's ControlMapper UI (the input library is not available here): it opens and closes;
// with no joysticks and no remapping done here, closing has no mappings to save.
using UnityEngine;

namespace Rewired.UI.ControlMapper
{
	public class ControlMapper : MonoBehaviour
	{
		public bool isOpen { get; private set; }

		public void Open() { isOpen = true; }
		public void Close(bool save) { isOpen = false; }
	}
}
