/*
 * Base component whose helper destroys the component only while the application is playing.
 */
using UnityEngine;

namespace DigitalRuby.WeatherMaker
{
	public class WeatherMakerExtensionScript : MonoBehaviour
	{
		protected void HideAndDestroy()
		{
			if (Application.isPlaying)
			{
				Destroy(this);
			}
		}
	}
}
