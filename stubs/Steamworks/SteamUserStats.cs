// Stands in for Steam's user stats: the player count request, whose result is queued for SteamAPI.RunCallbacks.
// No stats, achievements or leaderboards.
namespace Steamworks
{
	public static class SteamUserStats
	{
		public static SteamAPICall_t GetNumberOfCurrentPlayers()
		{
			return CallbackQueue.PostResult(new NumberOfCurrentPlayers_t());
		}
	}
}
