// Stand-in for Dynamic Fog & Mist's FOG_TYPE (the asset is not available here; the game's own
// FOG_TYPE_Ext is in src/DynamicFogAndMist/).
namespace DynamicFogAndMist
{
	public enum FOG_TYPE
	{
		DesktopFogWithSkyHaze,
		MobileFogWithSkyHaze,
		MobileFogOnlyGround,
		DesktopFogPlusWithSkyHaze,
		MobileFogSimple,
		MobileFogBasic
	}
}
