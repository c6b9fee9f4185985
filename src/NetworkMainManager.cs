/*
 * Extends Unity's NetworkManager to start and stop a session as a direct host, a single-player
 * host, a direct client, or a Steam host or client built on STNetworkManager types. Init hands the
 * server, client and message manager to every sub-manager, then registers message handlers. Update
 * ticks the connection, load and state-update managers each frame. Session state lives in the
 * static ConnectionState, the inServerWait flag and NTSettings flags. ResetToNull returns all of
 * them, the sub-managers and the network panels to the offline menu state. Disconnect overrides
 * send lost connections either to NT client cleanup or to error panels.
 */
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.Networking.Match;
using System.Text.RegularExpressions;
using Steamworks;

public class NetworkMainManager : NetworkManager
{
    #region Fields

    /// <summary>
    /// Set to WAIT at the start of TryStartHost and TryStartClient, CONNECTED after a successful
    /// host start or in SetClientConnected, and OFFLINE in ResetToNull. The Steam and single-player
    /// paths do not change it.
    /// </summary>
    public static CONNECTION_STATE ConnectionState;

    #region Managers
    /// <summary>
    /// These references are assigned in the inspector; Init passes them on, so each one must be set
    /// before Init runs.
    /// </summary>
    [SerializeField]
    public NetworkMsgManager NetworkMsgManager;
    [SerializeField]
    public NetworkMainServer NetworkMainServer;
    [SerializeField]
    public NetworkMainClient NetworkMainClient;
    [SerializeField]
    public NetworkConnectionManager NetworkConnectionManager;
    [SerializeField]
    public NetworkClientManager NetworkClientManager;
    [SerializeField]
    public NetworkMainLoadManager NetworkMainLoadManager;
    [SerializeField]
    public NetworkPlayerManager NetworkPlayerManager;
    [SerializeField]
    public NetworkNpcJobManager NetworkNpcJobManager;
    [SerializeField]
    public NetworkStateUpdateManager NetworkStateUpdateManager;
    [SerializeField]
    public NetworkBuildComponentManager NetworkBuildComponentManager;
    [SerializeField]
    public NetworkTerrainZoneManager NetworkTerrainZoneManager;
    [SerializeField]
    public NetworkTerrainMineralResourceManager NetworkTerrainMineralResourceManager;
    [SerializeField]
    public NetworkBuildingManager NetworkBuildingManager;
    [SerializeField]
    public NetworkTerrainJobManager NetworkTerrainJobManager;
    [SerializeField]
    public NetworkDestroyManager NetworkDestroyManager;
    [SerializeField]
    public NetworkPowerSystemManager NetworkPowerSystemManager;
    [SerializeField]
    public NetworkCombatManager NetworkCombatManager;
    [SerializeField]
    public NetworkStatusManager NetworkStatusManager;
    [SerializeField]
    public NetworkNpcManager NetworkNpcManager;
    [SerializeField]
    public NetworkNpcAttributeManager NetworkNpcAttributeManager;
    #endregion

    /// <summary>
    /// Used by the Steam paths to configure the server and client. The direct and single-player
    /// paths pass HostTopology.DefaultConfig instead.
    /// </summary>
    [SerializeField]
    public HostTopology HostTopology;

    /// <summary>
    /// True only while StartHost runs, so OnServerConnect ignores any connect callback raised then.
    /// The host's own connection is registered explicitly afterwards through
    /// NetworkServer.connections[0], so it is registered only once.
    /// </summary>
    bool inServerWait = false;
    #endregion

    public enum CONNECTION_STATE : int
    {
        OFFLINE,
        WAIT,
        CONNECTED
    }

    #region Init
    /// <summary>
    /// Wires static managers and serialized managers to the shared server, client and message
    /// manager. NetworkMainServer and NetworkMainClient receive the full manager set. Handler
    /// registration comes last, once every manager has its references. Calling Init a second time
    /// would repeat all of this, including handler registration.
    /// </summary>
    public void Init()
    {
        NTTimeManager.Init(NetworkMainServer, NetworkMainClient, NetworkMsgManager);
        NetworkAIEventManager.Init(NetworkMainServer, NetworkMainClient, NetworkMsgManager);

        //Npc Managers
        NetworkNpcJobManager.Init(NetworkMainServer, NetworkMainClient, NetworkMsgManager);

        //Main Managers
        NetworkMainServer.Init(NetworkMsgManager, 
            NetworkConnectionManager,
            NetworkClientManager,
            NetworkMainLoadManager,
            NetworkNpcJobManager,
            NetworkStateUpdateManager,
            NetworkBuildComponentManager,
            NetworkTerrainZoneManager,
            NetworkTerrainMineralResourceManager,
            NetworkBuildingManager,
            NetworkTerrainJobManager,
            NetworkDestroyManager,
            NetworkPowerSystemManager,
            NetworkCombatManager,
            NetworkStatusManager,
            NetworkNpcManager,
            NetworkNpcAttributeManager);
        NetworkMainClient.Init(NetworkMsgManager,
            NetworkConnectionManager,
            NetworkClientManager,
            NetworkMainLoadManager,
            NetworkNpcJobManager,
            NetworkStateUpdateManager,
            NetworkBuildComponentManager,
            NetworkTerrainZoneManager,
            NetworkTerrainMineralResourceManager,
            NetworkBuildingManager,
            NetworkTerrainJobManager,
            NetworkDestroyManager,
            NetworkPowerSystemManager,
            NetworkCombatManager,
            NetworkStatusManager,
            NetworkNpcManager,
            NetworkNpcAttributeManager);
        NetworkMainLoadManager.Init(NetworkMainServer, NetworkMainClient, NetworkMsgManager);
        NetworkStateUpdateManager.Init(NetworkMsgManager);
        NetworkConnectionManager.Init(NetworkMainServer, NetworkMainClient, NetworkMsgManager);
        NetworkClientManager.Init(NetworkMainServer, NetworkMainClient, NetworkMsgManager);
        NetworkBuildComponentManager.Init(NetworkMainServer, NetworkMainClient, NetworkMsgManager);
        NetworkTerrainZoneManager.Init(NetworkMainServer, NetworkMainClient, NetworkMsgManager);
        NetworkTerrainVegetationManager.Init(NetworkMainServer, NetworkMainClient, NetworkMsgManager);
        NetworkTerrainMineralResourceManager.Init(NetworkMainServer, NetworkMainClient, NetworkMsgManager);
        NetworkBuildingManager.Init(NetworkMainServer, NetworkMainClient, NetworkMsgManager);
        NetworkTerrainJobManager.Init(NetworkMainServer, NetworkMainClient, NetworkMsgManager);
        NetworkItemManager.Init(NetworkMainServer, NetworkMainClient, NetworkMsgManager);
        NetworkDestroyManager.Init(NetworkMainServer, NetworkMainClient, NetworkMsgManager);
        NetworkPowerSystemManager.Init(NetworkMainServer, NetworkMainClient, NetworkMsgManager);
        NetworkWeatherManager.Init(NetworkMainServer, NetworkMainClient, NetworkMsgManager);
        NetworkCombatManager.Init(NetworkMainServer, NetworkMainClient, NetworkMsgManager);
        NetworkStatusManager.Init(NetworkMainServer, NetworkMainClient, NetworkMsgManager);
        NetworkAISpawnManager.Init(NetworkMainServer, NetworkMainClient, NetworkMsgManager);
        NetworkNpcManager.Init(NetworkMainServer, NetworkMainClient, NetworkMsgManager);
        NetworkScienceManager.Init(NetworkMainServer, NetworkMainClient, NetworkMsgManager);
        NetworkNpcAttributeManager.Init(NetworkMainServer, NetworkMainClient, NetworkMsgManager);
        NetworkSettingsManager.Init(NetworkMainServer, NetworkMainClient, NetworkMsgManager);
        NetworkAIFactionManager.Init(NetworkMainServer, NetworkMainClient, NetworkMsgManager);

        NetworkPlayerManager.Init();
        NTIdentityManager.Init();

        NetworkMainClient.AddRegisterHandlers();
        NetworkMainServer.AddRegisterHandlers();

        // Logs the inherited connectionConfig and each of its channels.
        Debug.Log("config--- " + connectionConfig);
        foreach (var c in connectionConfig.Channels)
        {
            Debug.Log("config " + c);
        }
    }
    #endregion

    /// <summary>
    /// Advances the connection, load and state-update managers every frame, in this order.
    /// </summary>
    private void Update()
    {
        NetworkConnectionManager.UpdateNetworkConnectionManager();
        NetworkMainLoadManager.UpdateNetworkMainLoadManager();
        NetworkStateUpdateManager.UpdateNetworkStateUpdateManager();
    }

    #region TrySetConnectionInfo
    /// <summary>
    /// Assigns the address without checking it; it is the networkAddress that StartClient in
    /// TryStartClient uses.
    /// </summary>
    public void TrySetNetworkAddress(string ipStr)
    {
        Log.Writeln(Log.NTWORK, ("NetworkAdress: " + ipStr) + " valid. NetworkAdress changed.");
        networkAddress = ipStr;
    }

    public void TrySetNetworkPort(string portStr)
    {
        // Accepts only 3 to 5 ASCII digits. "7777" sets networkPort to 7777, while "80" or "7a77"
        // fail and leave the previous port unchanged.
        bool validPort = (portStr.Length == 3 && Regex.Match(portStr, @"^([0-9]){3}$") != Match.Empty) ||
                         (portStr.Length == 4 && Regex.Match(portStr, @"^([0-9]){4}$") != Match.Empty) ||
                         (portStr.Length == 5 && Regex.Match(portStr, @"^([0-9]){5}$") != Match.Empty);

        if (validPort)
            networkPort = int.Parse(portStr);

        Log.Writeln(Log.NTWORK, ("Port: " + portStr) + " valid? : " + (validPort ? "true" : "false"));
    }

    /// <summary>
    /// Stores the name in NTSettings; nothing in this class reads it.
    /// </summary>
    public void TrySetName(string name)
    {
        NTSettings.NT_NAME_DIRECT = name;
    }

    /// <summary>
    /// Only checks that a client object exists, not whether its connection has finished.
    /// </summary>
    public bool IsConnected()
    {
        return NetworkMainClient.NetworkClient != null;
    }
    #endregion

    #region Steam
    /// <summary>
    /// Only TryStartClient calls this, after RegisterNTMsgesClient.
    /// </summary>
    void InitRegisterHandlers()
    {
        NetworkMsgManager.RegisterNTMsges();
    }

    /// <summary>
    /// Starts a local host with the default config and 10 maximum connections. Unlike TryStartHost,
    /// it leaves ConnectionState and NetworkServer.dontListen unchanged.
    /// </summary>
    public void TryStartHostSinglePlayer()
    {
        inServerWait = true;
        {
            // inServerWait wraps StartHost so OnServerConnect skips the host's own connection.
            NetworkMainClient.NetworkClient = StartHost(HostTopology.DefaultConfig, 10);
        }
        inServerWait = false;
        
        if (NTSettings.IsServer())
        {
            NetworkMsgManager.RegisterNTMsgesServer();
            NetworkMsgManager.RegisterNTMsgesClient();
            // Registers handlers on both ends of the local pair: the server's connection 0 and the
            // host client's connection.
            NetworkMsgManager.RegisterNTMsgesClient(NetworkServer.connections[0]);
            NetworkMsgManager.RegisterNTMsgesServer(NetworkMainClient.NetworkClient.connection);

            // The host connection is registered here instead of in the suppressed OnServerConnect.
            NetworkClientManager.StartNTClientRegisterServer(NetworkServer.connections[0]);
        }

        if (NetworkMainClient.NetworkClient != null)
        {
            Log.Writeln(Log.NTWORK, "Server Started... Port: " + networkPort);
        }
        else
        {
            // On failure the whole session state is reset before the error panel is shown.
            ResetToNull();
            Log.Writeln(Log.NTWORK, "Cannot Start Server... Port: " + networkPort);
            UINetworkConnectInfoPanelScript.SetPanelErrorOccuredCantHost();
        }
    }

    /// <summary>
    /// Stops the server and then resets all state.
    /// </summary>
    public void TryStopHostSinglePlayer()
    {
        Log.Writeln(Log.NTWORK, "StopHost()... Port: " + networkPort);
        {
            StopServer();
        }
        ResetToNull();
    }

    /// <summary>
    /// Brings up a server that opens no socket (dontListen) and connects to it through an
    /// in-process local client. Remote players are added through STNetworkManager rather than by
    /// listening on a port. steamID is passed unchanged to NT client registration.
    /// </summary>
    public void TryStartHostSteam(ulong steamID = 0)
    {
        NetworkServer.Configure(HostTopology);
        #region HostLocalHack
        NetworkServer.dontListen = true;
        // Listen(0) still runs with dontListen set, activating the server without binding a real
        // port.
        NetworkServer.Listen(0);
        NetworkTransport.Init();
        NetworkMainClient.NetworkClient = ClientScene.ConnectLocalServer();
        NetworkMainClient.NetworkClient.Configure(HostTopology);
        NetworkMainClient.NetworkClient.Connect("localhost", 0);
        NTExtensions.ForceInitialize(NetworkMainClient.NetworkClient.connection);
        #endregion
        NetworkMsgManager.RegisterNTMsgesServer();
        NetworkMsgManager.RegisterNTMsgesClient();
        // The host connection is handed to STNetworkManager before the NT client is registered on
        // it.
        STNetworkManager.AddHostNetworkConnection(NetworkServer.connections[0]);

        NetworkClientManager.StartNTClientRegisterServer(NetworkServer.connections[0], steamID);
        // Both network panels are rebuilt so they show the hosted session.
        MainManager.UIManager.UIMainPanelScript.UINetworkPanelScript.ReInit();
        MainManager.UIManager.UIMainPanelScript.UINetworkPanelScript.UINetworkDirectPanelScript.ReInit();
    }

    /// <summary>
    /// Shuts the server down only if it is active, then resets state in either case.
    /// </summary>
    public void TryStopHostSteam()
    {
        if (NetworkServer.active)
        {
            NetworkServer.Shutdown();
        }
        ResetToNullSteam();
    }

    /// <summary>
    /// Creates a client whose connection is addressed by the given Steam ID. Each connection the
    /// client makes uses STNetworkConnection.
    /// </summary>
    public void TryStartClientSteam(CSteamID cSteamID)
    {
        STNetworkConnection networkConnection = new STNetworkConnection(cSteamID);
        STNetworkClient client = new STNetworkClient(networkConnection);
        NetworkTransport.Init();
        client.SetNetworkConnectionClass<STNetworkConnection>();
        client.Configure(HostTopology);
        // Message registration follows Connect. Server-side handlers are registered as well,
        // together with client handlers bound to this connection.
        client.Connect();
        NetworkMsgManager.RegisterNTMsgesServer();
        NetworkMsgManager.RegisterNTMsgesClient(networkConnection);
        STNetworkManager.STNetworkClient = client;
        // The same client is stored in STNetworkManager and NetworkMainClient, so IsConnected
        // reports true from here on. ConnectionState is not changed.
        NetworkMainClient.NetworkClient = client;
    }

    /// <summary>
    /// This is used as critical exit
    /// can be used by Client or Host/Server
    /// </summary>
    public void EmercencyExit()
    {
        // Clears the connect info panel before forcing the game to exit.
        MainManager.UIManager.UINetworkConnectInfoPanelScript.SetNull();
        MainManager.ForceExitGame();
    }

    /// <summary>
    /// Only used to quit app
    /// </summary>
    public void FatalExit()
    {
        Log.Writeln(Log.INFO, "Quit App");
        // Ends the application outright after logging; no network state is reset first.
        Application.Quit();
    }

    public void TryStopClientSteam()
    {
        {
            // Stops the client, then resets through the Steam reset path.
            StopClient();
        }
        ResetToNullSteam();
    }

    public void ResetToNullSteam()
    {
        // Currently identical to ResetToNull.
        ResetToNull();
    }

    public void ResetNullSinglePlayerMenu()
    {
        // Resets the same NTSettings flags and owner ID as ResetToNull, but leaves networking
        // running.
        Log.Writeln(Log.NTWORK, "ResetToNullSinglePlayerMenu()");
        NTSettings.IS_IN_CONNECTING_MENU = true;
        NTSettings.IS_NETWORK_BLOCKED_BY_DISCONNECT = false;
        NTSettings.IS_LOADING_GAME_SERVER = false;
        NTSettings.IS_LOADING_GAME_CLIENT = false;
        NTSettings.IsPlayingAsSinglePlayer = false;
        NTSettings.SetMainOwnerID(0);
        {
            // Destroys AI players, the terrain map and NPCs; ResetToNull does not.
            AIPlayerManager.DestroyAll();
            TerrainMapManager.DestroyAll();
            NpcMainManager.DestroyAll();
        }
    }

    /// <summary>
    /// Returns to the connecting menu: NTSettings flags are cleared, the network layer is shut
    /// down, and every listed sub-manager is reset. Afterwards ConnectionState is OFFLINE, the
    /// connection ID counter is reset and the network panels are rebuilt. Failed starts, every stop
    /// path and menu-time client disconnects all end here.
    /// </summary>
    public void ResetToNull()
    {
        Log.Writeln(Log.NTWORK, "ResetToNull()");

        NTSettings.IS_IN_CONNECTING_MENU = true;
        NTSettings.IS_NETWORK_BLOCKED_BY_DISCONNECT = false;
        NTSettings.IS_LOADING_GAME_SERVER = false;
        NTSettings.IS_LOADING_GAME_CLIENT = false;
        NTSettings.IsPlayingAsSinglePlayer = false;
        NTSettings.SetMainOwnerID(0);

        // The static NetworkManager.Shutdown is called before the sub-managers are cleared.
        NetworkManager.Shutdown();

        {
            NetworkMainClient.ResetToNull();
            NetworkMainServer.ResetToNull();
            NetworkClientManager.ResetToNull();
            NetworkPlayerManager.ResetToNull();
            
            NetworkStateUpdateManager.ResetToNull();
            NetworkStatusManager.ResetToNull();
            NetworkScienceManager.ResetToNull();
            NetworkNpcAttributeManager.ResetToNull();

            NetworkItemManager.ResetToNull();
            NTIdentityManager.ResetToNull();
            NetworkMainLoadManager.ResetToNull();
            // Set after the manager resets and before the UI refresh, so the panels rebuild in the
            // offline state.
            ConnectionState = CONNECTION_STATE.OFFLINE;
            NTTimeManager.ResetToNull();
            NTExtensions.ResetConnectionID();
            MainManager.UIManager.UIMainPanelScript.UINetworkPanelScript.UINetworkDirectPanelScript.ReInit();
            MainManager.UIManager.UIMainPanelScript.UINetworkPanelScript.ReInit();
            // Rebuilds the client list shown in the network panel after NT clients were cleared
            // above.
            MainManager.UIManager.UIMainPanelScript.UINetworkPanelScript.ReInitNTClients();
            //Fixing UI Bug, dont know why ?
            MainManager.UIManager.UIMainPanelScript.UINewGamePanelScript.UINewGameReadyPanelScript.UpdateFromNTClients();
            MainManager.UIManager.UIMainPanelScript.UISaveLoadPanelScript.UISaveLoadReadyPanelScript.UpdateFromNTClients();
        }
    }
    #endregion

    #region Overrides
    /// <summary>
    /// Registers an NT client for each incoming connection, except during StartHost (see
    /// inServerWait).
    /// </summary>
    public override void OnServerConnect(NetworkConnection conn)
    {
        if (inServerWait) { return; }

        Log.Writeln(Log.NTWORK, "OnServerConnect()");

        NetworkClientManager.StartNTClientRegisterServer(conn);
        base.OnServerConnect(conn);
    }

    public override void OnServerDisconnect(NetworkConnection conn)
    {
        Log.Writeln(Log.NTWORK, "OnServerDisconnect");
        // The NT client is destroyed before the base handler runs.
        NetworkClientManager.DestroyNTClient(conn);
        base.OnServerDisconnect(conn);
    }

    public override void OnClientConnect(NetworkConnection conn)
    {
        Log.Writeln(Log.NTWORK, "OnClientConnect");

        base.OnClientConnect(conn);
    }

    /// <summary>
    /// Acts only when this process is not also the server, so a host's own local client is ignored.
    /// While in the connecting menu, an empty NT client pool means the connection never completed
    /// and shows "can't connect", otherwise "disconnected"; both cases reset state. In game, during
    /// loading or in the main menu, only an error panel is shown.
    /// </summary>
    public override void OnClientDisconnect(NetworkConnection conn)
    {
        Log.Writeln(Log.NTWORK, "OnClientDisconnect");
        if (!NetworkServer.active)
        {
            // The menu case is checked first, so it wins even if other NTSettings flags are also
            // set.
            if (NTSettings.IS_IN_CONNECTING_MENU)
            {
                if (MainManager.NetworkMainManager.NetworkMainClient.NTClientPool.NTClients.Count == 0)
                {
                    UINetworkConnectInfoPanelScript.SetPanelErrorOccuredCantConnect();
                }
                else
                {
                    UINetworkConnectInfoPanelScript.SetPanelErrorOccuredDisconnected();
                }
                ResetToNull();
            }
            else if (NTSettings.IS_SCENE_LOADED)
            {
                UINetworkConnectInfoPanelScript.SetPanelErrorOccuredClientDisconnectInGame();
            }
            else if (NTSettings.IS_LOADING_GAME_SERVER || NTSettings.IS_LOADING_GAME_CLIENT)
            {
                UINetworkConnectInfoPanelScript.SetPanelErrorOccuredClientDisconnectLoadingScreen();
            }
            else
            {
                UINetworkConnectInfoPanelScript.SetPanelErrorOccuredClientDisconnectMainMenu();
            }
        }
        base.OnClientDisconnect(conn);
    }
    #endregion

    #region Host/Server
    /// <summary>
    /// Starts a host that accepts remote connections, because dontListen is cleared, using the
    /// default config and 10 maximum connections. ConnectionState goes to WAIT first and to
    /// CONNECTED only when a client object came back.
    /// </summary>
    public void TryStartHost()
    {
        ConnectionState = CONNECTION_STATE.WAIT;
        ReInitUI();
        NetworkServer.dontListen = false;
        inServerWait = true;
        {
            NetworkMainClient.NetworkClient = StartHost(HostTopology.DefaultConfig, 10);
        }
        inServerWait = false;

        if (NTSettings.IsServer())
        {
            NetworkMsgManager.RegisterNTMsgesServer();
            NetworkMsgManager.RegisterNTMsgesClient();
            // Handlers go on both ends of the local pair, as in the single-player start.
            NetworkMsgManager.RegisterNTMsgesClient(NetworkServer.connections[0]);
            NetworkMsgManager.RegisterNTMsgesServer(NetworkMainClient.NetworkClient.connection);

            NetworkClientManager.StartNTClientRegisterServer(NetworkServer.connections[0]);
        }

        if (NetworkMainClient.NetworkClient != null)
        {
            ConnectionState = CONNECTION_STATE.CONNECTED;
            MainManager.UIManager.UIMainPanelScript.UINetworkPanelScript.ReInit();
            MainManager.UIManager.UIMainPanelScript.UINetworkPanelScript.UINetworkDirectPanelScript.ReInit();
            Log.Writeln(Log.NTWORK, "Server Started... Port: " + networkPort);
        }
        else
        {
            // ResetToNull sets ConnectionState back to OFFLINE before the error panel is shown.
            ResetToNull();
            Log.Writeln(Log.NTWORK, "Cannot Start Server... Port: " + networkPort);
            UINetworkConnectInfoPanelScript.SetPanelErrorOccuredCantHost();
        }
    }

    /// <summary>
    /// Stops the server and then resets all state.
    /// </summary>
    public void TryStopHost()
    {
        Log.Writeln(Log.NTWORK, "StopHost()... Port: " + networkPort);
        StopServer();
        ResetToNull();
    }
    #endregion

    #region Client
    /// <summary>
    /// Starts a direct client with no match info, so it connects to networkAddress and networkPort.
    /// ConnectionState stays WAIT until SetClientConnected is called.
    /// </summary>
    public void TryStartClient()
    {
        ConnectionState = CONNECTION_STATE.WAIT;
        ReInitUI();

        UINetworkConnectInfoPanelScript.SetPanelTryConnect();
        NetworkMainClient.NetworkClient = StartClient(null, HostTopology.DefaultConfig);

        // A null client means the start failed; state is reset and no handlers are registered.
        if (NetworkMainClient.NetworkClient == null)
        {
            ResetToNull();
            return;
        }

        NetworkMsgManager.RegisterNTMsgesClient();
        InitRegisterHandlers();
    }

    /// <summary>
    /// Clears the try-connect panel shown by TryStartClient and marks the session CONNECTED.
    /// </summary>
    public void SetClientConnected()
    {
        MainManager.UIManager.UINetworkConnectInfoPanelScript.SetNull();
        ConnectionState = CONNECTION_STATE.CONNECTED;
        ReInitUI();
    }

    /// <summary>
    /// Stops the client and then resets all state.
    /// </summary>
    public void TryStopClient()
    {
        Log.Writeln(Log.NTWORK, "StopClient()");
        StopClient();
        ResetToNull();
    }

    /// <summary>
    /// Rebuilds the network panel and its direct-connect panel from the current state.
    /// </summary>
    private void ReInitUI()
    {
        MainManager.UIManager.UIMainPanelScript.UINetworkPanelScript.ReInit();
        MainManager.UIManager.UIMainPanelScript.UINetworkPanelScript.UINetworkDirectPanelScript.ReInit();
    }
    #endregion
}
