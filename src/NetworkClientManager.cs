/*
 * Runs client registration and the lobby roster on both ends of a connection. On the server,
 * StartNTClientRegisterServer admits or drops a connection, adds it to the server pool and
 * exchanges NTMS_NTClientAdd messages with the existing clients. The client answers
 * NTMS_NTClientRegisterMain with NTMC_NTClientRegisterMain, which the server checks by version
 * before sending avatars and NTMS_NTClientRegisterFinished. Each server-to-client message takes
 * its SequenzID from the receiving NTClient, while client handlers pass messages through
 * NTSequenzedControllerClient to their Action methods, which update NetworkMainClient's pool.
 * Ready statuses travel from client to server, are broadcast back out, and are folded into three
 * NetworkMainLoadManager flags.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

public class NetworkClientManager : MonoBehaviour
{
    /// <summary>
    /// These values cross the wire as ints, so the member order fixes each code: UNKNOWN is 0 and
    /// WRONG_VERSION is 2. Inserting a member in the middle shifts the codes that peers expect.
    /// </summary>
    public enum REGISTER_INVALID_REASON
    {
        UNKNOWN,
        MAX_PLAYERS_REACHED,
        WRONG_VERSION,
        ALREADY_IN_GAME
    }

    /// <summary>
    /// Server-side pool whose NTClients dictionary drives every broadcast loop below.
    /// </summary>
    public NetworkMainServer NetworkMainServer;

    /// <summary>
    /// Client-side pool, changed only by the Action handlers and by registration.
    /// </summary>
    public NetworkMainClient NetworkMainClient;

    public NetworkMsgManager NetworkMsgManager;

    /// <summary>
    /// Shared by every client-side handler in this class; each handler passes its message's
    /// SequenzID and Action callback here instead of acting directly.
    /// </summary>
    public NTSequenzedControllerNormal NTSequenzedControllerClient = new NTSequenzedControllerNormal();
    #region INIT

    /// <summary>
    /// Must run before any handler or server function, because all of them dereference these three
    /// references.
    /// </summary>
    public void Init(NetworkMainServer networkMainServer, NetworkMainClient networkMainClient, NetworkMsgManager networkMsgManager)
    {
        NetworkMainServer = networkMainServer;
        NetworkMainClient = networkMainClient;
        NetworkMsgManager = networkMsgManager;
    }

    /// <summary>
    /// Clears only the sequenced controller; the three references set by Init stay as they are.
    /// </summary>
    public void ResetToNull()
    {
        NTSequenzedControllerClient.ResetToNull();
    }

    #endregion INIT

    #region SERVER FUNCTIONS

    //call by networkconnection status status changed
    public void StartNTClientRegisterServer(NetworkConnection networkConnection, ulong steamID = 0)
    {
        // Under Steam the lobby limit is replaced by MAX_PLAYERS_DIRECT; otherwise it keeps its
        // current value, which the check below then uses.
        NTSettings.MAX_PLAYERS_LOBBY = NTSettings.IsSteam() ? NTSettings.MAX_PLAYERS_DIRECT : NTSettings.MAX_PLAYERS_LOBBY;

        //Disconnect NTClients without connecting to lobby
        if (NetworkMainServer.NTClientPool.NTClients.Count >= NTSettings.MAX_PLAYERS_LOBBY || !NTSettings.IS_IN_CONNECTING_MENU)
        {
            // A full pool (Count at or above the limit, e.g. 4 of 4) or being outside the
            // connecting menu drops the connection before any pool entry or message exists.
            networkConnection.Disconnect();
            return;
        }

        // The server fills this record itself: the connectionId becomes ClientID, connectionId 0
        // marks the host, and the name stays a placeholder until the client's own registration
        // arrives.
        NTS_NTClientInfo nts_NTClientInfo = new NTS_NTClientInfo();
        nts_NTClientInfo.SteamID = steamID;
        nts_NTClientInfo.ClientID = networkConnection.connectionId;
        nts_NTClientInfo.ClientName = "unknown";
        nts_NTClientInfo.IsHost = networkConnection.connectionId == 0;
        nts_NTClientInfo.Status = NTClient.STATUS.REGISTER;

        NTS_LobbyInfo nts_lobbyInfo = new NTS_LobbyInfo();
        // The client copies MaxPlayers into its own NTSettings when it handles the register
        // message.
        nts_lobbyInfo.MaxPlayers = NTSettings.IsSteam() ? NTSettings.MAX_PLAYERS_DIRECT : NTSettings.MAX_PLAYERS_LOBBY;

        //setup for host
        NTClient ntClient = NetworkMainServer.NTClientPool.AddNTClient(networkConnection, nts_NTClientInfo);

        // Sent before the roster loop, so this is the first message sent to the new connection
        // here. ConnectingValid is always true on this path because rejected connections returned
        // above.
        NetworkMsgManager.SendMsgToClient(ntClient.NetworkConnection,
            new NTMS_NTClientRegisterMain() { SequenzID = ntClient.CreateSequenzID(), ConnectingValid = true, MenuMode = NTSettings.MenuMode, NTS_NTClientInfo = nts_NTClientInfo, NTS_LobbyInfo = nts_lobbyInfo });

        // The entry with ID 0 becomes the server's MainNTClient. In single player its ready state
        // follows the current flag: READY_CREATE if AreAllClientsReadyCreate is true, otherwise
        // READY_LOAD.
        if (ntClient.ID == 0)
        {
            NetworkMainServer.NTClientPool.MainNTClient = ntClient;
            if (NTSettings.IsSinglePlayer())
            {
                NetworkMainServer.NTClientPool.MainNTClient.StatusReady = MainManager.NetworkMainManager.NetworkMainLoadManager.AreAllClientsReadyCreate ? NTClient.STATUS_READY.READY_CREATE : NTClient.STATUS_READY.READY_LOAD;
            }
        }

        //send NTClients to all already added NTClients
        foreach (var item in NetworkMainServer.NTClientPool.NTClients)
        {
            NTClient ntClientOther = item.Value;

            // Each existing client learns about the newcomer, and the newcomer gets each existing
            // client's info plus avatar. With three existing clients, the newcomer receives six
            // messages here and each of the others receives one. The newcomer's own avatar goes
            // out later, in OnNTMC_NTClientRegisterMain.
            if (ntClientOther.ID != ntClient.ID)
            {
                //send this new NTClient to the already added NTClients
                NetworkMsgManager.SendMsgToClient(ntClientOther.NetworkConnection,
                    new NTMS_NTClientAdd() { SequenzID = ntClientOther.CreateSequenzID(), NTS_NTClientInfo = ntClient.ConvertToNTS() });

                //send already added NTClients to this new NTClient
                NetworkMsgManager.SendMsgToClient(ntClient.NetworkConnection,
                    new NTMS_NTClientAdd() { SequenzID = ntClient.CreateSequenzID(), NTS_NTClientInfo = ntClientOther.ConvertToNTS() });

                NetworkMsgManager.SendMsgToClient(ntClient.NetworkConnection,
                  new NTMS_NTClientUpdateAvatar() { SequenzID = ntClient.CreateSequenzID(), ClientID = ntClientOther.ID, NTS_Image = NTS_Image.ConvertFrom(ntClientOther.GetAvatar()) });
            }
        }

        //updates ready status server side
        RecheckReadyStatesServer();

        // The ready flags were just recomputed over a pool that now includes the new client; the
        // panels then redraw from the pools.
        UpdateUI();
    }

    /// <summary>
    /// Null input or an ID missing from the server pool does nothing. Otherwise only the connection
    /// is closed; this method does not remove the pool entry.
    /// </summary>
    public void KickNTClient(NTClient ntClient)
    {
        if (ntClient == null)
        {
            return;
        }

        NTClient ntClientHost = NetworkMainServer.NTClientPool.GetClientByID(ntClient.ID);

        if (ntClientHost == null)
        {
            return;
        }

        ntClientHost.NetworkConnection.Disconnect();
    }

    //steam only
    public void DisconnectNTClientSteam(ulong steamID)
    {
        // An unknown steamID does nothing; a known one is passed to DestroyNTClient through its
        // connection.
        NTClient ntClient = NetworkMainServer.NTClientPool.GetClientBySteamID(steamID);
        if (ntClient != null)
        {
            DestroyNTClient(ntClient.NetworkConnection);
        }
    }

    //steam only
    public void TryUpdateNTClientServer(ulong steamID, string name)
    {
        // An unknown steamID is ignored. Otherwise the new name is stored and sent to every client
        // in the pool, including the renamed one.
        NTClient ntClient = NetworkMainServer.NTClientPool.GetClientBySteamID(steamID);
        if (ntClient == null)
        {
            return;
        }

        ntClient.Name = name;
        foreach (KeyValuePair<int, NTClient> item in NetworkMainServer.NTClientPool.NTClients)
        {
            NetworkMsgManager.SendMsgToClient(item.Value.NetworkConnection,
                 new NTMS_NTClientUpdate() { SequenzID = item.Value.CreateSequenzID(), NTS_NTClientInfo = ntClient.ConvertToNTS() });
        }
    }

    //Called from NetworkConnection
    public void TryDisconnectFromClientOpenPanel(NetworkConnection networkConnection)
    {
        // Inside the connecting menu the lobby is left and the ready panel cleared. Elsewhere the
        // error panel is chosen by phase: scene loaded, then loading on either side, then main
        // menu.
        if (NTSettings.IS_IN_CONNECTING_MENU)
        {
            STNetworkManager.DisconnectLobby(true);
            MainManager.UIManager.UINetworkReadyInfoPanelScript.SetNull();
            return;
        }

        if (NTSettings.IS_SCENE_LOADED)
        {
            UINetworkConnectInfoPanelScript.SetPanelErrorOccuredClientDisconnectInGame();
        }
        else
        {
            if (NTSettings.IS_LOADING_GAME_SERVER || NTSettings.IS_LOADING_GAME_CLIENT)
            {
                UINetworkConnectInfoPanelScript.SetPanelErrorOccuredClientDisconnectLoadingScreen();
            }
            else
            {
                UINetworkConnectInfoPanelScript.SetPanelErrorOccuredClientDisconnectMainMenu();
            }
        }
    }

    public void DestroyNTClient(NetworkConnection networkConnection)
    {
        // The host's ready state is reset first, on every path, before any early return.
        SetReadyNullServerHost();

        //server -> open panel
        if (!NTSettings.IS_IN_CONNECTING_MENU)
        {
            // Outside the connecting menu a known connection only opens an error panel chosen by
            // phase, and its pool entry is kept; removal and the broadcast happen only in the
            // connecting menu or for unknown connections.
            if (NetworkMainServer.NTClientPool.NTClients.ContainsKey(networkConnection.connectionId))
            {
                if (NTSettings.IS_SCENE_LOADED)
                {
                    UINetworkConnectInfoPanelScript.SetPanelErrorOccuredClientDisconnectInGame();
                }
                else
                {
                    if (NTSettings.IS_LOADING_GAME_SERVER || NTSettings.IS_LOADING_GAME_CLIENT)
                    {
                        UINetworkConnectInfoPanelScript.SetPanelErrorOccuredClientDisconnectLoadingScreen();
                    }
                    else
                    {
                        UINetworkConnectInfoPanelScript.SetPanelErrorOccuredClientDisconnectMainMenu();
                    }
                }
                return;
            }
        }

        // RemoveNTClient returns null for an ID not in the pool, for example on a second call for
        // the same connection, and then nothing is broadcast.
        NTClient ntClient = NetworkMainServer.NTClientPool.RemoveNTClient(networkConnection.connectionId);
        if (ntClient == null)
        {
            return;
        }

        //server: send remove status of client to all remaining clients
        foreach (KeyValuePair<int, NTClient> item in NetworkMainServer.NTClientPool.NTClients)
        {
            NTClient ntClientOther = item.Value;
            NetworkMsgManager.SendMsgToClient(ntClientOther.NetworkConnection,
                new NTMS_NTClientRemove() { SequenzID = ntClientOther.CreateSequenzID(), ClientID = ntClient.ID });
        }
    }

    public void OnNTMS_NTClientRegisterMain(NTMS_NTClientRegisterMain ntMsg, NTMsgInfo msgInfo)
    {
        // Like every client handler here, this only hands the message and its Action callback to
        // the sequenced controller.
        NTSequenzedControllerClient.Execute(ntMsg.SequenzID, ntMsg, msgInfo, OnNTMS_NTClientRegisterMainAction);
    }

    public void OnNTMS_NTClientRegisterMainAction(NTMessageBase msg, NTMsgInfo msgInfo)
    {
        NetworkMsgManager.PrintMsgLogClient(msgInfo);
        NTMS_NTClientRegisterMain ntMsg = (NTMS_NTClientRegisterMain)msg;

        // The client takes the server's limit and menu mode before building its pools, so later UI
        // and menu choices use the server's values.
        NTSettings.MAX_PLAYERS_LOBBY = ntMsg.NTS_LobbyInfo.MaxPlayers;

        NTSettings.MenuMode = ntMsg.MenuMode;

        //create host NTClient
        NetworkMainClient.NTClientPool.CreateHostNTClient(msgInfo.NetworkConnection);

        //create main NTClient
        NetworkMainClient.NTClientPool.CreateMainNTClient(null, ntMsg.NTS_NTClientInfo);

        // Replaces the server's "unknown" placeholder with the locally configured name for Steam
        // or direct play.
        NetworkMainClient.NTClientPool.MainNTClient.Name = NTSettings.IsSteam() ? NTSettings.NT_NAME_STEAM : NTSettings.NT_NAME_DIRECT;
        if (NTSettings.IsSinglePlayer())
        {
            // In single player the server pool's MainNTClient gets the same derived status as on
            // the server side: READY_CREATE or READY_LOAD.
            NetworkMainServer.NTClientPool.MainNTClient.StatusReady = MainManager.NetworkMainManager.NetworkMainLoadManager.AreAllClientsReadyCreate ? NTClient.STATUS_READY.READY_CREATE : NTClient.STATUS_READY.READY_LOAD;
        }
        //sets own avatar
        if (NTSettings.IsSteam())
        {
            // Under Steam the avatar is set only if the user is found; otherwise it stays unset.
            // Without Steam the default sprite is always used.
            STUser stUser = STUserManager.TryGetSTUser(NetworkMainClient.NTClientPool.MainNTClient.SteamID);
            if (stUser != null)
            {
                NetworkMainClient.NTClientPool.MainNTClient.SetAvatarNTS(stUser.SpriteAvatarMedium);
            }
        }
        else
        {
            NetworkMainClient.NTClientPool.MainNTClient.SetAvatarNTS(MainManager.Constants.SPRITE_AVATAR_DEFAULT);
        }

        // The ID assigned by the server becomes the local owner ID.
        NTSettings.SetMainOwnerID(NetworkMainClient.NTClientPool.MainNTClient.ID);

        //send MainNTClient to server
        NetworkMsgManager.SendMsgToHost(new NTMC_NTClientRegisterMain() { NTS_NTClientInfo = NetworkMainClient.NTClientPool.MainNTClient.ConvertToNTS() });

        // The message sent just above carries the local name and info back to the server, which
        // handles it in OnNTMC_NTClientRegisterMain.
        UpdateUI();

        //open menu
        if (!NTSettings.IsSinglePlayer())
        {
            // NEW_GAME opens the multiplayer new-game menu; any other mode opens the multiplayer
            // load menu.
            UIMainPanelScript.MAIN_MENU_MODE setMode = NTSettings.MenuMode == NTSettings.MENU_MODE.NEW_GAME ? UIMainPanelScript.MAIN_MENU_MODE.MULTIPLAYER_NEW_GAME : UIMainPanelScript.MAIN_MENU_MODE.MULTIPLAYER_LOAD_GAME;
            MainManager.UIManager.UIMainPanelScript.SetMainMenuMode(setMode);
        }
        Log.Writeln(Log.NTWORK, "NTClient created: " + msgInfo.ID + " NTClientsCount: " + NetworkMainClient.NTClientPool.NTClients.Count);
    }

    //Server
    public void OnNTMC_NTClientRegisterMain(NTMC_NTClientRegisterMain ntMsg, NTMsgInfo msgInfo)
    {
        NetworkMsgManager.PrintMsgLogServer(msgInfo);

        //identity fields are taken from the record of the sending connection
        NTClient ntClientRegistered = NetworkMainServer.NTClientPool.GetClientByID(msgInfo.ID);
        // A sender not in the server pool is ignored.
        if (ntClientRegistered == null)
        {
            return;
        }
        NTS_NTClientInfo ntsRegistered = ntClientRegistered.ConvertToNTS();
        ntMsg.NTS_NTClientInfo.ClientID = ntClientRegistered.ID;
        ntMsg.NTS_NTClientInfo.SteamID = ntClientRegistered.SteamID;
        ntMsg.NTS_NTClientInfo.IsHost = ntsRegistered.IsHost;

        // Status is forced to CONNECTED whatever the client sent; the other client fields, such as
        // name and version, are kept as received.
        ntMsg.NTS_NTClientInfo.Status = NTClient.STATUS.CONNECTED;

        // A null result from the pool update ends the handler before any avatar or reply.
        NTClient ntClient = NetworkMainServer.NTClientPool.UpdateNTClient(ntMsg.NTS_NTClientInfo);

        if (ntClient == null)
        {
            return;
        }

        if (NTSettings.IsSteam())
        {
            //sets avatar
            STUser stUser = STUserManager.TryGetSTUser(ntClient.SteamID);

            // Called even when stUser is null; the avatar is set only when a user was found.
            STClientUpdateManager.TryUpdateSTUserDirect(stUser);

            if (stUser != null)
            {
                ntClient.SetAvatarNTS(stUser.SpriteAvatarMedium);
            }
        }
        else
        {
            ntClient.SetAvatarNTS(MainManager.Constants.SPRITE_AVATAR_DEFAULT);
        }

        // An exact string match is required. On a mismatch the rejection is sent before
        // DestroyNTClient, so it is queued while the connection still exists.
        if (ntMsg.NTS_NTClientInfo.Version != Settings.GetVersionStr())
        {
            NetworkMsgManager.SendMsgToClient(ntClient.NetworkConnection,
                new NTMS_NTClientRegisterInvalid() { Reason = REGISTER_INVALID_REASON.WRONG_VERSION });
            DestroyNTClient(ntClient.NetworkConnection);
            return;
        }

        //sends own avatar to new client
        NetworkMsgManager.SendMsgToClient(ntClient.NetworkConnection,
            new NTMS_NTClientUpdateAvatar() { SequenzID = ntClient.CreateSequenzID(), ClientID = ntClient.ID, NTS_Image = NTS_Image.ConvertFrom(ntClient.GetAvatar()) });

        //register finished server side
        NetworkMsgManager.SendMsgToClient(ntClient.NetworkConnection,
            new NTMS_NTClientRegisterFinished() { SequenzID = ntClient.CreateSequenzID(), NTS_NTClientInfo = ntClient.ConvertToNTS() });

        //updates all other clients with new client information
        foreach (KeyValuePair<int, NTClient> item in NetworkMainServer.NTClientPool.NTClients)
        {
            NTClient ntClientOther = item.Value;
            // The newcomer has already received its own avatar and RegisterFinished above, and the
            // others' info during StartNTClientRegisterServer. Each other client now receives the
            // newcomer's avatar, then its name and data.
            if (ntClientOther != ntClient)
            {
                //sends new avatar to all other clients
                NetworkMsgManager.SendMsgToClient(ntClientOther.NetworkConnection,
                    new NTMS_NTClientUpdateAvatar() { SequenzID = ntClientOther.CreateSequenzID(), ClientID = ntClient.ID, NTS_Image = NTS_Image.ConvertFrom(ntClient.GetAvatar()) });

                //sends new name and data to all other clients
                NetworkMsgManager.SendMsgToClient(ntClientOther.NetworkConnection,
                    new NTMS_NTClientUpdate() { SequenzID = ntClientOther.CreateSequenzID(), NTS_NTClientInfo = ntClient.ConvertToNTS() });
            }
        }
    }

    //Server/Client
    public void OnNTMS_NTClientRegisterInvalid(NTMS_NTClientRegisterInvalid ntMsg, NTMsgInfo msgInfo)
    {
        // This message bypasses the sequenced controller: it shows the reason and then resets the
        // whole network manager.
        UINetworkConnectInfoPanelScript.SetPanelErrorOccuredClientRegisterInvalid(ntMsg.Reason);
        MainManager.NetworkMainManager.ResetToNull();
    }

    //Client
    public void OnNTMS_NTClientRegisterFinished(NTMS_NTClientRegisterFinished ntMsg, NTMsgInfo msgInfo)
    {
        NTSequenzedControllerClient.Execute(ntMsg.SequenzID, ntMsg, msgInfo, OnNTMS_NTClientRegisterFinishedAction);
    }

    //Client
    public void OnNTMS_NTClientRegisterFinishedAction(NTMessageBase msg, NTMsgInfo msgInfo)
    {
        NetworkMsgManager.PrintMsgLogClient(msgInfo);
        NTMS_NTClientRegisterFinished ntMsg = (NTMS_NTClientRegisterFinished)msg;

        // The server's final record overwrites the main client's entry before the connection is
        // marked as connected.
        NetworkMainClient.NTClientPool.UpdateNTClient(ntMsg.NTS_NTClientInfo);

        MainManager.NetworkMainManager.SetClientConnected();

        UpdateUI();
    }

    //Server/Client
    public void OnNTMS_NTClientAdd(NTMS_NTClientAdd ntMsg, NTMsgInfo msgInfo)
    {
        NTSequenzedControllerClient.Execute(ntMsg.SequenzID, ntMsg, msgInfo, OnNTMS_NTClientAddAction);
    }

    public void OnNTMS_NTClientAddAction(NTMessageBase msg, NTMsgInfo msgInfo)
    {
        NetworkMsgManager.PrintMsgLogClient(msgInfo);
        NTMS_NTClientAdd ntMsg = (NTMS_NTClientAdd)msg;

        // The entry is stored with the connection the message arrived on, not with a connection
        // for that client.
        NetworkMainClient.NTClientPool.AddNTClient(msgInfo.NetworkConnection, ntMsg.NTS_NTClientInfo);

        Log.Writeln(Log.NTWORK, "NTClient created: " + msgInfo.ID + " NTClientsCount: " + NetworkMainClient.NTClientPool.NTClients.Count);

        UpdateUI();
    }

    public void OnNTMS_NTClientRemove(NTMS_NTClientRemove ntMsg, NTMsgInfo msgInfo)
    {
        NTSequenzedControllerClient.Execute(ntMsg.SequenzID, ntMsg, msgInfo, OnNTMS_NTClientRemoveAction);
    }

    //Server/Client
    public void OnNTMS_NTClientRemoveAction(NTMessageBase msg, NTMsgInfo msgInfo)
    {
        NetworkMsgManager.PrintMsgLogClient(msgInfo);
        NTMS_NTClientRemove ntMsg = (NTMS_NTClientRemove)msg;

        // Removes by the ClientID carried in the message, not by the sender's ID.
        NetworkMainClient.NTClientPool.RemoveNTClient(ntMsg.ClientID);

        Log.Writeln(Log.NTWORK, "NTClient removed: " + msgInfo.ID + " NTClientsCount: " + NetworkMainClient.NTClientPool.NTClients.Count);

        UpdateUI();
    }

    public void OnNTMS_NTClientUpdate(NTMS_NTClientUpdate ntMsg, NTMsgInfo msgInfo)
    {
        NTSequenzedControllerClient.Execute(ntMsg.SequenzID, ntMsg, msgInfo, OnNTMS_NTClientUpdateAction);
    }

    //Server/Client
    public void OnNTMS_NTClientUpdateAction(NTMessageBase msg, NTMsgInfo msgInfo)
    {
        NetworkMsgManager.PrintMsgLogClient(msgInfo);
        NTMS_NTClientUpdate ntMsg = (NTMS_NTClientUpdate)msg;

        // Overwrites the stored info for the client named inside NTS_NTClientInfo.
        NetworkMainClient.NTClientPool.UpdateNTClient(ntMsg.NTS_NTClientInfo);

        UpdateUI();
    }

    public void OnNTMS_NTClientUpdateAvatar(NTMS_NTClientUpdateAvatar ntMsg, NTMsgInfo msgInfo)
    {
        NTSequenzedControllerClient.Execute(ntMsg.SequenzID, ntMsg, msgInfo, OnNTMS_NTClientUpdateAvatarAction);
    }

    //Server/Client
    public void OnNTMS_NTClientUpdateAvatarAction(NTMessageBase msg, NTMsgInfo msgInfo)
    {
        NetworkMsgManager.PrintMsgLogClient(msgInfo);
        NTMS_NTClientUpdateAvatar ntMsg = (NTMS_NTClientUpdateAvatar)msg;

        // Stores the image against ntMsg.ClientID, which can be the receiver's own ID when the
        // server echoes its avatar.
        NetworkMainClient.NTClientPool.UpdateNTClientAvator(ntMsg.ClientID, ntMsg.NTS_Image);
        UpdateUI();
    }

    /// <summary>
    /// change status: changes status on server and sends results to all clients
    /// </summary>
    /// <param name="ntMsg"></param>
    /// <param name="msgInfo"></param>
    public void OnNTMC_NTClientStatusReadyChange(NTMC_NTClientStatusReadyChange ntMsg, NTMsgInfo msgInfo)
    {
        NetworkMsgManager.PrintMsgLogServer(msgInfo);
        // Changes are ignored while the server is loading a game, and READY_NETWORK is accepted
        // only inside the connecting menu.
        if (NTSettings.IS_LOADING_GAME_SERVER)
        {
            return;
        }
        if (ntMsg.StatusReady == NTClient.STATUS_READY.READY_NETWORK && !NTSettings.IS_IN_CONNECTING_MENU)
        {
            return;
        }
        // The sender is found by msgInfo.ID, so a client can only change its own status.
        NTClient ntClient = NetworkMainServer.NTClientPool.GetClientByID(msgInfo.ID);
        ntClient.StatusReady = ntMsg.StatusReady;
        //send message to all clients -> no need to wait
        foreach (var item in NetworkMainServer.NTClientPool.NTClients)
        {
            NTClient ntClientOther = item.Value;
            // The broadcast also reaches the sender, whose handler clears StatusReadyChangeWaiting
            // when the echo arrives.
            NetworkMsgManager.SendMsgToClient(ntClientOther.NetworkConnection,
                new NTMS_NTClientStatusReadyChange() { SequenzID = ntClientOther.CreateSequenzID(), ClientID = ntClient.ID, StatusReady = ntClient.StatusReady });
        }

        //updates ready status server side
        RecheckReadyStatesServer();

        UpdateUI();
    }

    //SERVER
    void RecheckReadyStatesServer()
    {
        // All three flags start true and are cleared by any client that differs. With all clients
        // at READY_LOAD, only AreAllClientsReadyLoad stays true. A non-empty pool leaves at most
        // one flag true; an empty pool leaves all three true.
        MainManager.NetworkMainManager.NetworkMainLoadManager.AreAllClientsReadyCreate = true;
        MainManager.NetworkMainManager.NetworkMainLoadManager.AreAllClientsReadyLoad = true;
        MainManager.NetworkMainManager.NetworkMainLoadManager.AreAllClientsReadyNetwork = true;

        foreach (var item in NetworkMainServer.NTClientPool.NTClients)
        {
            if (item.Value.StatusReady != NTClient.STATUS_READY.READY_CREATE)
            {
                MainManager.NetworkMainManager.NetworkMainLoadManager.AreAllClientsReadyCreate = false;
            }
            if (item.Value.StatusReady != NTClient.STATUS_READY.READY_LOAD)
            {
                MainManager.NetworkMainManager.NetworkMainLoadManager.AreAllClientsReadyLoad = false;
            }
            if (item.Value.StatusReady != NTClient.STATUS_READY.READY_NETWORK)
            {
                MainManager.NetworkMainManager.NetworkMainLoadManager.AreAllClientsReadyNetwork = false;
            }
        }
    }

    public void SetReadyNullServerHost()
    {
        // Only the server acts. It sends NULL through the normal message path and also sets it
        // locally at once.
        if (!NTSettings.IsServer())
        {
            return;
        }
        if (NetworkMainServer.NTClientPool.MainNTClient != null)
        {
            NetworkMsgManager.SendMsgToHost(new NTMC_NTClientStatusReadyChange() { StatusReady = NTClient.STATUS_READY.NULL });
            NetworkMainServer.NTClientPool.MainNTClient.StatusReady = NTClient.STATUS_READY.NULL;
        }
    }

    #endregion SERVER FUNCTIONS

    #region UPDATE FUNCTIONS

    //CLIENT
    public void OnNTMS_NTClientStatusReadyChange(NTMS_NTClientStatusReadyChange ntMsg, NTMsgInfo msgInfo)
    {
        NTSequenzedControllerClient.Execute(ntMsg.SequenzID, ntMsg, msgInfo, OnNTMS_NTClientStatusReadyChangeAction);
    }

    public void OnNTMS_NTClientStatusReadyChangeAction(NTMessageBase msg, NTMsgInfo msgInfo)
    {
        NTMS_NTClientStatusReadyChange ntMsg = (NTMS_NTClientStatusReadyChange)msg;
        // The client is looked up by the ClientID in the message, not by the sender's ID.
        NTClient ntClient = NetworkMainClient.NTClientPool.GetClientByID(ntMsg.ClientID);

        ntClient.StatusReady = ntMsg.StatusReady;

        // Clears the pending marker once the server's echo of the change has arrived.
        ntClient.StatusReadyChangeWaiting = false;
        UpdateUI();
    }

    public void StartConnectionMenuFinish()
    {
        NTS_NTClientConnectionMenuFinished nts;
        nts = new NTS_NTClientConnectionMenuFinished();
        // The server applies the switch locally before sending, using the same payload it then
        // sends to every client, including connection 0.
        NTSNTClientConnectionMenuFinshed(nts);

        foreach (KeyValuePair<int, NTClient> item in NetworkMainServer.NTClientPool.NTClients)
        {
            NTClient ntClientOther = item.Value;
            NetworkMsgManager.SendMsgToClient(ntClientOther.NetworkConnection,
                new NTMS_NTClientConnectionMenuFinished() { SequenzID = ntClientOther.CreateSequenzID(), NTS_NTClientConnectionMenuFinished = nts });
        }
    }

    public void OnNTMS_NTClientConnectionMenuFinished(NTMS_NTClientConnectionMenuFinished ntMsg, NTMsgInfo msgInfo)
    {
        NTSequenzedControllerClient.Execute(ntMsg.SequenzID, ntMsg, msgInfo, OnNTMS_NTClientConnectionMenuFinishedAction);
    }

    public void OnNTMS_NTClientConnectionMenuFinishedAction(NTMessageBase msg, NTMsgInfo msgInfo)
    {
        NTMS_NTClientConnectionMenuFinished ntMsg = (NTMS_NTClientConnectionMenuFinished)msg;
        NTSNTClientConnectionMenuFinshed(ntMsg.NTS_NTClientConnectionMenuFinished);
    }

    void NTSNTClientConnectionMenuFinshed(NTS_NTClientConnectionMenuFinished nts)
    {
        // Clearing this flag makes StartNTClientRegisterServer drop new connections and
        // DestroyNTClient show panels instead of removing entries. NEW_GAME opens the new-game
        // panel; any other mode opens the load panel.
        NTSettings.IS_IN_CONNECTING_MENU = false;
        if (NTSettings.MenuMode == NTSettings.MENU_MODE.NEW_GAME)
        {
            MainManager.StartNewGamePanel();
        }
        else
        {
            MainManager.StartLoadGamePanel();
        }
    }

    #endregion UPDATE FUNCTIONS

    #region UPDATE UI

    //Client
    private void UpdateUI()
    {
        // Rebuilds the network panel's client list first, then refreshes the three ready panels
        // from the pools.
        MainManager.UIManager.UIMainPanelScript.UINetworkPanelScript.ReInitNTClients();
        MainManager.UIManager.UIMainPanelScript.UINetworkPanelScript.UINetworkReadyPanelScript.UpdateFromNTClients();
        MainManager.UIManager.UIMainPanelScript.UINewGamePanelScript.UINewGameReadyPanelScript.UpdateFromNTClients();
        MainManager.UIManager.UIMainPanelScript.UISaveLoadPanelScript.UISaveLoadReadyPanelScript.UpdateFromNTClients();
    }

    #endregion UPDATE UI
}
