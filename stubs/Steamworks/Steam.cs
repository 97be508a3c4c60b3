// Stand-in for the Steam client as Steamworks.NET reaches it, written for this project from the calls of
// Pewter.Platform.Steam.SteamPlatform. Steam is a platform and sign-in service that can't run here: this
// stand-in is always a local signed-in user and records the achievements that are set on it.
using System.Collections.Generic;

namespace Steamworks
{
	public struct AppId_t
	{
		public uint m_AppId;

		public AppId_t(uint value)
		{
			m_AppId = value;
		}
	}

	public static class SteamAPI
	{
		internal static bool Running;

		// The game is always started from the local Steam client here: no restart through Steam is needed.
		public static bool RestartAppIfNecessary(AppId_t appId)
		{
			return false;
		}

		public static bool Init()
		{
			Running = true;
			return true;
		}

		public static void RunCallbacks()
		{
		}

		public static void Shutdown()
		{
			Running = false;
		}
	}

	public static class SteamUserStats
	{
		private static readonly HashSet<string> Achieved = new HashSet<string>();

		public static bool SetAchievement(string name)
		{
			if (!SteamAPI.Running)
			{
				return false;
			}
			Achieved.Add(name);
			return true;
		}

		public static bool GetAchievement(string name, out bool achieved)
		{
			achieved = Achieved.Contains(name);
			return SteamAPI.Running;
		}

		public static bool StoreStats()
		{
			return SteamAPI.Running;
		}

		public static bool ResetAllStats(bool achievementsToo)
		{
			if (achievementsToo)
			{
				Achieved.Clear();
			}
			return true;
		}
	}
}
