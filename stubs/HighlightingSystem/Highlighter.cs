// Stand-in for HighlightingSystem's Highlighter (the asset is not available here): it keeps the
// highlight mode the code sets; nothing is drawn.
using UnityEngine;

namespace HighlightingSystem
{
	public class Highlighter : MonoBehaviour
	{
		public bool seeThrough = true;
		public bool flashing;
		public Color flashingColorMin;
		public Color flashingColorMax;
		public float flashingFreq;

		public void FlashingOn(Color color1, Color color2, float freq)
		{
			flashingColorMin = color1;
			flashingColorMax = color2;
			flashingFreq = freq;
			flashing = true;
		}
	}
}
