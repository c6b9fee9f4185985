/*
 * Starts the Steam layer as a Unity coroutine, then drives it once per frame. Init only yields
 * when SteamManager is not initialised. Otherwise it waits a frame and runs the user manager's
 * init to completion. It then sets up the network manager, stores the persona name and registers
 * overlay and player-count callbacks. UpdateSTMainManager passes the per-frame tick to the user
 * manager and then the network manager, in that order.
 */
using System.Collections;
using UnityEngine;
using Steamworks;

public static class STMainManager
{

    /// <summary>
    /// Kept in static fields so the registrations stay referenced after Init returns.
    /// </summary>
    private static Callback<GameOverlayActivated_t> m_GameOverlayActivated;
    private static CallResult<NumberOfCurrentPlayers_t> m_NumberOfCurrentPlayers;

    public static IEnumerator Init()
    {
        if (SteamManager.Initialized)
        {
            Log.Writeln(Log.STEAM, "Init STUserManager");

            yield return null;
            // Yielding the nested enumerator makes the coroutine wait until the user manager's
            // init has finished before the network manager is set up.
            yield return STUserManager.Init();
            STNetworkManager.Init();
            NTSettings.NT_NAME_STEAM = SteamFriends.GetPersonaName();

            m_GameOverlayActivated = Callback<GameOverlayActivated_t>.Create(OnGameOverlayActivated);
            m_NumberOfCurrentPlayers = CallResult<NumberOfCurrentPlayers_t>.Create(OnNumberOfCurrentPlayers);
            // The async call handle is bound to the call result, so OnNumberOfCurrentPlayers runs
            // when Steam answers.
            SteamAPICall_t handle = SteamUserStats.GetNumberOfCurrentPlayers();
            m_NumberOfCurrentPlayers.Set(handle);


            string branch = string.Empty;
            // Reads the beta branch name into a buffer of at most 15 characters; false means no
            // branch is active.
            bool isBranch = SteamApps.GetCurrentBetaName(out branch, 15);

            if (isBranch)
            {
                Log.Writeln(Log.STEAM, "Branch: " + branch);

                // Only a branch named exactly "experimental" turns on experimental mode and
                // reinitialises the main manager.
                if(branch== "experimental")
                {
                    Settings.IS_EXPERIMENTALMODE = true;
                    MainManager.ReInitExperimental();
                }
            }

            Log.Writeln(Log.STEAM, "Welcome " + NTSettings.NT_NAME_STEAM + "! :)");
        }

        yield return null;
    }

    public static void UpdateSTMainManager()
    {
        STUserManager.UpdateSTUserManager();
        STNetworkManager.UpdateSTNetworkController();
    }

    private static void OnGameOverlayActivated(GameOverlayActivated_t pCallback)
    {
        if (pCallback.m_bActive != 0)
        {
            Log.Writeln(Log.STEAM, "Steam Overlay has been activated");
        }
        else
        {
            Log.Writeln(Log.STEAM, "Steam Overlay has been closed");
        }
    }

    private static void OnNumberOfCurrentPlayers(NumberOfCurrentPlayers_t pCallback, bool bIOFailure)
    {
    }
}
