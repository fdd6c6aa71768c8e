// Stand-in for Steamworks.NET's SteamUtils, SteamApps, SteamUserStats and SteamInventory (no Steam client
// runs here). The client is signed out unless a test signs it in (SteamManager.SetInitializedForTest); signed
// out, every call fails as it does without a client. Nothing is owned (no DLC, no items) unless a test grants
// it. Stats and achievements live in memory for the run; results arrive as callbacks on the next frame.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Steamworks
{
	// The stand-in client's account for the run; Host.Reset signs it out and empties it.
	internal static class SteamClientState
	{
		internal static bool initialized, statsReceived;
		internal static readonly Dictionary<string, int> stats = new Dictionary<string, int>();
		internal static readonly HashSet<string> achievements = new HashSet<string>();
		internal static readonly List<string> unstoredAchievements = new List<string>();
		internal static readonly HashSet<uint> dlc = new HashSet<uint>();
		internal static readonly List<SteamItemDetails_t> items = new List<SteamItemDetails_t>();
		internal static readonly Dictionary<int, SteamItemDetails_t[]> results = new Dictionary<int, SteamItemDetails_t[]>();
		internal static int nextResult;

		static SteamClientState()
		{
			Host.OnReset(() =>
			{
				initialized = statsReceived = false;
				stats.Clear();
				achievements.Clear();
				unstoredAchievements.Clear();
				dlc.Clear();
				items.Clear();
				results.Clear();
				nextResult = 0;
			});
		}

		internal static ulong GameID() { return (ulong)new CGameID(SteamUtils.GetAppID()); }
	}

	public static class SteamUtils
	{
		// No app id file here: the stand-in client runs as Steam's public test app, 480.
		public static AppId_t GetAppID() { return new AppId_t(SteamClientState.initialized ? 480u : 0u); }
	}

	public static class SteamApps
	{
		public static bool BIsDlcInstalled(AppId_t appID) { return SteamClientState.initialized && SteamClientState.dlc.Contains(appID.m_AppId); }

		/// <summary>Not Steamworks' API: a test's own call that makes the stand-in account own (and have installed) a DLC.</summary>
		public static void GrantDlcForTest(AppId_t appID) { SteamClientState.dlc.Add(appID.m_AppId); }
	}

	// No app schema is here: every name is a stat (0 until set) or an achievement (locked until set), and none
	// has display text. As in Steam, reads and writes fail until RequestCurrentStats' result has arrived.
	public static class SteamUserStats
	{
		static bool Ready() { return SteamClientState.initialized && SteamClientState.statsReceived; }

		public static bool RequestCurrentStats()
		{
			if (!SteamClientState.initialized) return false;
			UserStatsReceived_t result = new UserStatsReceived_t { m_nGameID = SteamClientState.GameID(), m_eResult = EResult.k_EResultOK };
			Host.NextFrame(() =>
			{
				SteamClientState.statsReceived = true;
				Callback<UserStatsReceived_t>.Dispatch(result);
			});
			return true;
		}

		public static bool GetStat(string pchName, out int pData)
		{
			pData = 0;
			if (!Ready()) return false;
			SteamClientState.stats.TryGetValue(pchName, out pData);
			return true;
		}

		public static bool SetStat(string pchName, int nData)
		{
			if (!Ready()) return false;
			SteamClientState.stats[pchName] = nData;
			return true;
		}

		public static bool GetAchievement(string pchName, out bool pbAchieved)
		{
			pbAchieved = Ready() && SteamClientState.achievements.Contains(pchName);
			return Ready();
		}

		public static bool SetAchievement(string pchName)
		{
			if (!Ready()) return false;
			if (SteamClientState.achievements.Add(pchName)) SteamClientState.unstoredAchievements.Add(pchName);
			return true;
		}

		public static string GetAchievementDisplayAttribute(string pchName, string pchKey) { return ""; }

		// Sends the stats; each achievement set since the last store is reported stored as unlocked.
		public static bool StoreStats()
		{
			if (!Ready()) return false;
			ulong game = SteamClientState.GameID();
			string[] unlocked = SteamClientState.unstoredAchievements.ToArray();
			SteamClientState.unstoredAchievements.Clear();
			Host.NextFrame(() =>
			{
				Callback<UserStatsStored_t>.Dispatch(new UserStatsStored_t { m_nGameID = game, m_eResult = EResult.k_EResultOK });
				foreach (string name in unlocked)
					Callback<UserAchievementStored_t>.Dispatch(new UserAchievementStored_t { m_nGameID = game, m_rgchAchievementName = name });
			});
			return true;
		}

		// As in Steam, the reset is stored at once.
		public static bool ResetAllStats(bool bAchievementsToo)
		{
			if (!Ready()) return false;
			SteamClientState.stats.Clear();
			if (bAchievementsToo)
			{
				SteamClientState.achievements.Clear();
				SteamClientState.unstoredAchievements.Clear();
			}
			return StoreStats();
		}
	}

	public static class SteamInventory
	{
		// No item server here: the heartbeat never drops an item.
		public static void SendItemDropHeartbeat() { }

		// The result holds the items owned now; it is ready, and SteamInventoryResultReady_t sent, next frame.
		public static bool GetAllItems(out SteamInventoryResult_t pResultHandle)
		{
			pResultHandle = SteamInventoryResult_t.Invalid;
			if (!SteamClientState.initialized) return false;
			SteamInventoryResult_t handle = new SteamInventoryResult_t(SteamClientState.nextResult++);
			SteamItemDetails_t[] owned = SteamClientState.items.ToArray();
			Host.NextFrame(() =>
			{
				SteamClientState.results[handle.m_SteamInventoryResult] = owned;
				Callback<SteamInventoryResultReady_t>.Dispatch(new SteamInventoryResultReady_t { m_handle = handle, m_result = EResult.k_EResultOK });
			});
			pResultHandle = handle;
			return true;
		}

		// A null array asks only for the count; a short array gets nothing and the count it needs.
		public static bool GetResultItems(SteamInventoryResult_t resultHandle, SteamItemDetails_t[] pOutItemsArray, ref uint punOutItemsArraySize)
		{
			SteamItemDetails_t[] owned;
			if (!SteamClientState.initialized || !SteamClientState.results.TryGetValue(resultHandle.m_SteamInventoryResult, out owned)) return false;
			bool fits = pOutItemsArray == null || punOutItemsArraySize >= owned.Length;
			if (pOutItemsArray != null && fits) Array.Copy(owned, pOutItemsArray, owned.Length);
			punOutItemsArraySize = (uint)owned.Length;
			return fits;
		}

		public static void DestroyResult(SteamInventoryResult_t resultHandle) { SteamClientState.results.Remove(resultHandle.m_SteamInventoryResult); }

		/// <summary>Not Steamworks' API: a test's own call that puts one item of this definition into the stand-in account's inventory.</summary>
		public static void GrantItemForTest(SteamItemDef_t itemDef) { SteamClientState.items.Add(new SteamItemDetails_t { m_iDefinition = itemDef }); }
	}
}
