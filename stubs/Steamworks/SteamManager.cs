// Stands in for the SteamManager sample component (global namespace, as its callers use it): starts the Steam stand-in and pumps its callbacks each frame.
// It adds no restart or ownership check; Initialized is false until InitSteamManager succeeds.
using Steamworks;
using UnityEngine;

public class SteamManager : MonoBehaviour
{
	public static bool Initialized { get; private set; }

	public void InitSteamManager()
	{
		if (Initialized)
			return;
		Initialized = SteamAPI.Init();
	}

	private void Update()
	{
		if (Initialized)
			SteamAPI.RunCallbacks();
	}
}
