// Stands in for Steam's friends interface: the local user is online under its persona name. Its friends are the names
// that STEAM_FRIENDS lists (comma-separated; none if unset), online, with the ids that follow the local user's.
// Other ids are unknown and offline; no avatar images are set (see SteamUtils).
using System;
using System.Linq;

namespace Steamworks
{
	public static class SteamFriends
	{
		internal static readonly string[] FriendNames = (Environment.GetEnvironmentVariable("STEAM_FRIENDS") ?? string.Empty)
			.Split(',').Select(n => n.Trim()).Where(n => n.Length > 0).ToArray();

		public static string GetPersonaName()
		{
			return SteamAPI.PersonaName;
		}

		public static int GetFriendCount(EFriendFlags iFriendFlags)
		{
			return FriendNames.Length;
		}

		/// <summary>An index out of range gives the nil id.</summary>
		public static CSteamID GetFriendByIndex(int iFriend, EFriendFlags iFriendFlags)
		{
			return iFriend >= 0 && iFriend < FriendNames.Length ? new CSteamID(SteamAPI.LocalUser.m_SteamID + 1 + (ulong)iFriend) : new CSteamID(0);
		}

		public static string GetFriendPersonaName(CSteamID steamIDFriend)
		{
			if (steamIDFriend == SteamAPI.LocalUser)
				return SteamAPI.PersonaName;
			int friend = FriendIndex(steamIDFriend);
			return friend >= 0 ? FriendNames[friend] : "[unknown]";
		}

		public static EPersonaState GetFriendPersonaState(CSteamID steamIDFriend)
		{
			return steamIDFriend == SteamAPI.LocalUser || FriendIndex(steamIDFriend) >= 0 ? EPersonaState.k_EPersonaStateOnline : EPersonaState.k_EPersonaStateOffline;
		}

		/// <summary>Image handle 0: the user has no avatar image.</summary>
		public static int GetMediumFriendAvatar(CSteamID steamIDFriend)
		{
			return 0;
		}

		/// <summary>The friend's index in FriendNames, or -1.</summary>
		internal static int FriendIndex(CSteamID steamID)
		{
			ulong index = steamID.m_SteamID - SteamAPI.LocalUser.m_SteamID - 1;
			return steamID.m_SteamID > SteamAPI.LocalUser.m_SteamID && index < (ulong)FriendNames.Length ? (int)index : -1;
		}
	}
}
