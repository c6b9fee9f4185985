// Stands in for Steam's apps interface: the beta branch the game runs on, taken from env var STEAM_BETA_NAME (unset: the default branch).
// No ownership, DLC or install queries.
using System;

namespace Steamworks
{
	public static class SteamApps
	{
		/// <summary>False on the default branch; a name longer than the buffer (one place kept for the terminator) is cut.</summary>
		public static bool GetCurrentBetaName(out string pchName, int cchNameBufferSize)
		{
			pchName = Environment.GetEnvironmentVariable("STEAM_BETA_NAME") ?? string.Empty;
			if (pchName.Length == 0)
				return false;
			if (pchName.Length > cchNameBufferSize - 1)
				pchName = pchName.Substring(0, Math.Max(0, cchNameBufferSize - 1));
			return true;
		}
	}
}
