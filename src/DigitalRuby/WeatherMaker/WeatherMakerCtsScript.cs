/*
 * Component that holds a WeatherMakerScript reference and a set of CTS control flags, all enabled
 * by default; during play mode each Update call destroys the component, while in edit mode it
 * stays in place.
 */
using System;
using UnityEngine;

namespace DigitalRuby.WeatherMaker
{
	[ExecuteInEditMode]
	public class WeatherMakerCtsScript : WeatherMakerExtensionScript
	{
		[Header("Dependencies")]
		[Tooltip("Weather Maker Script")]
		public WeatherMakerScript WeatherScript;

		[Flags]
		public enum WeatherMakerCTSScriptFlags
		{
			/// <summary>
			/// Each value is a separate bit, so the flags combine with bitwise OR.
			/// </summary>
			ControlRain = 0x01,
			ControlSnow = 0x02,
			ControlSeason = 0x04
		}

		[EnumFlag]
		[Tooltip("What types of CTS properties to control.")]
		public WeatherMakerCTSScriptFlags CTSFlags = WeatherMakerCTSScriptFlags.ControlRain | WeatherMakerCTSScriptFlags.ControlSnow | WeatherMakerCTSScriptFlags.ControlSeason;

		protected virtual void Update()
		{
			HideAndDestroy();
		}
	}
}
