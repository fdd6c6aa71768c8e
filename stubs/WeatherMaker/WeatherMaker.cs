// Stand-in for Digital Ruby's Weather Maker (the asset is not available here; the game's own
// extension scripts are in src/DigitalRuby/). The scripts keep what the code sets; there is no sky,
// weather or light to drive.
using UnityEngine;

namespace DigitalRuby.WeatherMaker
{
	// The weather controller that the extension scripts point at.
	public class WeatherMakerScript : MonoBehaviour
	{
	}

	public class WeatherMakerDayNightCycleScript : MonoBehaviour
	{
		// Added by the game: the strength of the day/night light, set from the brightness option.
		public float obIntensity = 1f;
	}
}
