/*
 * Extension that reports which fog types belong to the Plus group: three specific values.
 */
using UnityEngine;

namespace DynamicFogAndMist
{
	static class FOG_TYPE_Ext
	{
		public static bool isPlus(this FOG_TYPE fogType)
		{		
			return fogType == FOG_TYPE.DesktopFogPlusWithSkyHaze ||
					fogType == FOG_TYPE.MobileFogSimple ||
					fogType == FOG_TYPE.MobileFogBasic;
		}
	}
}
