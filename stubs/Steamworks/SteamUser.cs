// Stands in for Steam's user interface: the id of the one local user. No sign-in tickets or voice.
namespace Steamworks
{
	public static class SteamUser
	{
		public static CSteamID GetSteamID()
		{
			return SteamAPI.LocalUser;
		}
	}
}
