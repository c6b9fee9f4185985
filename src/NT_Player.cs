/*
 * Holds player avatar and session-wide network logic. NTPlayer eases a player's avatar toward the
 * latest position and rotation it was given and keeps a UI name panel for it. NTSettings is static
 * shared state: channel indices, connection and lobby settings, loading flags, owner ID constants,
 * role checks built on NetworkServer.active, and a table that maps owner IDs stored in a save file
 * to the IDs of the players now connected. LoadOwnerIDMapperController builds and edits such a
 * table and swaps mappings when one is reassigned. NTSpeedInterruptManager lets the server add or
 * remove speed-interrupt entries through NTTimeManager for reactors near meltdown, while both
 * roles tick the entries' timers.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

public partial class NTPlayer : MonoBehaviour
{
    public string Name;
    UIIconNTPlayerNamePanelScript UIIconNTPlayerNamePanelScript;
    /// <summary>
    /// Scales Update's Lerp step per second; higher values close the gap faster.
    /// </summary>
    public float LerpSpeed = 10;

    /// <summary>
    /// Sets both targets to the current transform, so Update does not move the avatar until
    /// UpdateWants supplies a new target.
    /// </summary>
    public void Init(string name)
    {
        Name = name;
        UIIconNTPlayerNamePanelScript = MainManager.UIManager.UIIconsOverviewPanel.CreateUINTPlayerNamePanel();
        UIIconNTPlayerNamePanelScript.ReInit(this);
        WantPosition = transform.position;
        WantRotation = transform.rotation;
    }

    /// <summary>
    /// Sets both the targets and the transform, so a loaded player appears at its saved pose at
    /// once instead of gliding there.
    /// </summary>
    public void Load(SavePlayerContainer save)
    {
        WantPosition = save.Position;
        WantRotation = save.Rotation;
        transform.position = WantPosition;
        transform.rotation = WantRotation;
    }
    public void UpdateWants(Vector3 wantPosition, Quaternion wantRotation)
    {
        WantPosition = wantPosition;
        WantRotation = wantRotation;
    }



    /// <summary>
    /// Each frame moves a share of the remaining gap: at 60 fps, t = 10/60 ≈ 0.17, so about 17% of
    /// the distance. Both Lerp functions clamp t to 1, so a frame longer than 0.1 s snaps the
    /// avatar straight to the target.
    /// </summary>
    private void Update()
    {
        transform.position = Vector3.Lerp(transform.position, WantPosition, Time.deltaTime * LerpSpeed);
        transform.rotation = Quaternion.Lerp(transform.rotation, WantRotation, Time.deltaTime * LerpSpeed);
    }
    /// <summary>
    /// Removes the name panel created in Init.
    /// </summary>
    private void OnDestroy()
    {
        MainManager.UIManager.UIIconsOverviewPanel.DestroyUINTPlayerNamePanel(this);
    }
}
public static class NTSettings
{

    public enum MENU_MODE
    {
        NEW_GAME,
        LOAD_GAME,
    }

    public enum CONNECTION_MODE
    {
        STEAM,
        DIRECT,
    }
    #region Channels

    public const int CHANNEL_RELIABLE = 0;
    public const int CHANNEL_UNRELIABLE = 1;
    public const int CHANNEL_RELIABLE_STATE_UPDATE = 2;
    public const int CHANNEL_RELIABLE_FRAGMENTED = 3;

    #endregion
    #region NT Settings
    public static int NT_PORT = 7777;
    public static string NT_IP = "127.0.0.1";
    public static string NT_NAME_STEAM = "Unknown";
    public static string NT_NAME_DIRECT = "DralaLia";
    public static int NT_AVATAR_ID = 0;
    public static bool NT_DIRECT_USE_STEAM_AVATAR = false;
    public static bool IsPlayingAsSinglePlayer = false;

    public static int MAX_PLAYERS_STEAM = 2;
    public static int MAX_PLAYERS_DIRECT = 2;
    public static int MAX_PLAYERS_LOBBY = 2;
    public const int MAX_NT_PLAYERS = 4;
    public const int MAX_NT_AIS_PLAYERS = 2;
    /// <summary>
    /// Same value as the base ID that NTIdentityManager uses for terrain blocks.
    /// </summary>
    public const int NT_IDENTITY_ID_START = 10;
    public static float TIME_CLIENTS_START = 3;
    public static long TIME_SPEED_CHANGE = 0;
    public static float NPCJOB_COMPENSATOR_TIME = 1.2f;
    public static float STATEUPDATE_COOLDOWN = 0.3f;
    public static bool IS_SCENE_LOADED = false;
    #endregion
    #region Loading Bools
    public static bool IS_LOADING_NPCS = false;
    public static bool IS_LOADING_BUILDCOMPONENTS = false;
    public static bool IS_LOADING_ITEMS = false;
    public static bool IS_LOADING_STATUS_ITEMS = false;
    public static bool IS_LOADING_GAME_SERVER = false;
    public static bool IS_LOADING_GAME_CLIENT = false;
    public static bool IS_SCENE_EXIT = false;
    /// <summary>
    /// Clears only the four per-category flags; the server, client and scene-exit flags keep their
    /// values.
    /// </summary>
    public static void ResetLoading()
    {
        IS_LOADING_NPCS = false;
        IS_LOADING_BUILDCOMPONENTS = false;
        IS_LOADING_ITEMS = false;
        IS_LOADING_STATUS_ITEMS = false;
    }
    #endregion
    #region Current Network Information
    /// <summary>
    /// The server counts clients in the server pool; every other case counts the client pool.
    /// </summary>
    public static int CURRENT_CLIENTS()
    {
        if (IsServer())
        {
            return MainManager.NetworkMainManager.NetworkMainServer.NTClientPool.NTClients.Count;
        }
        return MainManager.NetworkMainManager.NetworkMainClient.NTClientPool.NTClients.Count;
    }
    #endregion



    /// <summary>
    /// One slot for each possible human and AI player: 4 + 2 = 6.
    /// </summary>
    public static LoadOwnerIDMapper[] LoadNetworkOwnerMappers = new LoadOwnerIDMapper[NTSettings.MAX_NT_PLAYERS + NTSettings.MAX_NT_AIS_PLAYERS];
    public static LoadOwnerIDMapperController LoadOwnerIDMapperController = new LoadOwnerIDMapperController();

    /// <summary>
    /// Linear search for the saved owner ID. If no slot matches, the ID is returned unchanged, so
    /// owners not in the table keep their value.
    /// </summary>
    public static int GetLoadMappedOwnerID(int loadOwnerID)
    {
        for (int i = 0; i < NTSettings.LoadNetworkOwnerMappers.Length; i++)
        {
            if (NTSettings.LoadNetworkOwnerMappers[i].LoadOwnerID == loadOwnerID)
            {
                return NTSettings.LoadNetworkOwnerMappers[i].MappedOwnerID;
            }
        }
        return loadOwnerID;
    }



    /// <summary>
    /// Copies the mapping pairs slot by slot into the static array. There may be no more than six
    /// pairs, the array's length, or indexing throws.
    /// </summary>
    public static void InitLoadOwnerIDMappers(NTS_LoadOwnerIDMappersB nts)
    {
        for (int i = 0; i < nts.NTS_LoadOwnerIDMappers.Length; i++)
        {
            LoadNetworkOwnerMappers[i].LoadOwnerID = nts.NTS_LoadOwnerIDMappers[i].LoadOwnerID;
            LoadNetworkOwnerMappers[i].MappedOwnerID = nts.NTS_LoadOwnerIDMappers[i].MappedOwnerID;
            Log.Writeln(Log.NTWORK, "LoadOwnerID: " + NTSettings.LoadNetworkOwnerMappers[i].LoadOwnerID + " | ClientID: " + NTSettings.LoadNetworkOwnerMappers[i].MappedOwnerID);
        }

    }
    #region OwnerID 
    #region ServerOwnerID
    /// <summary>
    /// Fixed owner IDs for non-player factions; OWNERID_DEFAULT_HOSTILE further down uses 101.
    /// </summary>
    public const int OWNER_ID_WANDERERS = 100;
    public const int OWNER_ID_TRADERS_GENERAL = 105;
    public const int OWNER_ID_TRADERS_COLONISTS = 106;
    public const int OWNER_ID_RAIDERS = 103;
    public static int MAIN_OWNER_ID
    {
        get; private set;
    }
    public static void SetMainOwnerID(int id)
    {
        MAIN_OWNER_ID = id;
    }
    #endregion
    public const int OWNERID_DEFAULT = -1;
    #endregion

    public static bool IS_WRITE_IS_SERVER = false;
    /// <summary>
    /// Server means NetworkServer.active, so a host that also runs a client counts as server. While
    /// IS_WRITE_IS_SERVER is set, every call writes a log line.
    /// </summary>
    public static bool IsServer()
    {
        if (IS_WRITE_IS_SERVER)
        {
            Log.Writeln("IS SERVER");
        }

        return NetworkServer.active;
    }

    /// <summary>
    /// Excludes an active server, so IsServer and IsClient never both return true.
    /// </summary>
    public static bool IsClient()
    {
        return (!NetworkServer.active && MainManager.NetworkMainManager.NetworkMainClient.NetworkClient != null);
    }
    public static bool IsAnyConnected()
    {
        return IsServer() || IsClient();
    }
    public static bool IsSinglePlayer()
    {
        return IsPlayingAsSinglePlayer;
    }

    /// <summary>
    /// Reads the client-side pool whether this process is server or client.
    /// </summary>
    public static List<int> NTClientOwnerIDS()
    {
        List<int> ids = new List<int>();
        foreach (KeyValuePair<int, NTClient> kv in MainManager.NetworkMainManager.NetworkMainClient.NTClientPool.NTClients)
        {
            ids.Add(kv.Value.ID);
        }
        return ids;
    }

    public static MENU_MODE MenuMode = MENU_MODE.NEW_GAME;
    public static bool IS_IN_CONNECTING_MENU = true;
    public static bool IS_NETWORK_BLOCKED_BY_DISCONNECT = false;



    /// <summary>
    /// Returns the remote delay in milliseconds for a message time stamp; only that value is
    /// returned, not the transport's error code.
    /// </summary>
    public static int GetDelay(int hostID, int clientID, int timeStamp)
    {
        byte error;
        int rtt = NetworkTransport.GetRemoteDelayTimeMS(hostID, clientID, timeStamp, out error);
        return rtt;
    }

    public static bool IsSteam()
    {
        return ConnectionMode == CONNECTION_MODE.STEAM;
    }
    public static CONNECTION_MODE ConnectionMode = CONNECTION_MODE.STEAM;
    
    
    public static void SetConnectionMode(CONNECTION_MODE connectionMode)
    {
        ConnectionMode = connectionMode;
    }

    public static bool IsConnectedSteam()
    {
        return ConnectionMode == CONNECTION_MODE.STEAM && IsAnyConnected();
    }

    public static bool IsConnectedDirect()
    {
        return ConnectionMode == CONNECTION_MODE.DIRECT && IsAnyConnected();
    }

    public const int OWNERID_DEFAULT_HOSTILE = 101;
}

public class LoadOwnerIDMapperController
{
    public LoadOwnerIDMapper[] LoadNetworkOwnerMappers = new LoadOwnerIDMapper[NTSettings.MAX_NT_PLAYERS + NTSettings.MAX_NT_AIS_PLAYERS];

    /// <summary>
    /// Sizes the table to the saved player count, then pairs the i-th saved player's owner ID with
    /// the i-th connected client's ID, in the pool's enumeration order. There must be no more
    /// connected clients than saved players, or an index past the end of the array throws.
    /// </summary>
    public void ReInit(SaveFileInfo currentSaveFileInfo)
    {
        LoadNetworkOwnerMappers = new LoadOwnerIDMapper[currentSaveFileInfo.SaveHead.SaveNTPlayers.Length];
        int i = 0;
        //init vom Loadfile
        foreach (KeyValuePair<int, NTClient> kv in MainManager.NetworkMainManager.NetworkMainServer.NTClientPool.NTClients)
        {
            LoadNetworkOwnerMappers[i].LoadOwnerID = currentSaveFileInfo.SaveHead.SaveNTPlayers[i].OwnerID;
            LoadNetworkOwnerMappers[i].MappedOwnerID = kv.Value.ID;
            i++;
        }
    }
    /// <summary>
    /// Points loadOwnerID at mappedOwnerID and gives that entry's old target to the other entry
    /// that already held mappedOwnerID. Example: with A→1 and B→2, ReSetOwner(A, 2) gives A→2 and
    /// then B→1. If loadOwnerID is absent, swapper stays -1 and the entry holding mappedOwnerID is
    /// set to -1.
    /// </summary>
    public void ReSetOwner(int loadOwnerID, int mappedOwnerID)
    {
        int swapper = -1;
        for (int i = 0; i < LoadNetworkOwnerMappers.Length; i++)
        {
           //wir suchen den loadID und geben den passend mapped mit Swapper
           if (LoadNetworkOwnerMappers[i].LoadOwnerID == loadOwnerID)
           {
                swapper = LoadNetworkOwnerMappers[i].MappedOwnerID;
                LoadNetworkOwnerMappers[i].MappedOwnerID = mappedOwnerID;
                break;
           }
        }

        for (int i = 0; i < LoadNetworkOwnerMappers.Length; i++)
        {
            //wenn wir irgendein anderes Load haben, das aber mit der mappedID von dem des loadIDs zusammfällt, dann tauschen wir die ID's
            // zur ausgangsID des anderen
            if (LoadNetworkOwnerMappers[i].LoadOwnerID != loadOwnerID && LoadNetworkOwnerMappers[i].MappedOwnerID == mappedOwnerID)
            {
                LoadNetworkOwnerMappers[i].MappedOwnerID = swapper;
                break;
            }
        }
    }
}


public static class NTSpeedInterruptManager
{
    /// <summary>
    /// Seconds left before meltdown below which a heating reactor gets an interrupt entry.
    /// </summary>
    private const float MELTDOWN_TIME = 30;
    public static NTSpeedInterruptController NTSpeedInterruptController = new NTSpeedInterruptController();
    
    public static void DestroyAll()
    {
        NTSpeedInterruptController.Clear();
    }

    public static void UpdateNTSpeedInterrupManagerServer()
    {
        TryUpdateReactors();
    }
    //dies ist eine Funktion für Client und Server!
    public static void UpdateControllerFromNTTimeManager()
    {
        //client und server

        for (int i = 0; i < NTSpeedInterruptController.NTSpeedChangeInterruptEntrys.Count; i++)
        {
            // Both roles tick the shown and remove timers of every entry, but only the server acts
            // when a remove timer fires.
            NTSpeedInterruptController.NTSpeedChangeInterruptEntry entry = NTSpeedInterruptController.NTSpeedChangeInterruptEntrys[i];
            entry.nTTimerCoolDownShown.Update();
            entry.nTTimerCoolDownRemove.Update();

            if (entry.nTTimerCoolDownRemove.Check())
            {
                //zu remove werden
                if (NTSettings.IsServer())
                {
                    // After sending the removal the method returns, so each call removes at most
                    // one entry.
                    SendRemove(entry.ID);
                    i--;
                    return;
                }
            }
        }
    }
    /// <summary>
    /// Builds a removal message stamped with a new sequence ID and the current game time, and
    /// passes it to NTTimeManager's server routine.
    /// </summary>
    private static void SendRemove(int id)
    {
        NTMS_SpeedInterruptUpdate nts = new NTMS_SpeedInterruptUpdate
        {
            SequenzID = NTTimeManager.NTSequenzedControllerNTTime.CreateSequenzID(),
            TimeStamp = NTTimeManager.NTTimeGame,
            ID = id,
            IsRemove = true
        };
        NTTimeManager.NTRemoveSpeedInterrupEntryServer(nts);

    }
    /// <summary>
    /// Adds a MELTDOWN entry with 15-second shown and remove times and no referenced object, taking
    /// the next controller ID.
    /// </summary>
    public static void SendAddEntryReactorTest()
    {

        NTMS_SpeedInterruptUpdate nts = new NTMS_SpeedInterruptUpdate
        {
            SequenzID = NTTimeManager.NTSequenzedControllerNTTime.CreateSequenzID(),
            TimeStamp = NTTimeManager.NTTimeGame,
            Type = (int)NTSpeedInterruptController.TYPE.MELTDOWN,
            ID = NTSpeedInterruptController.ID++,
            TimeShown = 15,
            TimeRemove = 15
        };
        NTTimeManager.NTAddNTSpeedInterruptEntryServer(nts);
    }
    /// <summary>
    /// Server pass over reactor-type components that have not exploded. An entry is added when the
    /// core is heating and meltdown is less than 30 s away, and removed once either condition stops
    /// holding. Example: 20 s left while heating adds an entry with shown time 20 s and remove time
    /// 25 s.
    /// </summary>
    private static void TryUpdateReactors()
    {
        foreach (BuildComponentReactorComponent c in MainManager.BuildingManager.BuildComponentsReactorComponent)
        {

            if (c.ItemBuildComponentReactorComponent.PSIBuildComponentReactorComponent.ComponentType != BuildReactorManager.COMPONENT_TYPE.REACTOR)
            {
                continue;
            }

            if (c.IsExploded())
            {
                continue;
            }


            NTSpeedInterruptController.NTSpeedChangeInterruptEntry entry = NTSpeedInterruptController.IsEntryExisting(c);

            bool isEntryNeeded = (c.ReactorCore.GetMeltDownImminentTime() < MELTDOWN_TIME && c.ReactorCore.IsHeatUp);
            bool isEntryExisting = entry == null ? false : true;

            if (isEntryNeeded && !isEntryExisting)
            {
                //AddEntry: da dinge dies veranlassen könnn, dies muss im serverfluss der loop sein. Da wir in ideal ablaeufen, kann der serverfluss
                //die funktion nicht automatisch durch den Clienten mitgemacht werden.
                float shown = c.ReactorCore.GetMeltDownImminentTime();
                // global:: refers to the type, not the static field of the same name.
                SendAddEntry(c, shown, shown + 5, global::NTSpeedInterruptController.TYPE.MELTDOWN);

            }
            else if (!isEntryNeeded && isEntryExisting)
            {
                //RemoveEntry
                SendRemove(entry.ID);
            }
        }


    }
    /// <summary>
    /// Post-increments the shared controller ID so each entry gets its own. The type is sent as a
    /// byte, and the component's NTIdentity ID links the entry to that component.
    /// </summary>
    private static void SendAddEntry(BuildComponent b, float timeShown, float timeRemove, NTSpeedInterruptController.TYPE type)
    {
        NTMS_SpeedInterruptUpdate nts = new NTMS_SpeedInterruptUpdate
        {
            SequenzID = NTTimeManager.NTSequenzedControllerNTTime.CreateSequenzID(),
            TimeStamp = NTTimeManager.NTTimeGame,
            Type = (byte)type,
            ID = NTSpeedInterruptController.ID++,
            TimeShown = timeShown,
            TimeRemove = timeRemove,
            NTIdentityIDReferencedObject = b.NTIdentity.ID
        };
        NTTimeManager.NTAddNTSpeedInterruptEntryServer(nts);
    }

    /// <summary>
    /// Forwards to SendAddEntry with the SPACE_PROGRAM_LAUNCH type and the caller's times.
    /// </summary>
    public static void TryAddInterructSpaceProgramLaunch(BuildComponentSpaceProgram b, float timeShown, float timeRemove)
    {
        SendAddEntry(b, timeShown, timeRemove, global::NTSpeedInterruptController.TYPE.SPACE_PROGRAM_LAUNCH);
    }
}
