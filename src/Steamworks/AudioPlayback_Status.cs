/*
 * Enum of four playback states, numbered implicitly from Undefined (0) through Playing and Paused
 * to Idle (3).
 */
namespace Steamworks
{
	public enum AudioPlayback_Status
	{
		AudioPlayback_Undefined,
		AudioPlayback_Playing,
		AudioPlayback_Paused,
		AudioPlayback_Idle
	}
}
