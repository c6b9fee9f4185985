// Stand-in for UNET's matchmaker match description (UnityEngine.Networking.Match): only the type, which
// NetworkManager.StartClient takes; there is no matchmaking service, so the game passes null.
namespace UnityEngine.Networking.Match
{
	public class MatchInfo
	{
	}
}
