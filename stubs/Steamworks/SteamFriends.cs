// Stands in for Steam's friends interface: the local user is online under its persona name and has no friends on this machine.
// Other ids are unknown and offline; no avatar images are set (see SteamUtils).
namespace Steamworks
{
	public static class SteamFriends
	{
		public static string GetPersonaName()
		{
			return SteamAPI.PersonaName;
		}

		public static int GetFriendCount(EFriendFlags iFriendFlags)
		{
			return 0;
		}

		/// <summary>There are no friends, so every index is out of range and gives the nil id.</summary>
		public static CSteamID GetFriendByIndex(int iFriend, EFriendFlags iFriendFlags)
		{
			return new CSteamID(0);
		}

		public static string GetFriendPersonaName(CSteamID steamIDFriend)
		{
			return steamIDFriend == SteamAPI.LocalUser ? SteamAPI.PersonaName : "[unknown]";
		}

		public static EPersonaState GetFriendPersonaState(CSteamID steamIDFriend)
		{
			return steamIDFriend == SteamAPI.LocalUser ? EPersonaState.k_EPersonaStateOnline : EPersonaState.k_EPersonaStateOffline;
		}

		/// <summary>Image handle 0: the user has no avatar image.</summary>
		public static int GetMediumFriendAvatar(CSteamID steamIDFriend)
		{
			return 0;
		}
	}
}
