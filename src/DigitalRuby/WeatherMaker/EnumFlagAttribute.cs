/*
 * Declares an empty Unity property attribute that carries no data or behavior of its own.
 */
using UnityEngine;

namespace DigitalRuby.WeatherMaker
{
	public class EnumFlagAttribute : PropertyAttribute
	{
		public EnumFlagAttribute()
		{
		}
	}
}
