// Stand-in for Steamworks.NET's value types, enums and callback structs (no Steam client runs here).
namespace Steamworks
{
	public enum EResult
	{
		k_EResultOK = 1,
		/// <summary>
		/// Only these two of Steamworks' result codes are declared in this stub; their values match
		/// Steamworks'.
		/// </summary>
		k_EResultInvalidParam = 8,
	}

	public struct AppId_t
	{
		public uint m_AppId;
		public AppId_t(uint value) { m_AppId = value; }
	}

	public struct CGameID
	{
		ulong m_GameID;
		// An app's game id is its app id (type "app", no mod).
		public CGameID(AppId_t nAppID) { m_GameID = nAppID.m_AppId; }
		public static explicit operator ulong(CGameID that) { return that.m_GameID; }
	}

	public struct SteamItemDef_t
	{
		public int m_SteamItemDef;
		public SteamItemDef_t(int value) { m_SteamItemDef = value; }
	}

	public struct SteamItemDetails_t
	{
		public SteamItemDef_t m_iDefinition;
	}

	public struct SteamInventoryResult_t
	{
		public static readonly SteamInventoryResult_t Invalid = new SteamInventoryResult_t(-1);
		public int m_SteamInventoryResult;
		public SteamInventoryResult_t(int value) { m_SteamInventoryResult = value; }
	}

	public struct UserStatsReceived_t
	{
		public ulong m_nGameID;
		public EResult m_eResult;
	}

	public struct UserStatsStored_t
	{
		public ulong m_nGameID;
		public EResult m_eResult;
	}

	public struct UserAchievementStored_t
	{
		public ulong m_nGameID;
		public string m_rgchAchievementName;
		public uint m_nCurProgress;
		public uint m_nMaxProgress;
	}

	public struct SteamInventoryResultReady_t
	{
		public SteamInventoryResult_t m_handle;
		public EResult m_result;
	}
}
