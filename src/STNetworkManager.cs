/*
 * Runs Steam lobby matchmaking and the P2P packet pump that feeds UNET connections. Callbacks
 * registered in Init react to lobby creation, entry, membership changes and P2P requests. A
 * joining client sends the lobby owner an empty P2P packet as its request and proceeds when the
 * owner's empty reply arrives. The host answers only current lobby members, wrapping each in an
 * STNetworkConnection added to NetworkServer. UpdateSTNetworkController must run every frame to
 * advance the request timers and pass incoming packets to the matching connection; ResetToNull
 * tears everything down to OFFLINE with lobby ID 0.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using Steamworks;

public static class STNetworkManager
{

    /// <summary>
    /// OFFLINE with no session, WAIT while a lobby create or join is pending, CONNECTED once the
    /// host or client has been started.
    /// </summary>
    public enum CONNECTION_STATE : int
    {
        OFFLINE, WAIT, CONNECTED
    }

    public static CONNECTION_STATE ConnectionState { get; private set; }
    public static CSteamID SteamLobbyID { get; private set; }
    /// <summary>
    /// Read by CreateLobby to choose a private or public lobby type.
    /// </summary>
    public static bool IsLobbyPrivate = true;

    /// <summary>
    /// Command-line switch whose following argument is parsed as a lobby ID to join at startup.
    /// </summary>
    private const string CONNECT_LOBBY = "+connect_lobby";

    /// <summary>
    /// Stored so the callback registrations stay referenced after Init returns.
    /// </summary>
    private static Callback<LobbyCreated_t> cbLobbyCreated;
    private static Callback<LobbyInvite_t> cbLobbyInvite;
    private static Callback<LobbyEnter_t> cbLobbyEnter;
    private static Callback<LobbyKicked_t> cbLobbyKicked;
    private static Callback<GameLobbyJoinRequested_t> cbGameLobbyJoinRequested;
    private static Callback<LobbyChatUpdate_t> cbLobbyChatUpdate;
    private static Callback<P2PSessionConnectFail_t> cbP2PSessionConnectFail;
    private static Callback<P2PSessionRequest_t> cbP2PSessionRequested;

    /// <summary>
    /// Client used after joining another player's lobby; ResetToNull disconnects it and sets it to
    /// null.
    /// </summary>
    public static STNetworkClient STNetworkClient;

    /// <summary>
    /// Host-side connections to remote players, searched by Steam ID for each incoming packet and
    /// torn down by ResetToNull.
    /// </summary>
    private static List<NetworkConnection> networkConnectionSteamClients = new List<NetworkConnection>();

    private static int iter = 0;

    /// <summary>
    /// The first timer decides when the client's empty request packet is sent. The second one ends
    /// the wait with a timeout panel and a lobby disconnect.
    /// </summary>
    private static SyncTimerCoolDown syncTimerCDP2PSessionRequest = new SyncTimerCoolDown(0);
    private static SyncTimerCoolDown syncTimerCDP2PSessionRequestExpired = new SyncTimerCoolDown(20);
    /// <summary>
    /// True while a client is in someone else's lobby and has not yet received the owner's reply.
    /// The request goes out at most once per wait, because isP22RequestSent is cleared only by
    /// ResetToNull.
    /// </summary>
    private static bool isWaitingForP2PConnection = false;
    private static bool isP22RequestSent = false;

    /// <summary>
    /// Lobby owner, recorded on lobby entry as the target of the request packet.
    /// </summary>
    private static CSteamID cSteamIDHostP2PRequest;

    /// <summary>
    /// Sets the state to OFFLINE, registers every lobby and P2P callback, then checks the command
    /// line so a game launched from an invite joins that lobby at once.
    /// </summary>
    public static void Init()
    {
        ConnectionState = CONNECTION_STATE.OFFLINE;
        
        cbLobbyCreated = Callback<LobbyCreated_t>.Create(OnLobbyCreated);
        cbLobbyEnter = Callback<LobbyEnter_t>.Create(OnLobbyEnter);
        cbLobbyInvite = Callback<LobbyInvite_t>.Create(OnLobbyInvite);
        cbGameLobbyJoinRequested = Callback<GameLobbyJoinRequested_t>.Create(OnGameLobbyJoinRequested);
        cbLobbyChatUpdate = Callback<LobbyChatUpdate_t>.Create(OnLobbyChatUpdate);
        cbLobbyKicked = Callback<LobbyKicked_t>.Create(OnLobbyKicked);
        cbP2PSessionRequested = Callback<P2PSessionRequest_t>.Create(OnP2PSessionRequested);
        cbP2PSessionConnectFail = Callback<P2PSessionConnectFail_t>.Create(OnP2PSessionConnectFail);

        // Runs after registration because the join it may start reports back through OnLobbyEnter.
        bool isStartFromInvitePopUp = CheckIfGameStartedFromInviteToLobby();
    }

    /// <summary>
    /// Returns all session state to its starting values; DisconnectLobby calls it after leaving the
    /// lobby.
    /// </summary>
    public static void ResetToNull()
    {

        isWaitingForP2PConnection = false;
        isP22RequestSent = false;

        // Both timers go back to their minimum so the next wait starts from a fresh count.
        syncTimerCDP2PSessionRequest.SetMin();
        syncTimerCDP2PSessionRequestExpired.SetMin();

        // Each host connection closes its P2P session and raises Disconnect; the list itself is
        // cleared further down.
        foreach (NetworkConnection networkConnection in networkConnectionSteamClients)
        {
            DestroyNetworkConnection(networkConnection);
        }

        // Only a client whose connection is Steam-based has a P2P session to close before
        // disconnecting.
        if(STNetworkClient != null && STNetworkClient.connection is STNetworkConnection)
        {
            SteamNetworking.CloseP2PSessionWithUser(((STNetworkConnection)STNetworkClient.connection).SteamID);
            STNetworkClient.Disconnect();
        }
        STNetworkClient = null;

        networkConnectionSteamClients.Clear();
        STUserManager.ResetToNull();
        SetConnectionState(CONNECTION_STATE.OFFLINE);
        // Lobby ID 0 marks "no lobby", which OnGameLobbyJoinRequested tests for.
        SteamLobbyID = new CSteamID(0);
    }

    /// <summary>
    /// Linear search for a host connection whose exact type is STNetworkConnection and whose Steam
    /// ID matches; null means an unknown sender.
    /// </summary>
    private static NetworkConnection TryGetNetworkConnectionBySteamIDServer(ulong steamID)
    {
        foreach (NetworkConnection networkConnection in networkConnectionSteamClients)
        {
            if (networkConnection.GetType() == typeof(STNetworkConnection))
            { 
                STNetworkConnection stNetworkConnection = (STNetworkConnection)networkConnection;

                if(stNetworkConnection.SteamID.m_SteamID == steamID)
                {
                    return networkConnection;
                }
            }
        }

        return null;
    }

    /// <summary>
    /// A client has a single connection. Null comes back when there is no client, or when its Steam
    /// connection belongs to a different user. A connection that is not Steam-based is returned for
    /// any sender.
    /// </summary>
    private static NetworkConnection TryGetNetworkConnectionBySteamIDClient(ulong steamID)
    {
        if(STNetworkClient == null)
        {
            return null;
        }

        STNetworkConnection stNetworkConnection = STNetworkClient.connection as STNetworkConnection;
        if (stNetworkConnection != null && stNetworkConnection.SteamID.m_SteamID != steamID)
        {
            return null;
        }

        return STNetworkClient.connection;
    }

    /// <summary>
    /// Lets a connection made elsewhere take part in lookups and teardown.
    /// </summary>
    public static void AddHostNetworkConnection(NetworkConnection networkConnection)
    {
        networkConnectionSteamClients.Add(networkConnection);
    }



    /// <summary>
    /// Raised by Steam when a remote user first sends to us. Only a host acts on it, accepting the
    /// user if they are in its lobby.
    /// </summary>
    private static void OnP2PSessionRequested(P2PSessionRequest_t callBack)
    {
        if (!SteamManager.Initialized)
        {
            return;
        }

        Log.Writeln(Log.STEAM, "OnP2PSessionRequested: " + callBack.m_steamIDRemote.m_SteamID + " " + NTSettings.IsServer());

        if (NTSettings.IsServer())
        {
            TryAcceptP2PSessionServer(callBack.m_steamIDRemote.m_SteamID, true);
        }
    }

    /// <summary>
    /// Only logs the failure. A waiting client still ends its attempt through the expiry timer in
    /// TrySendP2PSessionRequest.
    /// </summary>
    private static void OnP2PSessionConnectFail(P2PSessionConnectFail_t callBack)
    {
        if(!SteamManager.Initialized)
        {
            return;
        }

        Log.Writeln(Log.STEAM, "OnP2PSessionConnectFail: " + (EP2PSessionError)callBack.m_eP2PSessionError + " [irrelevant]");
    }


    /// <summary>
    /// Per frame: the pending session request first, then incoming packets.
    /// </summary>
    public static void UpdateSTNetworkController()
    {
        if (!SteamManager.Initialized)
        {
            return;
        }

        TrySendP2PSessionRequest();
        UpdateSendHandler();
    }

    /// <summary>
    /// Reads each queued P2P packet into a buffer of the reported size. A packet from a sender with
    /// no connection triggers session acceptance instead of delivery. Zero-length packets are then
    /// dropped, and the rest go to TransportReceive on channel 0.
    /// </summary>
    private static void UpdateSendHandler()
    {
        iter = 0;
        uint pcbMsgSize;
        while (SteamNetworking.IsP2PPacketAvailable(out pcbMsgSize))
        {
            byte[] playerData = new byte[pcbMsgSize];
            CSteamID senderID;
            if (SteamNetworking.ReadP2PPacket(playerData, pcbMsgSize, out pcbMsgSize, out senderID))
            {
                // Once OFFLINE, the packet just read is dropped and reading stops for this frame.
                if (ConnectionState == CONNECTION_STATE.OFFLINE)
                {
                    break;
                }

                NetworkConnection networkConnection;
                if (NTSettings.IsServer())
                {
                    networkConnection = TryGetNetworkConnectionBySteamIDServer(senderID.m_SteamID);

                    if (networkConnection == null)
                    {
                        // An unknown sender on the host is accepted only if it is a lobby member;
                        // false skips AcceptP2PSessionWithUser.
                        TryAcceptP2PSessionServer(senderID.m_SteamID, false);
                        continue;
                    }
                }
                else
                {
                    networkConnection = TryGetNetworkConnectionBySteamIDClient(senderID.m_SteamID);

                    if (networkConnection == null)
                    {
                        // On a client, the first packet from an unknown sender ends the wait; it
                        // succeeds only if that sender is the lobby owner.
                        TryAcceptP2PSessionClient(senderID.m_SteamID);
                        continue;
                    }
                }


                // Empty packets carry no UNET data; the request and the reply are both sent empty.
                if (pcbMsgSize == 0)
                {
                    continue;
                }

                if (networkConnection != null)
                {
                    byte[] bytes = playerData;
                    networkConnection.TransportReceive(bytes, Convert.ToInt32(pcbMsgSize), 0);
                }
            }

            if (iter > 10)
            {
                Log.Writeln(Log.STEAM, "MaxIterations per frame reached [p2p packets]");

                break;
            }
        }
    }

    /// <summary>
    /// While a client waits, both timers are advanced. The request timer sends one empty packet to
    /// the lobby owner. The expiry timer shows the timeout panel and leaves the lobby.
    /// </summary>
    private static void TrySendP2PSessionRequest()
    {
        if (isWaitingForP2PConnection)
        {
            syncTimerCDP2PSessionRequest.UpdateAsync();
            syncTimerCDP2PSessionRequestExpired.UpdateAsync();

            if (syncTimerCDP2PSessionRequest.CheckWithReset())
            {
                if (!isP22RequestSent)
                {
                    isP22RequestSent = true;
                    Log.Writeln(Log.STEAM, "Request P2P connection via steam...");

                    // A null, zero-length packet is the request itself; if Steam will not send it,
                    // the client leaves the lobby straight away.
                    if (!SteamNetworking.SendP2PPacket(cSteamIDHostP2PRequest, null, 0))
                    {

                        Log.Writeln(Log.STEAM, "Cannot request P2P connection via steam...");

                        DisconnectLobby();
                        return;
                    }
                }
            }

            if (syncTimerCDP2PSessionRequestExpired.CheckWithReset())
            {
                ReInitConnectionFailOnP2PSessionRequestTimeExpired();
                // false keeps the timeout panel that was just shown instead of clearing it.
                DisconnectLobby(false);
            }
        }
    }

    /// <summary>
    /// The wait flag is cleared before the check, so any failed check ends the attempt with a lobby
    /// disconnect. A failed check is either a packet from someone other than the lobby owner or no
    /// session state for the owner.
    /// </summary>
    private static void TryAcceptP2PSessionClient(ulong steamID)
    {
        if (!isWaitingForP2PConnection)
        {
            return;
        }

        isWaitingForP2PConnection = false;
        CSteamID cSteamID = SteamMatchmaking.GetLobbyOwner(SteamLobbyID);

        if (steamID == cSteamID.m_SteamID)
        {
            Log.Writeln(Log.STEAM, "P2P connection accepted [client]");
            P2PSessionState_t p2pSessionState_t;
            // Only with session state available for the owner does the client start toward the
            // owner and become CONNECTED.
            if (SteamNetworking.GetP2PSessionState(cSteamID, out p2pSessionState_t))
            {
                MainManager.NetworkMainManager.TryStartClientSteam(cSteamID);
                SetConnectionState(CONNECTION_STATE.CONNECTED);
                return;
            }
        }

        Log.Writeln(Log.STEAM, "P2P connection NOT accepted [client]");
        DisconnectLobby();
    }

    /// <summary>
    /// Looks for the requester among the lobby members by index. For a member, the session is
    /// accepted (only when newRequest is true), an empty reply is sent, and a connection is created
    /// and registered with the client manager. A non-member is only logged.
    /// </summary>
    private static void TryAcceptP2PSessionServer(ulong steamID, bool newRequest)
    {
        Log.Writeln(Log.STEAM, "Got request for P2P connection via steam...");

        int memberCount = SteamMatchmaking.GetNumLobbyMembers(SteamLobbyID);
        for (int mc = 0; mc < memberCount; mc++)
        {
            CSteamID tmpSteamID = SteamMatchmaking.GetLobbyMemberByIndex(SteamLobbyID, mc);
            if (tmpSteamID.m_SteamID == steamID)
            {
                Log.Writeln(Log.STEAM, "P2P connection accepted [server] ["+ newRequest + "]");
                if (newRequest)
                {
                    SteamNetworking.AcceptP2PSessionWithUser(tmpSteamID);
                }

                // The waiting client's UpdateSendHandler receives this empty packet from the owner
                // and completes its side.
                SteamNetworking.SendP2PPacket(tmpSteamID, null, 0);

                STNetworkConnection networkConnection = AddNetworkConnection(tmpSteamID);

                MainManager.NetworkMainManager.NetworkClientManager.StartNTClientRegisterServer(networkConnection, tmpSteamID.m_SteamID);

                return;
            }
        }

        Log.Writeln(Log.STEAM, "P2P connection NOT accepted [server] [" + newRequest + "]\n Reason: Member not in lobby...");
    }

    /// <summary>
    /// Creates and initialises a connection for the user, adds it to NetworkServer as an external
    /// connection and records it for lookups.
    /// </summary>
    private static STNetworkConnection AddNetworkConnection(CSteamID steamID)
    {
        STNetworkConnection networkConnection = new STNetworkConnection(steamID);
        NTExtensions.ForceInitialize(networkConnection);

        NetworkServer.AddExternalConnection(networkConnection);
        networkConnectionSteamClients.Add(networkConnection);

        return networkConnection;
    }

    /// <summary>
    /// Closes the P2P session for Steam connections, then raises Disconnect and shuts down and
    /// disposes the connection. Callers remove it from the list themselves.
    /// </summary>
    private static void DestroyNetworkConnection(NetworkConnection networkConnection)
    {
        if(networkConnection is STNetworkConnection)
        {
            SteamNetworking.CloseP2PSessionWithUser(((STNetworkConnection)networkConnection).SteamID);
        }

        networkConnection.InvokeHandlerNoData(MsgType.Disconnect);
        networkConnection.hostId = -1;
        networkConnection.Disconnect();
        networkConnection.Dispose();
    }

    /// <summary>
    /// If the switch appears more than once, the last value wins; a switch with no following
    /// argument is ignored. For example, "+connect_lobby 123" sets SteamLobbyID to 123 and joins
    /// it. A value UInt64.Parse rejects shows the invalid-lobby panel and returns false.
    /// </summary>
    private static bool CheckIfGameStartedFromInviteToLobby()
    {
        string[] commands = Environment.GetCommandLineArgs();
        string lobbyString = string.Empty;
        for (int i = 0; i < commands.Length; i++)
        {
            if (commands[i] == CONNECT_LOBBY)
            {
                if (commands.Length > i + 1)
                {
                    lobbyString = commands[i + 1];
                }
            }
        }
        if (lobbyString != string.Empty)
        {
            try
            {
                SteamLobbyID = new CSteamID(UInt64.Parse(lobbyString));
                Log.Writeln(Log.STEAM, "Connected to Lobby: " + SteamLobbyID);
                JoinLobby();
                return true;
            }
            catch
            {
                UINetworkConnectInfoPanelScript.SetPanelSteamLobbyIDInvalid();
                Log.Writeln(Log.STEAM, "Error: connot parse SteamlobbyID");
            }
        }

        return false;
    }


    /// <summary>
    /// A failed create puts the state back to OFFLINE and clears the info panel; success is only
    /// logged here.
    /// </summary>
    private static void OnLobbyCreated(LobbyCreated_t callback)
    {
        if (!SteamManager.Initialized)
        {
            return;
        }

        if (callback.m_eResult != EResult.k_EResultOK)
        {
            Log.Writeln(Log.STEAM, "Failed to create lobby: " + callback.m_eResult);
            SetConnectionState(CONNECTION_STATE.OFFLINE);
            MainManager.UIManager.UINetworkConnectInfoPanelScript.SetNull();
            return;
        }

        Log.Writeln(Log.STEAM, "You created the lobby");
    }

    /// <summary>
    /// Entering a lobby decides the role. If the owner is the local main user, hosting starts and
    /// the state becomes CONNECTED. Otherwise the owner is stored and the client starts waiting for
    /// a P2P session.
    /// </summary>
    private static void OnLobbyEnter(LobbyEnter_t callback)
    {
        if (!SteamManager.Initialized)
        {
            return;
        }

        if (callback.m_EChatRoomEnterResponse != (uint)EChatRoomEnterResponse.k_EChatRoomEnterResponseSuccess)
        {
            Log.Writeln(Log.STEAM, "Failed to enter lobby: " + (EChatRoomEnterResponse)callback.m_EChatRoomEnterResponse);
            ReInitConnectionFailOnEnterLobby((EChatRoomEnterResponse)callback.m_EChatRoomEnterResponse);
            SetConnectionState(CONNECTION_STATE.OFFLINE);
            return;
        }

        // The ID comes from the callback; CreateLobby never stores one, so this is where a created
        // lobby's ID is recorded.
        SteamLobbyID = new CSteamID(callback.m_ulSteamIDLobby);

        CSteamID cSteamIDOwner = SteamMatchmaking.GetLobbyOwner(SteamLobbyID);
        STUser tmpSTUser = STUserManager.TryGetSTUser(cSteamIDOwner.m_SteamID);

        Log.Writeln(Log.STEAM, "You entered the lobby of: " + ((tmpSTUser == null) ? "unknown" : tmpSTUser.Name));

        if (tmpSTUser != null && tmpSTUser == STUserManager.STUserMain)
        {
            Log.Writeln(Log.STEAM, "Start as host...");
            MainManager.NetworkMainManager.TryStartHostSteam(tmpSTUser.SteamID);
            SetConnectionState(CONNECTION_STATE.CONNECTED);

        }
        else
        {
            cSteamIDHostP2PRequest = cSteamIDOwner;

            isWaitingForP2PConnection = true;
            syncTimerCDP2PSessionRequest.SetTimeFactor(0);
        }
    }

    /// <summary>
    /// A member who left, disconnected, was kicked or was banned is disconnected on the host. On a
    /// client, the disconnect panel opens only when the lobby is down to one member. Each change
    /// also sets the user's in-lobby flag: false for those four states, true otherwise.
    /// </summary>
    private static void OnLobbyChatUpdate(LobbyChatUpdate_t callback)
    {
        Log.Writeln(Log.STEAM, "OnLobbyChatUpdate " + ((EChatMemberStateChange)callback.m_rgfChatMemberStateChange).ToString());
        if (callback.m_rgfChatMemberStateChange == (uint)EChatMemberStateChange.k_EChatMemberStateChangeLeft
              || callback.m_rgfChatMemberStateChange == (uint)EChatMemberStateChange.k_EChatMemberStateChangeDisconnected
              || callback.m_rgfChatMemberStateChange == (uint)EChatMemberStateChange.k_EChatMemberStateChangeKicked
              || callback.m_rgfChatMemberStateChange == (uint)EChatMemberStateChange.k_EChatMemberStateChangeBanned)
        {
            if (NTSettings.IsServer())
            {
                DisconnectClient(callback.m_ulSteamIDUserChanged);
            }
            else
            {
                if (SteamMatchmaking.GetNumLobbyMembers(SteamLobbyID) == 1)
                {
                    NetworkConnection networkConnection = TryGetNetworkConnectionBySteamIDServer(callback.m_ulSteamIDUserChanged);

                    MainManager.NetworkMainManager.NetworkClientManager.TryDisconnectFromClientOpenPanel(networkConnection);
                }
            }
            STUserManager.UpdateSTUserInLobby(callback.m_ulSteamIDUserChanged, false);
        }
        else
        {
            STUserManager.UpdateSTUserInLobby(callback.m_ulSteamIDUserChanged, true);
        }
    }

    /// <summary>
    /// Both roles leave the lobby and clear the info panel.
    /// </summary>
    private static void OnLobbyKicked(LobbyKicked_t callback)
    {
        Log.Writeln(Log.STEAM, "OnLobbyKicked");


        if (NTSettings.IsServer())
        {
            DisconnectLobby();
            MainManager.UIManager.UINetworkConnectInfoPanelScript.SetNull();
        }
        else
        {
            DisconnectLobby();
            MainManager.UIManager.UINetworkConnectInfoPanelScript.SetNull();
        }
    }

    /// <summary>
    /// Removes the host's connection for this user if one exists. The client manager is told to
    /// disconnect the Steam ID in every case.
    /// </summary>
    private static void DisconnectClient(ulong steamID)
    {
        NetworkConnection networkConnection = TryGetNetworkConnectionBySteamIDServer(steamID);
        if (networkConnection != null)
        {
            DestroyNetworkConnection(networkConnection);
            networkConnectionSteamClients.Remove(networkConnection);
        }
        MainManager.NetworkMainManager.NetworkClientManager.DisconnectNTClientSteam(steamID);
    }



    /// <summary>
    /// Only logs the invite and who sent it.
    /// </summary>
    private static void OnLobbyInvite(LobbyInvite_t callback)
    {
        if (!SteamManager.Initialized)
        {
            return;
        }

        STUser tmpSTUserUser = STUserManager.TryGetSTUser(callback.m_ulSteamIDUser);

        Log.Writeln(Log.STEAM, "You got an invite to " + ((callback.m_ulGameID == 1200570) ? "AColony" : "a game") + " from " + ((tmpSTUserUser == null) ? "unknown" : tmpSTUserUser.Name));
    }

    /// <summary>
    /// Refused when already connected or in single player, and ignored for the lobby already held.
    /// Any other current lobby is left first; then the new ID is stored and joined.
    /// </summary>
    private static void OnGameLobbyJoinRequested(GameLobbyJoinRequested_t callback)
    {
        if (!SteamManager.Initialized)
        {
            return;
        }

        if (NTSettings.IsAnyConnected() || NTSettings.IsSinglePlayer())
        {
            Log.Writeln(Log.STEAM, "You are already connected somewhere");
            UINetworkConnectInfoPanelScript.SetPanelErrorOccuredAlreadyInGame(NetworkClientManager.REGISTER_INVALID_REASON.ALREADY_IN_GAME);
            return;
        }

        if (callback.m_steamIDLobby == SteamLobbyID)
        {
            Log.Writeln(Log.STEAM, "You are already in the lobby");
            return;
        }


        // A nonzero ID means a lobby is still held; DisconnectLobby resets it to 0 before the new
        // ID is stored.
        if (SteamLobbyID.m_SteamID != 0)
        {
            Log.Writeln(Log.STEAM, "Hint: you were already in another lobby");
            DisconnectLobby();
        }

        STUser tmpSTUserFriend = STUserManager.TryGetSTUser(callback.m_steamIDFriend.m_SteamID);

        SteamLobbyID = callback.m_steamIDLobby;

        Log.Writeln(Log.STEAM, "You answered the invite of " + ((tmpSTUserFriend == null) ? "unknown" : tmpSTUserFriend.Name));

        JoinLobby();
    }

    /// <summary>
    /// Asks for a lobby of up to MAX_PLAYERS_STEAM members; a failed create is handled in
    /// OnLobbyCreated.
    /// </summary>
    public static void CreateLobby()
    {
        SteamMatchmaking.CreateLobby((IsLobbyPrivate ? ELobbyType.k_ELobbyTypePrivate : ELobbyType.k_ELobbyTypePublic), NTSettings.MAX_PLAYERS_STEAM);

        Log.Writeln(Log.STEAM, "You requested to create a lobby");
        SetConnectionState(CONNECTION_STATE.WAIT);
        UINetworkConnectInfoPanelScript.SetPanelTryConnectLobby();
    }

    /// <summary>
    /// Does nothing when Steam is not initialised. The host resets state before stopping the host,
    /// while a client stops before resetting. Pass false to keep the info panel showing.
    /// </summary>
    public static void DisconnectLobby(bool setNetworkConnectionInfoPanelNull = true)
    {
        if (!SteamManager.Initialized)
        {
            return;
        }

        if (NTSettings.IsServer())
        {
            SteamMatchmaking.LeaveLobby(SteamLobbyID);

            if (setNetworkConnectionInfoPanelNull)
            {
                MainManager.UIManager.UINetworkConnectInfoPanelScript.SetNull();
            }
            ResetToNull();
            MainManager.NetworkMainManager.TryStopHostSteam();
        }
        else
        {
            SteamMatchmaking.LeaveLobby(SteamLobbyID);
            MainManager.NetworkMainManager.TryStopClientSteam();

            if (setNetworkConnectionInfoPanelNull)
            {
                MainManager.UIManager.UINetworkConnectInfoPanelScript.SetNull();
            }
            ResetToNull();
        }

        Log.Writeln(Log.STEAM, "You leaved the lobby!");
    }

    /// <summary>
    /// Uses the stored SteamLobbyID, so a lobby must already be held.
    /// </summary>
    public static void InviteToLobby(STUser stUser)
    {
        Log.Writeln(Log.STEAM, "You invited " + stUser.Name + " to the lobby");

        SteamMatchmaking.InviteUserToLobby(SteamLobbyID, stUser.CSteamID);

    }

    /// <summary>
    /// Joins the stored SteamLobbyID, so callers set it first; the outcome arrives in OnLobbyEnter.
    /// </summary>
    public static void JoinLobby()
    {
        UINetworkConnectInfoPanelScript.SetPanelTryConnect();
        SteamMatchmaking.JoinLobby(SteamLobbyID);
        SetConnectionState(CONNECTION_STATE.WAIT);
    }






    /// <summary>
    /// Every state change passes through here, so the Steam and network panels are rebuilt to match
    /// it.
    /// </summary>
    private static void SetConnectionState(CONNECTION_STATE connectionState)
    {
        ConnectionState = connectionState;

        ReInitUI();
    }

    private static void ReInitUI()
    {
        MainManager.UIManager.UIMainPanelScript.UINetworkPanelScript.UINetworkSteamPanelScript.ReInit();
        MainManager.UIManager.UIMainPanelScript.UINetworkPanelScript.ReInit();
    }

    private static void ReInitConnectionFailOnEnterLobby(EChatRoomEnterResponse reason)
    {
        UINetworkConnectInfoPanelScript.SetPanelSteamFailOnEnterLobby(reason);
    }

    private static void ReInitConnectionFailOnP2PSessionRequestTimeExpired()
    {
        UINetworkConnectInfoPanelScript.SetPanelSteamFailOnP2PSessionRequestTimeExpired();
    }
}
