/*
 * Runs the step-by-step handshake that creates a new world or loads a saved one across server and
 * clients, plus the lobby updates that come before it. The server coroutines CreateWorldServer and
 * LoadWorldServer broadcast a CLIENT_CREATE_STATE or CLIENT_LOAD_STATE step, then poll every
 * pooled NTClient each frame until all of them report the matching DONE step. The client
 * coroutines wait for their own MainNTClient state to reach the next step, do the local work, and
 * report back with SendMsgToHost. Each coroutine runs inside RunThrowingIterator, so an exception
 * in any nested step reaches StartFailProtocalClient or StartFailProtocalExit.
 * UpdateNetworkMainLoadManager starts the server protocol once the ready flags have held through a
 * cool-down, and it throttles terrain-map and start-position messages while players are still in
 * the lobby.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class NetworkMainLoadManager : MonoBehaviour
{
    /// <summary>
    /// Steps of the create handshake, in protocol order. The server sends the plain steps
    /// (SYNC_TIME, LOAD_WORLD, INIT_START_VALUES, START_GAME) and waits for each client to report
    /// the matching _DONE step. START_DATA_CLIENT_WAITING_DONE is set by the server itself when a
    /// client's last start-info message arrives.
    /// </summary>
    public enum CLIENT_CREATE_STATE
    {
        NULL,
        START_DATA_CLIENT_WAITING_DONE,
        START_DATA_CLIENTS_SEND_DONE,
        SYNC_TIME,
        SYNC_TIME_DONE,
        LOAD_WORLD,
        LOAD_WORLD_DONE,
        INIT_START_VALUES,
        INIT_START_VALUES_DONE,
        START_GAME,
        START_GAME_DONE
    }

    /// <summary>
    /// Steps of the load handshake, in protocol order. Compared with CLIENT_CREATE_STATE it adds
    /// transfer of the save file (SEND_LOAD_FILE) and a separate shader warm-up step. The server
    /// waits for every client to reach each _DONE value before it broadcasts the next step.
    /// </summary>
    public enum CLIENT_LOAD_STATE
    {
        NULL,
        SYNC_START_PARAMS,
        SYNC_START_PARAMS_DONE,
        SYNC_TIME,
        SYNC_TIME_DONE,
        SEND_LOAD_FILE,
        SEND_LOAD_FILE_DONE,
        LOAD_WORLD,
        LOAD_WORLD_DONE,
        INIT_START_VALUES,
        INIT_START_VALUES_DONE,
        WARMUP_SHADERS,
        WARMUP_SHADERS_DONE,
        START_GAME,
        START_GAME_DONE
    }


    /// <summary>
    /// References set by Init; the start-info handlers use NetworkMainServer and NetworkMainClient
    /// directly, so Init must run before any protocol message arrives.
    /// </summary>
    public NetworkMainServer NetworkMainServer;
    public NetworkMainClient NetworkMainClient;
    public NetworkMsgManager NetworkMsgManager;

    //create
    public bool AreAllClientsReadyCreate = false;
    //load
    public bool AreAllClientsReadyLoad = false;
    //connect
    public bool AreAllClientsReadyNetwork = false;
    //timer
    SyncTimerCoolDown syncTimerCDStartGame = new SyncTimerCoolDown(NTSettings.TIME_CLIENTS_START);


    /// <summary>
    /// The server and client protocol iterators and their RunThrowingIterator wrappers, kept so
    /// KillAll can stop them. Only the wrappers are handed to StartCoroutine.
    /// </summary>
    public IEnumerator CoroutineServer;
    public IEnumerator CoroutineClient;
    public IEnumerator CoroutineServerErr;
    public IEnumerator CoroutineClientErr;

    public IEnumerator CoroutineExitErr;
    public IEnumerator CoroutineExit;

    /// <summary>
    /// Moves the save file in packages. On the server it is the sender (SetUpSender, SendData per
    /// index); on a client it collects packages (ReceiveData) until IsDone, then Data holds the
    /// whole file.
    /// </summary>
    public NTLargeDataController NTLargeDataControllerLoad = new NTLargeDataController();
    /// <summary>
    /// Server-to-clients sequence IDs: the server draws an ID for each terrain-map and start-info
    /// message, and the receiving client passes that ID to Execute on this same controller.
    /// </summary>
    public NTSequenzedControllerNormal NTSequenzControllerLoad = new NTSequenzedControllerNormal();

    /// <summary>
    /// Client-to-server sequence IDs for this client's start-info messages. The server handles them
    /// with the sending client's own NTSequenzedControllerStartInfos, not with this field.
    /// </summary>
    public NTSequenzedControllerNormal NTSequenzedControllerStartInfos = new NTSequenzedControllerNormal();

    //NEW GAME UPDATES
    private SyncTimerCoolDown ntTimerCDUpdateTerrain = new SyncTimerCoolDown(1f);
    /// <summary>
    /// Set from outside when the lobby terrain map changes. UpdateTerrainMapUpdates sends the map
    /// once the one-second cool-down has run while the flag stays set.
    /// </summary>
    public bool isTerrainChanged = false;
    public NTLastUpdateController ntLastUpdateControllerTerrain = new NTLastUpdateController();

    /// <summary>
    /// Start-position requests are sent at most once every 0.15 s of this cool-down, and only while
    /// no earlier request is still unanswered.
    /// </summary>
    private SyncTimerCoolDown ntTimerCDUpdatePosition = new SyncTimerCoolDown(0.15f);
    private bool isPositionChanged = false;
    /// <summary>
    /// True from sending a start-position request until the server's echo for MAIN_OWNER_ID comes
    /// back, which keeps at most one request in flight.
    /// </summary>
    private bool isWaitForAnswerPosition = false;

    public NTLastUpdateController ntLastUpdateControllerPosition = new NTLastUpdateController();

    /// <summary>
    /// Stores the three collaborators and clears the large-data controller. Unlike ResetToNull, it
    /// leaves the ready flags, the sequence controllers and the lobby update state as they are.
    /// </summary>
    public void Init(NetworkMainServer networkMainServer, NetworkMainClient networkMainClient, NetworkMsgManager networkMsgManager)
    {
        NetworkMainServer = networkMainServer;
        NetworkMainClient = networkMainClient;
        NetworkMsgManager = networkMsgManager;
        NTLargeDataControllerLoad.ResetToNull();
    }

    /// <summary>
    /// Returns every flag, sequence controller and lobby update timer to its start, so the next
    /// create or load starts without counters or ready flags left over from an earlier run.
    /// </summary>
    public void ResetToNull()
    {
        AreAllClientsReadyCreate = false;
        AreAllClientsReadyLoad = false;
        AreAllClientsReadyNetwork = false;
        NTLargeDataControllerLoad.ResetToNull();
        NTSequenzControllerLoad.ResetToNull();
        NTSequenzedControllerStartInfos.ResetToNull();
        ResetNewWorldTerrainUpdatesToNull();
    }

    /**
     * UPDATE TIMER FOR LOADING FROM MAIN-MENU
     */

    public void UpdateNetworkMainLoadManager()
    {
        // The lobby terrain and position updates run before the disconnect check below, so they
        // keep running even while the network is blocked by a disconnect.
        if (NTSettings.IsAnyConnected())
        {
            UpdateTerrainMapUpdates();
            UpdateStartPositionUpdates();
        }

        // While a disconnect blocks the network, the start timer is left as it is: it is neither
        // advanced nor reset.
        if(NTSettings.IS_NETWORK_BLOCKED_BY_DISCONNECT)
        {
            return;
        }

        // Connecting menu: once AreAllClientsReadyNetwork holds through the whole cool-down, the
        // connection menu is finished. Any frame without it puts the timer back to its start with
        // SetMin.
        if (NTSettings.IS_IN_CONNECTING_MENU && NTSettings.IsAnyConnected())
        {
            if (!AreAllClientsReadyNetwork)
            {
                // Called on every frame the readiness is missing, so the cool-down is only counted
                // over frames where readiness holds without a break.
                syncTimerCDStartGame.SetMin();
            }
            else
            {
                syncTimerCDStartGame.UpdateAsync();

                // CheckWithReset both reports that the cool-down ran out and restarts it, so
                // StartConnectionMenuFinish runs once per elapsed cool-down, not on every frame.
                if (syncTimerCDStartGame.CheckWithReset())
                {
                    MainManager.NetworkMainManager.NetworkClientManager.StartConnectionMenuFinish();
                }
            }
        }
        else if ((AreAllClientsReadyCreate || AreAllClientsReadyLoad) && (!NTSettings.IS_LOADING_GAME_SERVER && !NTSettings.IS_SCENE_LOADED))
        {
            // Create or load start: one ready flag must be set, and no server load may be running
            // and no scene loaded. StartCreateWorldProtocolServer and StartLoadWorldProtocolServer
            // set IS_LOADING_GAME_SERVER, so this branch cannot fire again while a protocol is
            // running.
            syncTimerCDStartGame.UpdateAsync();
            if (syncTimerCDStartGame.CheckWithReset())
            {
                // The create/load choice is read before TryStartHostSinglePlayer runs. Create wins
                // when both flags are set.
                bool isCreate = AreAllClientsReadyCreate;
                if (NTSettings.IsSinglePlayer())
                {
                    MainManager.NetworkMainManager.TryStartHostSinglePlayer();
                    // If starting the single-player host leaves the network blocked, the timer is
                    // reset and no protocol starts. A later frame can try again once the block
                    // clears.
                    if(NTSettings.IS_NETWORK_BLOCKED_BY_DISCONNECT)
                    {
                        syncTimerCDStartGame.SetMin();
                        return;
                    }
                }
                if (isCreate)
                {
                    StartCreateWorldProtocolServer();
                }
                else
                {
                    StartLoadWorldProtocolServer();
                }
            }
        }
        else
        {
            syncTimerCDStartGame.SetMin();
        } 
    }


    /**
     * These functions have to be called, if all ready flags should be changed
     * SinglePlayer only
     */
    public void ChangeReadyCreateSinglePlayer()
    {
        // Toggles rather than sets, so calling it twice returns to the original state. Both ready
        // panels are refreshed, whichever one is showing.
        AreAllClientsReadyCreate = !AreAllClientsReadyCreate;
        MainManager.UIManager.UIMainPanelScript.UINewGamePanelScript.UINewGameReadyPanelScript.UpdateFromNTClients();
        MainManager.UIManager.UIMainPanelScript.UISaveLoadPanelScript.UISaveLoadReadyPanelScript.UpdateFromNTClients();
    }

    /**
     * SinglePlayer only
     */
    public void ChangeReadyLoadSinglePlayer()
    {
        AreAllClientsReadyLoad = !AreAllClientsReadyLoad;
        MainManager.UIManager.UIMainPanelScript.UINewGamePanelScript.UINewGameReadyPanelScript.UpdateFromNTClients();
        MainManager.UIManager.UIMainPanelScript.UISaveLoadPanelScript.UISaveLoadReadyPanelScript.UpdateFromNTClients();
    }

    //THIS CALLS THE SERVER-PROTOCAL AND CLIENT-PROTOCALS
    public void StartCreateWorldProtocolServer()
    {
        // Set before the coroutine starts so UpdateNetworkMainLoadManager stops trying to start it
        // again. CreateWorldServer clears it only after its last step succeeds.
        NTSettings.IS_LOADING_GAME_SERVER = true;
        CoroutineServer = CreateWorldServer();
        CoroutineServerErr = RunThrowingIterator(CoroutineServer, StartFailProtocalClient);
        StartCoroutine(CoroutineServerErr);
    }

    /// <summary>
    /// Server side of world creation. Each step broadcasts a state or data and then yields one
    /// frame at a time until CheckAllClientCreateStates sees every pooled client, the host's own
    /// included, at the awaited value. A client that never reports stalls the coroutine here, since
    /// no step has a timeout.
    /// </summary>
    public IEnumerator CreateWorldServer()
    {
        //Init
        ResetAllClientCreateStatesServer();

        //Sending common World-Infos
        NetworkMsgManager.SendMsgToAllClients(new NTMS_NTMLMClientCreateStart()
        {
            NTS_TerrainMap = TerrainMapManager.ConvertToNTS()
        });
        
        //Waiting for other clients who has received World-Infos
        while (!CheckAllClientCreateStates(CLIENT_CREATE_STATE.START_DATA_CLIENT_WAITING_DONE))
        {
            // Clients reach this state through OnNTMC_LoadSendStartInfosAction when the client's
            // IsFinished message arrives, not through a state-change message.
            yield return null;
        }

        //Sending start-Infos of NPCS
        SendWorldCreateStartInfosServer();

        //Waiting for other clients who has received ItemUnits, NPCs and Animals
        while (!CheckAllClientCreateStates(CLIENT_CREATE_STATE.START_DATA_CLIENTS_SEND_DONE))
        {
            yield return null;
        }

        //Trigger Timer-Sync
        NetworkMsgManager.SendMsgToAllClients(new NTMS_NTMLMClientCreateStateChange()
        {
            ClientCreateState = CLIENT_CREATE_STATE.SYNC_TIME
        });
        // The time sync starts on the server right after SYNC_TIME is broadcast. The wait below
        // needs each client at SYNC_TIME_DONE.
        NTTimeManager.NTSyncAlwaysTimesServerStart();

        //Waiting for other clients who sent ready for sync timers
        while (!CheckAllClientCreateStates(CLIENT_CREATE_STATE.SYNC_TIME_DONE))
        {
            yield return null;
        }

        //Worldgeneration and Reinit_Managers
        NetworkMsgManager.SendMsgToAllClients(new NTMS_NTMLMClientCreateStateChange()
        {
            ClientCreateState = CLIENT_CREATE_STATE.LOAD_WORLD
        });

        //Waiting for other clients who are ready generating the world
        while (!CheckAllClientCreateStates(CLIENT_CREATE_STATE.LOAD_WORLD_DONE))
        {
            yield return null;
        }

        //start files for terrain and creatures
        NetworkMsgManager.SendMsgToAllClients(new NTMS_NTMLMClientCreateStateChange()
        {
            ClientCreateState = CLIENT_CREATE_STATE.INIT_START_VALUES
        });

        while (!CheckAllClientCreateStates(CLIENT_CREATE_STATE.INIT_START_VALUES_DONE))
        {
            yield return null;
        }

        //waiting for start
        NetworkMsgManager.SendMsgToAllClients(new NTMS_NTMLMClientCreateStateChange()
        {
            ClientCreateState = CLIENT_CREATE_STATE.START_GAME
        });

        while (!CheckAllClientCreateStates(CLIENT_CREATE_STATE.START_GAME_DONE))
        {
            yield return null;
        }

        NTSettings.IS_LOADING_GAME_SERVER = false;

        yield break;
    }

    /// <summary>
    /// Requires exact equality for every client, so a client that already moved on to a later step
    /// also keeps this false. With an empty pool it returns true at once.
    /// </summary>
    bool CheckAllClientCreateStates(CLIENT_CREATE_STATE clientCreateState)
    {
        foreach (KeyValuePair<int, NTClient> ntClient in MainManager.NetworkMainManager.NetworkMainServer.NTClientPool.NTClients)
        {
            if (ntClient.Value.ClientWorldCreateState != clientCreateState) { return false; }
        }
        return true;
    }

    /// <summary>
    /// Clears both handshake states and the save-file send index for every pooled client. It runs
    /// at the start of each server protocol, so states left from an earlier run cannot satisfy a
    /// wait early.
    /// </summary>
    void ResetAllClientCreateStatesServer()
    {
        foreach (KeyValuePair<int, NTClient> ntClient in MainManager.NetworkMainManager.NetworkMainServer.NTClientPool.NTClients)
        {
            ntClient.Value.ClientWorldCreateState = CLIENT_CREATE_STATE.NULL;
            ntClient.Value.ClientWorldLoadState = CLIENT_LOAD_STATE.NULL;
            ntClient.Value.LoadFileSendIndex = 0;
        }
    }

    public void StartCreateWorldProtocolClient()
    {
        NTSettings.IS_LOADING_GAME_CLIENT = true;
        CoroutineClient = CreateWorldClient();
        CoroutineClientErr = RunThrowingIterator(CoroutineClient, StartFailProtocalClient);
        StartCoroutine(CoroutineClientErr);
    }

    /// <summary>
    /// Client side of world creation, run on every client, the host included. It shows the loading
    /// screen, sends its start infos to the server, waits for each step the server broadcasts,
    /// generates the world from the shared seed, spawns every owner's start creatures and items,
    /// and reports each _DONE step. The game counts as loaded (IS_SCENE_LOADED) only after the
    /// loading screen has closed.
    /// </summary>
    public IEnumerator CreateWorldClient()
    {
        NTSettings.IS_SCENE_EXIT = false;

        MainManager.UIManager.UILoadingScreenPanelScript.SetUpLoadBorders(0, 1);

        // Resetting the local state first means a step left from an earlier run cannot end the
        // waits below early.
        MainManager.NetworkMainManager.NetworkMainClient.NTClientPool.MainNTClient.ClientWorldCreateState = CLIENT_CREATE_STATE.NULL;
        MainManager.UIManager.BlockUI(true);

        InitStartValues();

        MainManager.UIManager.UILoadingScreenPanelScript.UpdateTextt("Initializing...", 0f);
        Log.Writeln(Log.INFO, "CreateWorld: Start");

        // A nested IEnumerator: RunThrowingIterator drives it in place, so this coroutine resumes
        // only once the loading screen has reached its LOADINIG state.
        yield return StartLoadScreen();

        MainManager.UIManager.UINetworkReadyInfoPanelScript.SetNull();
        MainManager.UIManager.UILoadingScreenPanelScript.UpdateRotation = true;
        MainManager.UIManager.UILoadingScreenPanelScript.SetLoadBarColor(true);

        //Inform other clients (through server) that client is ready
        NetworkMsgManager.SendMsgToHost(new NTMC_NTMLMClientCreateStateChange()
        {
            ClientCreateState = CLIENT_CREATE_STATE.SYNC_TIME_DONE
        });

        // Sends this player's science fields, start position, NPCs, pets and items to the server
        // in sequenced pieces. The server collects them until the piece marked IsFinished arrives.
        SendWorldCreateStartInfosClient();

        MainManager.UIManager.UILoadingScreenPanelScript.UpdateTextt("Sync Start Values");
        Log.Writeln(Log.INFO, "CreateWorld: SyncStartValues");

        //wait for actions of other clients
        while (!CheckMyClientCreateState(CLIENT_CREATE_STATE.SYNC_TIME))
        {
            yield return null;
        }

        MainManager.UIManager.UILoadingScreenPanelScript.UpdateTextt("Sync Timers");
        Log.Writeln(Log.INFO, "CreateWorld: SyncTimers");

        //wait for actions of other clients
        while (!CheckMyClientCreateState(CLIENT_CREATE_STATE.LOAD_WORLD))
        {
            yield return null;
        }

        // Just before this, UnityEngine.Random is seeded with TerrainMapManager.RANDOMSEED, so the
        // managers and world generation below start from that random state on each client that
        // holds the seed.
        Log.Writeln(Log.INFO, "CreateWorld: CreateWorld");

        //World Init
        UnityEngine.Random.InitState(TerrainMapManager.RANDOMSEED);
        TRandom.ResetDebugCounter();
        NTIdentityManager.ReInit(new Vector3Int(TerrainMapManager.TerrainMap.Width, 64, TerrainMapManager.TerrainMap.Height));
        NTTimeManager.ReInitNTTimeManager(360000L, 0);
        // InitManagers runs before ScienceManager.InitCreate and ReInitScienceIDs, so the science
        // fields that each owner sent in its start infos are unlocked on freshly initialised
        // managers.
        MainManager.InitManagers(TerrainMapManager.RANDOMSEED);

        MainManager.ScienceManager.InitCreate();
        ReInitScienceIDs();

        // World creation is itself a coroutine. The NT players are created only after it has
        // finished, and the save-file selection is cleared because a new world has no save file
        // yet.
        yield return MainManager.TerrainManager.CreateWorld();
        MainManager.NetworkMainManager.NetworkPlayerManager.CreateNTPlayers();
        SaveAndLoadManager.SelectSaveFile(null);

        if (NTSettings.IsSinglePlayer())
        {
            MainManager.UIManager.UILoadingScreenPanelScript.UpdateTextt("Finishing last parts");
        }
        else
        {
            MainManager.UIManager.UILoadingScreenPanelScript.UpdateTextt("Waiting for other players loading");
        }


        // Stays true from the LOAD_WORLD_DONE report until INIT_START_VALUES arrives.
        // SpawnStartThingsClient sets and clears the flag again around each owner's item spawns.
        NTSettings.IS_LOADING_ITEMS = true;

        //Inform other clients (through server) that client is ready
        NetworkMsgManager.SendMsgToHost(new NTMC_NTMLMClientCreateStateChange()
        {
            ClientCreateState = CLIENT_CREATE_STATE.LOAD_WORLD_DONE
        });

        Log.Writeln(Log.INFO, "CreateWorld: WaitForStartValues");

        //wait for start-files and start
        while (!CheckMyClientCreateState(CLIENT_CREATE_STATE.INIT_START_VALUES))
        {
            yield return null;
        }

        Log.Writeln(Log.INFO, "CreateWorld: InitStartValues");

        NTSettings.IS_LOADING_ITEMS = false;

        MainManager.FinishLoading();

        // FinishLoading does not leave MainPlayer set right away in every case, so this polls once
        // per frame. The camera and the spawning below need the main player to exist.
        while (MainManager.MainPlayer == null)

        { yield return null; }

        TerrainMapManager.CreateMainCamera();

        MainManager.UIManager.UILoadingScreenPanelScript.UpdateTextt("Spawn colonists & items");
        // Creatures and items for every owner in NpcMainManager.ClientStartInfos are spawned here
        // on each client, not only this client's own.
        SpawnStartThingsClient();

        AIPlayerManager.ReInitAfterNewGame();

        MainManager.UIManager.UILoadingScreenPanelScript.UpdateTextt("Finished");

        //Inform other clients (through server) that client is ready
        NetworkMsgManager.SendMsgToHost(new NTMC_NTMLMClientCreateStateChange()
        {
            ClientCreateState = CLIENT_CREATE_STATE.INIT_START_VALUES_DONE
        });

        Log.Writeln(Log.INFO, "CreateWorld: Warmup Shaders");
        // One frame is yielded after the warm-up before the coroutine goes on to wait for
        // START_GAME.
        Shader.WarmupAllShaders();
        yield return null;


        Log.Writeln(Log.INFO, "CreateWorld: WaitingForStart");

        //wait for start
        while (!CheckMyClientCreateState(CLIENT_CREATE_STATE.START_GAME))
        {
            yield return null;
        }

        Log.Writeln(Log.INFO, "CreateWorld: Start");

        //Make clean initial transparent layer
        TransparentLayerManager.Clear();
        // The transparent layer is cleared and set to its maximum cave value before
        // InitManagersAfter, so the game starts with a known layer state.
        TransparentLayerManager.SetCaveTransparentLayer(TransparentLayerManager.CAVE_TRANSPARENT_LAYER_MAX);

        MainManager.InitManagersAfter();

        NpcTraitManager.MakeNpcActionAfterNewWorldCreated(NTTimeManager.NTTimeGame);

        ItemExplorationManager.UpdateUIs();

        LoadAfterManager.TryReInitNewGame();

        // A full collection runs here, while the loading screen still covers the game, after the
        // large allocations of world creation.
        GC.Collect();
        GC.WaitForPendingFinalizers();

        MainManager.UIManager.UITopMainPanelScript.ActivateTutorialPanelOnStart();

        MainManager.UIManager.ResetAfterGameStarted();

        MainManager.UIManager.UILoadingScreenPanelScript.UpdateRotation = false;

        yield return FinishLoadScreen();

        MainManager.UIManager.BlockUI(false);

        // From here on, UpdateNetworkMainLoadManager's start branch and UpdateTerrainMapUpdates
        // both stop acting, because both check IS_SCENE_LOADED.
        NTSettings.IS_SCENE_LOADED = true;

        MainManager.WeatherManager.BackroundMusicManager.StartOnGameStarts();

        NetworkMsgManager.SendMsgToHost(new NTMC_NTMLMClientCreateStateChange()
        {
            ClientCreateState = CLIENT_CREATE_STATE.START_GAME_DONE
        });
        // Cleared only after START_GAME_DONE has been sent; the server's own flag clears once
        // every client has reported it.
        NTSettings.IS_LOADING_GAME_CLIENT = false;
        yield break;
    }

    public bool CheckMyClientCreateState(CLIENT_CREATE_STATE clientCreateState)
    {
        return MainManager.NetworkMainManager.NetworkMainClient.NTClientPool.MainNTClient.ClientWorldCreateState == clientCreateState;
    }


    public void StartLoadWorldProtocolServer()
    {
        NTSettings.IS_LOADING_GAME_SERVER = true;
        CoroutineServer = LoadWorldServer();
        CoroutineServerErr = RunThrowingIterator(CoroutineServer, StartFailProtocalClient);
        StartCoroutine(CoroutineServerErr);
    }

    /// <summary>
    /// Server side of loading a save file. It broadcasts the save header, the large-data head sized
    /// from FileSizeC and the owner-ID mappings, and then runs the time sync. It streams the file
    /// to every other client while loading it locally, and finally steps all clients through world
    /// load, start values, shader warm-up and game start.
    /// </summary>
    public IEnumerator LoadWorldServer()
    {
        MainManager.UIManager.UILoadingScreenPanelScript.SetUpLoadBorders(0, 1);

        ResetAllClientCreateStatesServer();

        //Sending common World-Infos
        NetworkMsgManager.SendMsgToAllClients(new NTMS_NTMLMClientLoadStart()
        {
            NTS_LoadNTSettings = new NTS_LoadNTSettings()
            {
                NTIdentityID = SaveAndLoadManager.CurrentSaveFileInfo.SaveHead.SaveNTSettings.NTIdentityID,
                WorldName = SaveAndLoadManager.CurrentSaveFileInfo.SaveHead.WorldName
            },
            NTS_LargeDataHead = NTLargeDataControllerLoad.CreateHead((int)SaveAndLoadManager.CurrentSaveFileInfo.SaveHead.FileSizeC),
            NTS_LoadOwnerIDMappers = CreateNTSLoadOwnerIDMappers(),
            SaveFileVersion = SaveAndLoadManager.CurrentSaveFileInfo.SaveHead.Version,
        });

        //Waiting for other clients who has received World-Infos
        while (!CheckAllClientLoadStates(CLIENT_LOAD_STATE.SYNC_START_PARAMS_DONE))
        {
            yield return null;
        }

        //Trigger Timer-Sync
        NetworkMsgManager.SendMsgToAllClients(new NTMS_NTMLMClientLoadStateChange()
        {
            ClientLoadState = CLIENT_LOAD_STATE.SYNC_TIME
        });
        NTTimeManager.NTSyncAlwaysTimesServerStart();

        //Waiting for other clients who sent ready for sync timers
        while (!CheckAllClientLoadStates(CLIENT_LOAD_STATE.SYNC_TIME_DONE))
        {
            yield return null;
        }


        //Send Save-File
        NetworkMsgManager.SendMsgToAllClients(new NTMS_NTMLMClientLoadStateChange()
        {
            ClientLoadState = CLIENT_LOAD_STATE.SEND_LOAD_FILE
        });

        // The raw bytes go to the sender, and the host then loads its own copy through
        // LoadSaveFile. LoadWorldClient skips the receive wait when NTSettings.IsServer(), so the
        // host never takes part in the transfer.
        byte[] data = SaveAndLoadManager.LoadSaveFileAsData();
        NTLargeDataControllerLoad.SetUpSender(data);
        // Sends the first ten packages to each other client without waiting. Later packages go out
        // only against credits counted by OnNextLoadData.
        SendFirstLoadFiles();

        SaveAndLoadManager.LoadSaveFile();
        bool sendFinished = false;
        // One send round per frame. The loop ends when every client except the host reports
        // SEND_LOAD_FILE_DONE; with no other clients it ends after the first pass and shows 100%.
        while (!sendFinished)
        {
            float factor = 1;
            SendLoadDatas();
            sendFinished = CheckLoadFiles(ref factor);

            // factor is the smallest send progress over the other clients, so the bar follows the
            // slowest one. For example, clients at 0.4 and 0.7 show "Send save file 40%".
            MainManager.UIManager.UILoadingScreenPanelScript.UpdateTextt("Send save file " + (int)(factor * 100) + "%", factor);

            yield return null;
        }

        MainManager.UIManager.UILoadingScreenPanelScript.UpdateTextt("Send save file finished - waiting for other players receiving save file", 1);

        // This wait also includes the host's own client entry, which reports SEND_LOAD_FILE_DONE
        // from LoadWorldClient.
        while (!CheckAllClientLoadStates(CLIENT_LOAD_STATE.SEND_LOAD_FILE_DONE))
        {
            yield return null;
        }

        //Continue with world-loading and init managers
        NetworkMsgManager.SendMsgToAllClients(new NTMS_NTMLMClientLoadStateChange()
        {
            ClientLoadState = CLIENT_LOAD_STATE.LOAD_WORLD
        });
        //Waiting for other clients who are ready generating the world
        while (!CheckAllClientLoadStates(CLIENT_LOAD_STATE.LOAD_WORLD_DONE))
        {
            yield return null;
        }

        NetworkMsgManager.SendMsgToAllClients(new NTMS_NTMLMClientLoadStateChange()
        {
            ClientLoadState = CLIENT_LOAD_STATE.INIT_START_VALUES
        });
        while (!CheckAllClientLoadStates(CLIENT_LOAD_STATE.INIT_START_VALUES_DONE))
        {
            yield return null;
        }

        NetworkMsgManager.SendMsgToAllClients(new NTMS_NTMLMClientLoadStateChange()
        {
            ClientLoadState = CLIENT_LOAD_STATE.WARMUP_SHADERS
        });
        while (!CheckAllClientLoadStates(CLIENT_LOAD_STATE.WARMUP_SHADERS_DONE))
        {
            yield return null;
        }

        NetworkMsgManager.SendMsgToAllClients(new NTMS_NTMLMClientLoadStateChange()
        {
            ClientLoadState = CLIENT_LOAD_STATE.START_GAME
        });
        while (!CheckAllClientLoadStates(CLIENT_LOAD_STATE.START_GAME_DONE))
        {
            yield return null;
        }

        NTSettings.IS_LOADING_GAME_SERVER = false;

        yield break;
    }

    /// <summary>
    /// Skips the host's own client. Each other client gets packages 0 to 9 and ends with
    /// LoadFileSendIndex 10. ResetAllClientCreateStatesServer must have set the index to 0 first.
    /// </summary>
    public void SendFirstLoadFiles()
    {
        foreach (KeyValuePair<int, NTClient> ntClient in MainManager.NetworkMainManager.NetworkMainServer.NTClientPool.NTClients)
        {
            if (ntClient.Value != MainManager.NetworkMainManager.NetworkMainServer.NTClientPool.MainNTClient)
            {
                // The fixed count of ten is sent without checking IsPackageToSend.
                for (int i = 0; i < 10; i++)
                {
                    NTLargeDataControllerLoad.SendData(ntClient.Value.LoadFileSendIndex, ntClient.Value.NetworkConnection);
                    ntClient.Value.LoadFileSendIndex++;
                }
            }
        }
    }

    /// <summary>
    /// Adds one send credit to each pooled client whose ID matches; SendLoadDatas spends one credit
    /// per frame for each client.
    /// </summary>
    public void OnNextLoadData(int clientID)
    {
        foreach (KeyValuePair<int, NTClient> ntClient in MainManager.NetworkMainManager.NetworkMainServer.NTClientPool.NTClients)
        {
            if (ntClient.Value.ID == clientID)
            {
                ntClient.Value.LoadRequiredCount++;
            }
        }
    }

    /// <summary>
    /// Runs once per frame during the transfer. For each client except the host it first counts
    /// down any pause; otherwise it spends one credit and sends the next package if one is left. A
    /// credit is spent even when no package is left to send.
    /// </summary>
    void SendLoadDatas()
    {
        foreach (KeyValuePair<int, NTClient> ntClient in MainManager.NetworkMainManager.NetworkMainServer.NTClientPool.NTClients)
        {
            if (ntClient.Value != MainManager.NetworkMainManager.NetworkMainServer.NTClientPool.MainNTClient)
            {
                // While paused, the client is skipped whole and its credits are kept for later.
                if (ntClient.Value.LoadWaitFrames != 0)
                {
                    Log.Writeln("InWaitFrames " + ntClient.Value.LoadWaitFrames);
                    ntClient.Value.LoadWaitFrames--;
                    continue;
                }

                if (ntClient.Value.LoadRequiredCount != 0)
                {
                    ntClient.Value.LoadRequiredCount--;

                    if (NTLargeDataControllerLoad.IsPackageToSend(ntClient.Value.LoadFileSendIndex))
                    {
                        NTLargeDataControllerLoad.SendData(ntClient.Value.LoadFileSendIndex, ntClient.Value.NetworkConnection);
                        ntClient.Value.LoadFileSendIndex++;

                        // After every 150th package (index 150, 300, …) the client is paused for
                        // 45 frames. Example: the package with index 149 is sent, the index
                        // becomes 150, and the next 45 calls only count down.
                        if (ntClient.Value.LoadFileSendIndex != 0 && ((ntClient.Value.LoadFileSendIndex % 150) == 0))
                        {
                            ntClient.Value.LoadWaitFrames = 45;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Returns true only when every client except the host reports SEND_LOAD_FILE_DONE, and lowers
    /// factor to the smallest send factor found. The caller must pass in 1.
    /// </summary>
    bool CheckLoadFiles(ref float factor)
    {
        bool isFinished = true;
        foreach (KeyValuePair<int, NTClient> ntClient in MainManager.NetworkMainManager.NetworkMainServer.NTClientPool.NTClients)
        {
            if (ntClient.Value != MainManager.NetworkMainManager.NetworkMainServer.NTClientPool.MainNTClient)
            {
                if (ntClient.Value.ClientWorldLoadState != CLIENT_LOAD_STATE.SEND_LOAD_FILE_DONE)
                {
                    isFinished = false;
                }

                // The send factor comes from the number of packages handed to that client so far,
                // not from what the client has confirmed.
                float newfactor = NTLargeDataControllerLoad.GetSendFactor(ntClient.Value.LoadFileSendIndex);
                if (newfactor < factor)
                {
                    factor = newfactor;
                }
            }
        }
        return isFinished;
    }

    /// <summary>
    /// Builds one mapper for each player in the save header, copying the pairs with the same index
    /// from NTSettings.LoadOwnerIDMapperController. That controller must hold at least as many
    /// entries as SaveNTPlayers, or the indexing throws and the load fails.
    /// </summary>
    NTS_LoadOwnerIDMappersB CreateNTSLoadOwnerIDMappers()
    {
        NTS_LoadOwnerIDMappersB result;
        result = new NTS_LoadOwnerIDMappersB();
        result.NTS_LoadOwnerIDMappers = new NTS_LoadOwnerIDMapper[SaveAndLoadManager.CurrentSaveFileInfo.SaveHead.SaveNTPlayers.Length];
        for (int i = 0; i < SaveAndLoadManager.CurrentSaveFileInfo.SaveHead.SaveNTPlayers.Length; i++)
        {
            result.NTS_LoadOwnerIDMappers[i].LoadOwnerID = NTSettings.LoadOwnerIDMapperController.LoadNetworkOwnerMappers[i].LoadOwnerID;
            result.NTS_LoadOwnerIDMappers[i].MappedOwnerID = NTSettings.LoadOwnerIDMapperController.LoadNetworkOwnerMappers[i].MappedOwnerID;
        }
        return result;
    }

    /// <summary>
    /// Same rule as CheckAllClientCreateStates: exact equality for every pooled client, and true
    /// for an empty pool.
    /// </summary>
    bool CheckAllClientLoadStates(CLIENT_LOAD_STATE clientLoadState)
    {
        foreach (KeyValuePair<int, NTClient> ntClient in MainManager.NetworkMainManager.NetworkMainServer.NTClientPool.NTClients)
        {
            if (ntClient.Value.ClientWorldLoadState != clientLoadState) { return false; }
        }
        return true;
    }

    public void StartLoadWorldProtocolClient()
    {
        NTSettings.IS_LOADING_GAME_CLIENT = true;
        CoroutineClient = LoadWorldClient();
        CoroutineClientErr = RunThrowingIterator(CoroutineClient, StartFailProtocalClient);
        StartCoroutine(CoroutineClientErr);
    }

    /// <summary>
    /// Client side of loading a save file, run on every client, the host included. A non-host
    /// client receives the save file package by package, then every client rebuilds the world and
    /// the player data from SaveAndLoadManager.CurrentSaveData. After each local stage it reports
    /// the matching _DONE state and waits for the server's next step.
    /// </summary>
    public IEnumerator LoadWorldClient()
    {
        NTSettings.IS_SCENE_EXIT = false;

        NTSettings.ResetLoading();
        MainManager.NetworkMainManager.NetworkMainClient.NTClientPool.MainNTClient.ClientWorldLoadState = CLIENT_LOAD_STATE.NULL;
        MainManager.UIManager.BlockUI(true);

        InitStartValues();

        MainManager.UIManager.UILoadingScreenPanelScript.SetUpLoadBorders(0, 1);

        MainManager.UIManager.UILoadingScreenPanelScript.UpdateTextt("Initializing...", 0f);

        yield return StartLoadScreen();

        MainManager.UIManager.UINetworkReadyInfoPanelScript.SetNull();
        MainManager.UIManager.UILoadingScreenPanelScript.UpdateRotation = true;
        MainManager.UIManager.UILoadingScreenPanelScript.SetLoadBarColor(false);

        //Inform other clients (through server) that client is ready
        NetworkMsgManager.SendMsgToHost(new NTMC_NTMLMClientLoadStateChange()
        {
            ClientLoadState = CLIENT_LOAD_STATE.SYNC_START_PARAMS_DONE
        });

        //wait for actions of other clients
        while (!CheckMyClientLoadState(CLIENT_LOAD_STATE.SYNC_TIME))
        {
            yield return null;
        }

        MainManager.UIManager.UILoadingScreenPanelScript.UpdateTextt("Sync Timers", 0);

        //wait for actions of other clients
        while (!CheckMyClientLoadState(CLIENT_LOAD_STATE.SEND_LOAD_FILE))
        {
            yield return null;
        }
        // Only non-host clients receive the file; the host has already loaded its copy in
        // LoadWorldServer.
        if (!NTSettings.IsServer())
        {
            while (!NTLargeDataControllerLoad.IsDone())
            {
                float factor = NTLargeDataControllerLoad.GetReceivedFactor();

                // PackagesReceived is shown plus one, so the text counts the package being waited
                // for. For example, "[4/20]" after three packages have arrived.
                MainManager.UIManager.UILoadingScreenPanelScript.UpdateTextt("Receive save file [" + (NTLargeDataControllerLoad.PackagesReceived + 1) + "/" + NTLargeDataControllerLoad.PackageCount + "] " + (int)(factor * 100) + "%", factor);
                yield return null;
            }

            MainManager.UIManager.UILoadingScreenPanelScript.UpdateTextt("Waiting for other players receiving save file", 1);
            yield return null;

            // The loaded data is kept in SaveAndLoadManager.CurrentSaveData, which every later
            // step of this coroutine reads.
            SaveAndLoadManager.LoadFromData(NTLargeDataControllerLoad.Data);
        }

        //Inform other clients (through server) that client is ready
        NetworkMsgManager.SendMsgToHost(new NTMC_NTMLMClientLoadStateChange()
        {
            ClientLoadState = CLIENT_LOAD_STATE.SEND_LOAD_FILE_DONE
        });

        //wait for actions of other clients
        while (!CheckMyClientLoadState(CLIENT_LOAD_STATE.LOAD_WORLD))
        {
            yield return null;
        }

        MainManager.UIManager.UILoadingScreenPanelScript.UpdateTextt("Load world...");
        yield return null;

        MainManager.UIManager.UILoadingScreenPanelScript.SetLoadBarColor(true);


        //World Init
        NTIdentityManager.Load(SaveAndLoadManager.CurrentSaveData.SaveTerrain.TerrainBlocksSize);
        // Game time and played time come from the save. InitManagers runs after the identity and
        // time setup and before the terrain loads.
        NTTimeManager.ReInitNTTimeManager(SaveAndLoadManager.CurrentSaveData.SaveGeneralProperties.NTTimeGame, SaveAndLoadManager.CurrentSaveData.SaveGeneralProperties.NTTimePlayed);
        MainManager.InitManagers(TerrainMapManager.RANDOMSEED);
        yield return MainManager.TerrainManager.LoadWorld();
        // The TRandom.InitState and RestoreState calls enclose LoadFunctions.LoadWorld, which runs
        // after the terrain coroutine has finished.
        TRandom.InitState(TerrainMapManager.RANDOMSEED);
        LoadFunctions.LoadWorld(SaveAndLoadManager.CurrentSaveData);
        TRandom.RestoreState();
        // The terrain chunks are rebuilt here after loading the world, and again after
        // AfterLoadAction further down.
        TerrainMeshChunkRecreator.ExecuteTerrainChunkRecreation();

        MainManager.NetworkMainManager.NetworkPlayerManager.CreateNTPlayers();

        MainManager.UIManager.ResetAfterLoadGame();

        if (NTSettings.IsSinglePlayer())
        {
            MainManager.UIManager.UILoadingScreenPanelScript.UpdateTextt("Finishing loading world...");
        }
        else
        {
            MainManager.UIManager.UILoadingScreenPanelScript.UpdateTextt("Waiting for other players... (load world)");
        }

        //Inform other clients (through server) that client is ready
        NetworkMsgManager.SendMsgToHost(new NTMC_NTMLMClientLoadStateChange()
        {
            ClientLoadState = CLIENT_LOAD_STATE.LOAD_WORLD_DONE
        });

        //wait for actions of other clients
        while (!CheckMyClientLoadState(CLIENT_LOAD_STATE.INIT_START_VALUES))
        {
            yield return null;
        }

        MainManager.UIManager.UILoadingScreenPanelScript.UpdateTextt("Init start values...");
        yield return null;

        MainManager.FinishLoading();

        // Polls once per frame until FinishLoading has produced the main player. The player
        // containers are loaded into MainPlayer below.
        while (MainManager.MainPlayer == null)
        { yield return null; }

        yield return null;

        LoadFunctions.LoadScienceSystem(SaveAndLoadManager.CurrentSaveData);

        yield return null;

        LoadFunctions.LoadSavePlayerContainers(SaveAndLoadManager.CurrentSaveData, MainManager.MainPlayer);

        yield return LoadFunctions.LoadWorldAfterMainPlayer(SaveAndLoadManager.CurrentSaveData);

        LoadFunctions.LoadSaveGeneralPropertiesAfterAll(SaveAndLoadManager.CurrentSaveData);

        yield return null;

        AIPlayerManager.ReInitAfterLoad();

        yield return null;

        AfterLoadAction();

        // The second chunk rebuild follows the main-player and science loading steps, so the
        // chunks reflect everything loaded up to this point.
        TerrainMeshChunkRecreator.ExecuteTerrainChunkRecreation();

        if (NTSettings.IsSinglePlayer())
        {
            MainManager.UIManager.UILoadingScreenPanelScript.UpdateTextt("Finishing init start values...");
        }
        else
        {
            MainManager.UIManager.UILoadingScreenPanelScript.UpdateTextt("Waiting for other players... (init start values)");
        }

        //Inform other clients (through server) that client is ready
        NetworkMsgManager.SendMsgToHost(new NTMC_NTMLMClientLoadStateChange()
        {
            ClientLoadState = CLIENT_LOAD_STATE.INIT_START_VALUES_DONE
        });

        //wait for start
        while (!CheckMyClientLoadState(CLIENT_LOAD_STATE.WARMUP_SHADERS))
        {
            yield return null;
        }

        MainManager.UIManager.UILoadingScreenPanelScript.UpdateTextt("Warmup shaders...");
        Log.Writeln(Log.INFO, "CreateWorld: Warmup Shaders");
        yield return null;

        // The warm-up runs only after the server's WARMUP_SHADERS step. WARMUP_SHADERS_DONE is
        // reported after the collection that follows.
        Shader.WarmupAllShaders();
        yield return null;

        GC.Collect();
        GC.WaitForPendingFinalizers();

        if (NTSettings.IsSinglePlayer())
        {
            MainManager.UIManager.UILoadingScreenPanelScript.UpdateTextt("Finishing warmup shaders...");
        }
        else
        {
            MainManager.UIManager.UILoadingScreenPanelScript.UpdateTextt("Waiting for other players... (warmup shaders)");
        }

        //Inform other clients (through server) that client is ready
        NetworkMsgManager.SendMsgToHost(new NTMC_NTMLMClientLoadStateChange()
        {
            ClientLoadState = CLIENT_LOAD_STATE.WARMUP_SHADERS_DONE
        });

        //wait for start
        while (!CheckMyClientLoadState(CLIENT_LOAD_STATE.START_GAME))
        {
            yield return null;
        }

        MainManager.UIManager.UILoadingScreenPanelScript.UpdateTextt("Finished...");
        yield return null;

        MainManager.InitManagersAfter();
        MainManager.UIManager.UITutorialPanelScript.SetNull();

        MainManager.UIManager.ResetAfterGameStarted();

        ItemExplorationManager.UpdateUIs();

        // The after-load fixes get the version of the loaded save file, then creature jobs are
        // checked against item containers.
        LoadAfterManager.TryReInitAfterLoad(SaveAndLoadManager.CurrentSaveFileVersion);
        LoadFunctions.TryKillCreatureJobsAfterLoadIfItemContainersInvalid();


        MainManager.UIManager.UILoadingScreenPanelScript.UpdateRotation = false;

        yield return FinishLoadScreen();

        MainManager.UIManager.BlockUI(false);

        NTSettings.IS_SCENE_LOADED = true;

        MainManager.WeatherManager.BackroundMusicManager.StartOnGameStarts();

        NetworkMsgManager.SendMsgToHost(new NTMC_NTMLMClientLoadStateChange()
        {
            ClientLoadState = CLIENT_LOAD_STATE.START_GAME_DONE
        });
        NTSettings.IS_LOADING_GAME_CLIENT = false;
        yield break;
    }

    void AfterLoadAction()
    {
        MainManager.ScienceManager.ReInitUI(NTSettings.MAIN_OWNER_ID);
    }

    /// <summary>
    /// Client-side receive path for one package. Once it is stored, if the controller is waiting
    /// for another package, the client asks for more with SendNextLoadData.
    /// </summary>
    public void OnLoadDataReceive(NTS_LargeDataData nts)
    {
        Log.Writeln("Got data [" + (NTLargeDataControllerLoad.PackagesReceived + 1) + "/" + NTLargeDataControllerLoad.PackageCount + "]");
        NTLargeDataControllerLoad.ReceiveData(nts);
        if (NTLargeDataControllerLoad.IsWaitingForRecievePackage())
        {
            MainManager.NetworkMainManager.NetworkMainClient.SendNextLoadData();
        }
    }

    public bool CheckMyClientLoadState(CLIENT_LOAD_STATE clientLoadState)
    {
        return MainManager.NetworkMainManager.NetworkMainClient.NTClientPool.MainNTClient.ClientWorldLoadState == clientLoadState;
    }

    /// <summary>
    /// Same wrapper as the load protocols, but any exception goes to StartFailProtocalExit, which
    /// shows a fatal panel and throws again.
    /// </summary>
    public void StartExitCoroutine()
    {
        CoroutineExit = ExitGame();
        CoroutineExitErr = RunThrowingIterator(CoroutineExit, StartFailProtocalExit);
        StartCoroutine(CoroutineExitErr);
    }

    /// <summary>
    /// Tears the world down behind the exit screen. IS_SCENE_LOADED is cleared first and
    /// IS_SCENE_EXIT stays true until the exit screen has closed. The UI switches to the main menu
    /// before the screen closes, so the menu appears as it lifts.
    /// </summary>
    public IEnumerator ExitGame()
    {
        NTSettings.IS_SCENE_LOADED = false;
        NTSettings.IS_SCENE_EXIT = true;
        MainManager.UIManager.BlockUI(true);

        yield return StartExitScreen();

        yield return DestroyWorld();

        AudioManager.StartBGMusicMainMenu();
        MainManager.UIManager.SetUIMode(UIManager.UIMODE.MAIN);
        MainManager.UIManager.UIMainPanelScript.SetMainMenuMode(UIMainPanelScript.MAIN_MENU_MODE.MAIN_MENU);

        yield return FinishExitScreen();

        MainManager.UIManager.BlockUI(false);
        NTSettings.IS_SCENE_EXIT = false;
        yield break;
    }

    /// <summary>
    /// Called at the start of both client protocols, before the loading screen opens, to switch the
    /// UI to main mode and reset it.
    /// </summary>
    public void InitStartValues()
    {
        MainManager.UIManager.SetUIMode(UIManager.UIMODE.MAIN);
        MainManager.UIManager.ResetToStart();
    }

    /// <summary>
    /// Switches the main panel back first, then waits for MainManager.DestroyWorld and runs a full
    /// collection. The final yield adds one more frame before ExitGame continues.
    /// </summary>
    public IEnumerator DestroyWorld()
    {
        Log.Writeln(Log.INFO, "DestroyWorld");

        MainManager.UIManager.UIMainPanelScript.SetMain();

        yield return MainManager.DestroyWorld();

        GC.Collect();
        GC.WaitForPendingFinalizers();

        yield return null;
    }

    //LOAD EXIT SCREEN
    public IEnumerator StartLoadScreen()
    {
        // The first frame is skipped, then the screen is started and polled each frame until it
        // reports LOADINIG. If that state never comes, the calling protocol waits here for good.
        yield return null;

        MainManager.UIManager.UILoadingScreenPanelScript.StartLoadScreen();

        //Wait till load-Screen started
        while (MainManager.UIManager.UILoadingScreenPanelScript.LoadState != UILoadingScreenPanelScript.LOAD_STATE.LOADINIG)
        {
            yield return null;
        }

        yield break;
    }

    public IEnumerator FinishLoadScreen()
    {
        // The screen is asked to finish, then polled until LoadState returns to NULL, so callers
        // only go on once the screen is gone.
        yield return null;

        MainManager.UIManager.UILoadingScreenPanelScript.FinishLoadScreen();

        //Wait till load is finished
        while (MainManager.UIManager.UILoadingScreenPanelScript.LoadState != UILoadingScreenPanelScript.LOAD_STATE.NULL)
        {
            yield return null;
        }

        yield break;
    }

    public IEnumerator StartExitScreen()
    {
        // Same pattern as StartLoadScreen, for the exit screen's ExitState.
        yield return null;
        MainManager.UIManager.UILoadingScreenPanelScript.StartExitScreen();

        //Wait till load-Screen started
        while (MainManager.UIManager.UILoadingScreenPanelScript.ExitState != UILoadingScreenPanelScript.EXIT_STATE.LOADINIG)
        {
            yield return null;
        }

        yield break;
    }

    public IEnumerator FinishExitScreen()
    {
        // Waits until the exit screen reports ExitState NULL again.
        yield return null;

        MainManager.UIManager.UILoadingScreenPanelScript.FinishExitScreen();

        //Wait till load is finished
        while (MainManager.UIManager.UILoadingScreenPanelScript.ExitState != UILoadingScreenPanelScript.EXIT_STATE.NULL)
        {
            yield return null;
        }

        yield break;
    }


    //EXCEPTION HANDLING
    public static IEnumerator RunThrowingIterator(IEnumerator enumerator, Action<Exception> done)
    {
        // Drives a coroutine and every IEnumerator it yields with one explicit stack, so all
        // nested steps run inside this one wrapper and an exception from any depth is caught here.
        // Example: CreateWorldClient yields StartLoadScreen(); that iterator is pushed, its null
        // yields go on to Unity, and when it ends it is popped and CreateWorldClient resumes.
        var stack = new Stack();
        stack.Push(enumerator);
        while (stack.Count > 0)
        {
            var currentEnumerator = (IEnumerator)stack.Peek();
            // C# does not allow yield return inside a try block that has a catch clause, so the
            // value is saved here and yielded after the try.
            object currentYieldedObject;
            try
            {
                if (!currentEnumerator.MoveNext())
                {
                    stack.Pop();
                    continue;
                }
                currentYieldedObject = currentEnumerator.Current;
            }
            catch (Exception ex)
            {
                // The exception ends the whole chain. The iterators left on the stack are not
                // resumed.
                done(ex);
                yield break;
            }
            // Only IEnumerator values are driven here. Everything else, such as null or a wait
            // object, is yielded to Unity unchanged.
            if (currentYieldedObject is IEnumerator)
            {
                stack.Push(currentYieldedObject);
            }
            else
            {
                yield return currentYieldedObject;
            }
        }
        // The callback gets null on normal completion. Both fail handlers do nothing for null.
        done(null);
    }

    /// <summary>
    /// Stops every stored protocol iterator and wrapper that is not null. The fields keep their
    /// references afterwards.
    /// </summary>
    public void KillAll()
    {
        if (CoroutineServer != null)
        {
            StopCoroutine(CoroutineServer);
        }
        if (CoroutineServerErr != null)
        {
            StopCoroutine(CoroutineServerErr);
        }

        if (CoroutineClient != null)
        {
            StopCoroutine(CoroutineClient);
        }
        if (CoroutineClientErr != null)
        {
            StopCoroutine(CoroutineClientErr);
        }
        if (CoroutineExit != null)
        {
            StopCoroutine(CoroutineExit);
        }
        if (CoroutineExitErr != null)
        {
            StopCoroutine(CoroutineExitErr);
        }
    }


    /// <summary>
    /// Logs the message and stack trace, shows the error on the connect-info panel, and forces an
    /// exit from the game. It is called for failures in both server and client create and load
    /// protocols.
    /// </summary>
    void StartFailProtocalClient(Exception e)
    {
        if (e != null)
        {
            Log.Writeln(Log.ERROR, "ERROR in Loading:" + e.Message);
            Log.Writeln(Log.ERROR, "StackTrace:\n" + e.StackTrace);
            UINetworkConnectInfoPanelScript.SetPanelErrorOccuredInLoadingScreen(e.Message);
            MainManager.ForceExitGame();
        }
    }

    void StartFailProtocalExit(Exception e)
    {
        if (e != null)
        {
            Log.Writeln(Log.ERROR, "ERROR in Loading:" + e.Message);
            Log.Writeln(Log.ERROR, "StackTrace:\n" + e.StackTrace);
            UINetworkConnectInfoPanelScript.SetPanelErrorOccuredFatal(e.Message);
            // Throwing again from inside RunThrowingIterator makes the wrapper's own MoveNext
            // fail, so the error reaches Unity's coroutine runner after the message and stack
            // trace have been logged.
            throw e;

        }
    }

    /**
     * Sequenced Messaging stuff
     * Client Side
     */

    public void SendWorldCreateStartInfosClient()
    {
        /**
         * ScienceFields
         * ItemUnits
         * StartPosition
         */
        List<int> scienceFields = NpcMainManager.StartScienceFields;

        // Each list is split by GetSplitList into pieces, and each piece becomes one message
        // below. The first message carries only the science fields and start position, with empty
        // lists.
        List<NTS_NpcInitInfosSequenz> ntsNpcInitInfosSequenz = NTS_NpcInitInfosSequenz.GetSplitList(new NTS_NpcInitInfosSequenz()
        {
            NTS_NpcInitInfos = NpcMainManager.GetNTS_NpcInitInfos()
        });
        List<NTS_PetInitInfoSequenz> ntsPetInitInfoSequenz = NTS_PetInitInfoSequenz.GetSplitList(new NTS_PetInitInfoSequenz()
        {
            NTS_AnimalInitInfos = NpcMainManager.GetNTS_AnimalInitInfos()
        });
        List<NTS_ItemUnitSequenz> ntsItemUnitSequenz = NTS_ItemUnitSequenz.GetSplitList(new NTS_ItemUnitSequenz()
        {
            NTS_ItemUnits = NpcMainManager.GetNTS_ItemUnits()
        });


        // Every message draws a new ID from NTSequenzedControllerStartInfos in send order: the
        // header, then NPC, pet and item pieces.
        NetworkMsgManager.SendMsgToHost(new NTMC_LoadSendStartInfos()
        {
            SequenzID = NTSequenzedControllerStartInfos.CreateSequenzID(),
            ScienceFields = scienceFields.ToArray(),
            StartPosition = TerrainMapManager.START_POSITION_MAINPLAYER,
            NTS_NpcInitInfosSequenz = new NTS_NpcInitInfosSequenz()
            {
                NTS_NpcInitInfos = new NTS_NpcInitInfo[0],
            },
            NTS_PetInitInfoSequenz = new NTS_PetInitInfoSequenz()
            {
                NTS_AnimalInitInfos = new NTS_AnimalInitInfo[0],
            },
            NTS_ItemUnitSequenz = new NTS_ItemUnitSequenz()
            {
                NTS_ItemUnits = new NTS_ItemUnitResource[0],
            },
            IsFinished = false
        });

        // Only the very last message carries IsFinished. NPC pieces close the sequence only when
        // there are no pet or item pieces, and pet pieces only when there are no item pieces.
        // Example: 2 NPC, 0 pet and 1 item piece give false, false, false, true. If all three
        // lists are empty, none of these messages is marked finished.
        bool onlyOnce = ntsPetInitInfoSequenz.Count == 0 && ntsItemUnitSequenz.Count == 0;
        bool ntsItemUnitSequenzIsZero = ntsItemUnitSequenz.Count == 0;
        for (
            int i = 0; i < ntsNpcInitInfosSequenz.Count; i++)
        {
            NetworkMsgManager.SendMsgToHost(new NTMC_LoadSendStartInfos()
            {
                SequenzID = NTSequenzedControllerStartInfos.CreateSequenzID(),
                ScienceFields = new int[0],
                StartPosition = TerrainMapManager.START_POSITION_MAINPLAYER,
                NTS_NpcInitInfosSequenz = ntsNpcInitInfosSequenz[i],
                NTS_PetInitInfoSequenz = new NTS_PetInitInfoSequenz()
                {
                    NTS_AnimalInitInfos = new NTS_AnimalInitInfo[0],
                },
                NTS_ItemUnitSequenz = new NTS_ItemUnitSequenz()
                {
                    NTS_ItemUnits = new NTS_ItemUnitResource[0],
                },
                IsFinished = onlyOnce ? (i == ntsNpcInitInfosSequenz.Count - 1) : false
            });
        }

        for (
            int i = 0; i < ntsPetInitInfoSequenz.Count; i++)
        {
            NetworkMsgManager.SendMsgToHost(new NTMC_LoadSendStartInfos()
            {
                SequenzID = NTSequenzedControllerStartInfos.CreateSequenzID(),
                ScienceFields = new int[0],
                StartPosition = TerrainMapManager.START_POSITION_MAINPLAYER,
                NTS_NpcInitInfosSequenz = new NTS_NpcInitInfosSequenz()
                {
                    NTS_NpcInitInfos = new NTS_NpcInitInfo[0],
                },
                NTS_PetInitInfoSequenz = ntsPetInitInfoSequenz[i],
                NTS_ItemUnitSequenz = new NTS_ItemUnitSequenz()
                {
                    NTS_ItemUnits = new NTS_ItemUnitResource[0],
                },
                IsFinished = ntsItemUnitSequenzIsZero ? (i == ntsPetInitInfoSequenz.Count - 1) : false
            });
        }

        for (int i = 0; i < ntsItemUnitSequenz.Count; i++)
        {
            NetworkMsgManager.SendMsgToHost(new NTMC_LoadSendStartInfos()
            {
                SequenzID = NTSequenzedControllerStartInfos.CreateSequenzID(),
                ScienceFields = new int[0],
                StartPosition = TerrainMapManager.START_POSITION_MAINPLAYER,
                NTS_NpcInitInfosSequenz = new NTS_NpcInitInfosSequenz()
                {
                    NTS_NpcInitInfos = new NTS_NpcInitInfo[0],
                },
                NTS_PetInitInfoSequenz = new NTS_PetInitInfoSequenz()
                {
                    NTS_AnimalInitInfos = new NTS_AnimalInitInfo[0],
                },
                NTS_ItemUnitSequenz = ntsItemUnitSequenz[i],
                IsFinished = (i == ntsItemUnitSequenz.Count - 1)
            });
        }
    }

    /// <summary>
    /// Hands the message to the sending client's own sequence controller, which later calls
    /// OnNTMC_LoadSendStartInfosAction with it.
    /// </summary>
    public void OnNTMC_LoadSendStartInfos(NTMC_LoadSendStartInfos ntMsg, NTMsgInfo msgInfo)
    {
        NTClient ntClient = NetworkMainServer.NTClientPool.GetClientByID(msgInfo.ID);
        ntClient.NTSequenzedControllerStartInfos.Execute(ntMsg.SequenzID, ntMsg, msgInfo, OnNTMC_LoadSendStartInfosAction);
    }

    /// <summary>
    /// Server-side collector: adds each piece's science fields, NPCs, animals and items to that
    /// client's NTClientDataServer. The IsFinished piece sets the client's create state, which the
    /// first wait in CreateWorldServer is watching.
    /// </summary>
    public void OnNTMC_LoadSendStartInfosAction(NTMessageBase msg, NTMsgInfo msgInfo)
    {
        NetworkMsgManager.PrintMsgLogServer(msgInfo);
        NTMC_LoadSendStartInfos ntMsg = (NTMC_LoadSendStartInfos)msg;
        NTClient ntClient = NetworkMainServer.NTClientPool.GetClientByID(msgInfo.ID);

        // The start position is multiplied by the terrain map width before it is stored. It is set
        // again from every piece, and every piece carries the same value.
        ntClient.NTClientDataServer.TerrainMapStartPosition = ntMsg.StartPosition * TerrainMapManager.TerrainMap.Width;

        for (int i = 0; i < ntMsg.ScienceFields.Length; i++)
            ntClient.NTClientDataServer.ScienceFields.Add(ntMsg.ScienceFields[i]);

        for (int i = 0; i < ntMsg.NTS_NpcInitInfosSequenz.NTS_NpcInitInfos.Length; i++)
            ntClient.NTClientDataServer.NTS_NpcInitInfos.Add(ntMsg.NTS_NpcInitInfosSequenz.NTS_NpcInitInfos[i]);

        for (int i = 0; i < ntMsg.NTS_PetInitInfoSequenz.NTS_AnimalInitInfos.Length; i++)
            ntClient.NTClientDataServer.NTS_AnimalInitInfos.Add(ntMsg.NTS_PetInitInfoSequenz.NTS_AnimalInitInfos[i]);

        for (int i = 0; i < ntMsg.NTS_ItemUnitSequenz.NTS_ItemUnits.Length; i++)
            ntClient.NTClientDataServer.NTS_ItemUnits.Add(ntMsg.NTS_ItemUnitSequenz.NTS_ItemUnits[i]);

        // Only the finished piece changes the create state; earlier pieces only add data.
        if (ntMsg.IsFinished)
        {
            ntClient.ClientWorldCreateState = CLIENT_CREATE_STATE.START_DATA_CLIENT_WAITING_DONE;
        }
    }

    /// <summary>
    /// For each pooled client in turn, broadcasts the current terrain map and then that client's
    /// collected start infos to all clients, with every message tagged with that client's ID as
    /// OwnerID. So every client ends up holding every owner's start data, and the terrain map is
    /// sent once for each pooled client.
    /// </summary>
    public void SendWorldCreateStartInfosServer()
    {
        foreach (KeyValuePair<int, NTClient> ntClient in NetworkMainServer.NTClientPool.NTClients)
        {
            NTClient ntClientItem = ntClient.Value;

            // Sequence IDs come from the shared NTSequenzControllerLoad, so they run on across all
            // owners in send order.
            NetworkMsgManager.SendMsgToAllClients(new NTMS_LoadSendTerrainMap()
            {
                SequenzID = NTSequenzControllerLoad.CreateSequenzID(),
                NTS_TerrainMap = TerrainMapManager.ConvertToNTS()
            });


            List<int> scienceFields = ntClientItem.NTClientDataServer.ScienceFields;

            List<NTS_NpcInitInfosSequenz> ntsNpcInitInfosSequenz = NTS_NpcInitInfosSequenz.GetSplitList(new NTS_NpcInitInfosSequenz()
            {
                NTS_NpcInitInfos = ntClientItem.NTClientDataServer.NTS_NpcInitInfos.ToArray()
            });
            List<NTS_PetInitInfoSequenz> ntsPetInitInfoSequenz = NTS_PetInitInfoSequenz.GetSplitList(new NTS_PetInitInfoSequenz()
            {
                NTS_AnimalInitInfos = ntClientItem.NTClientDataServer.NTS_AnimalInitInfos.ToArray()
            });
            List<NTS_ItemUnitSequenz> ntsItemUnitSequenz = NTS_ItemUnitSequenz.GetSplitList(new NTS_ItemUnitSequenz()
            {
                NTS_ItemUnits = ntClientItem.NTClientDataServer.NTS_ItemUnits.ToArray()
            });


            // A header message with the start position, tech-speed mode and science fields,
            // followed by the NPC, pet and item pieces under the same IsFinished rule as
            // SendWorldCreateStartInfosClient.
            NetworkMsgManager.SendMsgToAllClients(new NTMS_LoadSendStartInfos()
            {
                SequenzID = NTSequenzControllerLoad.CreateSequenzID(),
                StartPosition = ntClientItem.NTClientDataServer.TerrainMapStartPosition,
                TechSpeedMode = Settings.TECHSPEED_MODE,
                ScienceFields = scienceFields.ToArray(),
                NTS_NpcInitInfosSequenz = new NTS_NpcInitInfosSequenz()
                {
                    NTS_NpcInitInfos = new NTS_NpcInitInfo[0],
                },
                NTS_PetInitInfoSequenz = new NTS_PetInitInfoSequenz()
                {
                    NTS_AnimalInitInfos = new NTS_AnimalInitInfo[0],
                },
                NTS_ItemUnitSequenz = new NTS_ItemUnitSequenz()
                {
                    NTS_ItemUnits = new NTS_ItemUnitResource[0],
                },
                IsFinished = false,
                OwnerID = ntClientItem.ID
            });

            // IsFinished closes one owner's sequence, not the whole broadcast. A client therefore
            // sees one finished message per owner.
            bool onlyOnce = ntsPetInitInfoSequenz.Count == 0 && ntsItemUnitSequenz.Count == 0;
            bool ntsItemUnitSequenzIsZero = ntsItemUnitSequenz.Count == 0;
            for (
                int i = 0; i < ntsNpcInitInfosSequenz.Count; i++)
            {
                NetworkMsgManager.SendMsgToAllClients(new NTMS_LoadSendStartInfos()
                {
                    SequenzID = NTSequenzControllerLoad.CreateSequenzID(),
                    StartPosition = ntClientItem.NTClientDataServer.TerrainMapStartPosition,
                    TechSpeedMode = Settings.TECHSPEED_MODE,
                    ScienceFields = new int[0],
                    NTS_NpcInitInfosSequenz = ntsNpcInitInfosSequenz[i],
                    NTS_PetInitInfoSequenz = new NTS_PetInitInfoSequenz()
                    {
                        NTS_AnimalInitInfos = new NTS_AnimalInitInfo[0],
                    },
                    NTS_ItemUnitSequenz = new NTS_ItemUnitSequenz()
                    {
                        NTS_ItemUnits = new NTS_ItemUnitResource[0],
                    },
                    IsFinished = onlyOnce ? (i == ntsNpcInitInfosSequenz.Count - 1) : false,
                    OwnerID = ntClientItem.ID
                });
            }

            for (
                int i = 0; i < ntsPetInitInfoSequenz.Count; i++)
            {
                NetworkMsgManager.SendMsgToAllClients(new NTMS_LoadSendStartInfos()
                {
                    SequenzID = NTSequenzControllerLoad.CreateSequenzID(),
                    StartPosition = ntClientItem.NTClientDataServer.TerrainMapStartPosition,
                    TechSpeedMode = Settings.TECHSPEED_MODE,
                    ScienceFields = new int[0],
                    NTS_NpcInitInfosSequenz = new NTS_NpcInitInfosSequenz()
                    {
                        NTS_NpcInitInfos = new NTS_NpcInitInfo[0],
                    },
                    NTS_PetInitInfoSequenz = ntsPetInitInfoSequenz[i],
                    NTS_ItemUnitSequenz = new NTS_ItemUnitSequenz()
                    {
                        NTS_ItemUnits = new NTS_ItemUnitResource[0],
                    },
                    IsFinished = ntsItemUnitSequenzIsZero ? (i == ntsPetInitInfoSequenz.Count - 1) : false,
                    OwnerID = ntClientItem.ID
                });
            }

            for (int i = 0; i < ntsItemUnitSequenz.Count; i++)
            {
                NetworkMsgManager.SendMsgToAllClients(new NTMS_LoadSendStartInfos()
                {
                    SequenzID = NTSequenzControllerLoad.CreateSequenzID(),
                    StartPosition = ntClientItem.NTClientDataServer.TerrainMapStartPosition,
                    TechSpeedMode = Settings.TECHSPEED_MODE,
                    ScienceFields = new int[0],
                    NTS_NpcInitInfosSequenz = new NTS_NpcInitInfosSequenz()
                    {
                        NTS_NpcInitInfos = new NTS_NpcInitInfo[0],
                    },
                    NTS_PetInitInfoSequenz = new NTS_PetInitInfoSequenz()
                    {
                        NTS_AnimalInitInfos = new NTS_AnimalInitInfo[0],
                    },
                    NTS_ItemUnitSequenz = ntsItemUnitSequenz[i],
                    IsFinished = (i == ntsItemUnitSequenz.Count - 1),
                    OwnerID = ntClientItem.ID
                });
            }
        }
    }

    /// <summary>
    /// Terrain-map messages go through the same sequence controller as the start infos, so the two
    /// share one order.
    /// </summary>
    public void OnNTMS_LoadSendTerrainMap(NTMS_LoadSendTerrainMap ntMsg, NTMsgInfo msgInfo)
    {
        NTSequenzControllerLoad.Execute(ntMsg.SequenzID, ntMsg, msgInfo, OnNTMS_LoadSendTerrainMapAction);
    }

    public void OnNTMS_LoadSendTerrainMapAction(NTMessageBase msg, NTMsgInfo msgInfo)
    {
        NetworkMsgManager.PrintMsgLogClient(msgInfo);
        NTMS_LoadSendTerrainMap ntMsg = (NTMS_LoadSendTerrainMap)msg;

        TerrainMapManager.SetFromServerNTS(ntMsg.NTS_TerrainMap, true);
    }

    /// <summary>
    /// Client-side entry for a start-info piece; it is handled through NTSequenzControllerLoad like
    /// the terrain map.
    /// </summary>
    public void OnNTMS_LoadSendStartInfos(NTMS_LoadSendStartInfos ntMsg, NTMsgInfo msgInfo)
    {
        NTSequenzControllerLoad.Execute(ntMsg.SequenzID, ntMsg, msgInfo, OnNTMS_LoadSendStartInfosAction);
    }

    public void OnNTMS_LoadSendStartInfosAction(NTMessageBase msg, NTMsgInfo msgInfo)
    {
        NetworkMsgManager.PrintMsgLogClient(msgInfo);
        NTMS_LoadSendStartInfos ntMsg = (NTMS_LoadSendStartInfos)msg;

        // Each piece adds its data under ntMsg.OwnerID, and the start position and tech-speed mode
        // are applied again from every piece.
        NpcMainManager.AddStartPositionToClientStartInfos(ntMsg.StartPosition, ntMsg.OwnerID);

        Settings.SetTechSpeedMode(ntMsg.TechSpeedMode);

        for (int i = 0; i < ntMsg.ScienceFields.Length; i++)
            NpcMainManager.AddNpcInfosToClientStartInfos(ntMsg.ScienceFields[i], ntMsg.OwnerID);

        for (int i = 0; i < ntMsg.NTS_NpcInitInfosSequenz.NTS_NpcInitInfos.Length; i++)
            NpcMainManager.AddNpcInfosToClientStartInfos(NTS_NpcInitInfo.ConvertTo(ntMsg.NTS_NpcInitInfosSequenz.NTS_NpcInitInfos[i]), ntMsg.OwnerID);

        for (int i = 0; i < ntMsg.NTS_PetInitInfoSequenz.NTS_AnimalInitInfos.Length; i++)
            NpcMainManager.AddNpcInfosToClientStartInfos(NTS_AnimalInitInfo.ConvertTo(ntMsg.NTS_PetInitInfoSequenz.NTS_AnimalInitInfos[i]), ntMsg.OwnerID);

        for (int i = 0; i < ntMsg.NTS_ItemUnitSequenz.NTS_ItemUnits.Length; i++)
            NpcMainManager.AddItemInfosToClientStartInfos(NTS_ItemUnitResource.ConvertTo(ntMsg.NTS_ItemUnitSequenz.NTS_ItemUnits[i]), ntMsg.OwnerID);

        // Sent once for each owner's finished piece, so with three owners this client reports
        // START_DATA_CLIENTS_SEND_DONE three times. The last report leaves the server at that
        // state for this client.
        if (ntMsg.IsFinished)
        {
            NetworkMsgManager.SendMsgToHost(new NTMC_NTMLMClientCreateStateChange()
            {
                ClientCreateState = CLIENT_CREATE_STATE.START_DATA_CLIENTS_SEND_DONE
            });

        }
    }

    /// <summary>
    /// Unlocks, for every owner, the science IDs collected in its ClientStartInfo. It must run
    /// after InitManagers and ScienceManager.InitCreate in CreateWorldClient.
    /// </summary>
    void ReInitScienceIDs()
    {
        foreach (KeyValuePair<int, NpcMainManager.ClientStartInfo> kv in NpcMainManager.ClientStartInfos)
        {
            foreach (int scienceid in kv.Value.ScienceIDs)
            {
                MainManager.ScienceManager.UnlockScienceFieldStart(kv.Value.OwnerID, scienceid);
            }
        }
    }

    /// <summary>
    /// Spawns every owner's start items, then its NPCs and pets, around the owner's start position.
    /// Blocks are looked up at the fixed height index 40. spawnedOnTB is shared across owners, so
    /// creatures of two owners never take the same block from their walkable lists.
    /// </summary>
    void SpawnStartThingsClient()
    {
        foreach (KeyValuePair<int, NpcMainManager.ClientStartInfo> kv in NpcMainManager.ClientStartInfos)
        {
            Vector2Int startPosition = kv.Value.StartPosition;

            int x = startPosition.x;
            int z = startPosition.y;

            TerrainBlock tb = MainManager.TerrainManager.TerrainBlocks[x, 40, z];

            // Set around each owner's item spawns, which all use the same block at the start
            // position.
            NTSettings.IS_LOADING_ITEMS = true;
            foreach (ItemUnitResource itemUnit in kv.Value.ItemUnits)
            {
                ItemCreator.TrySpawnItemUnitLoadServer(itemUnit, tb, kv.Value.OwnerID);
            }
            NTSettings.IS_LOADING_ITEMS = false;
        }

        List<TerrainBlock> spawnedOnTB = new List<TerrainBlock>();

        foreach (KeyValuePair<int, NpcMainManager.ClientStartInfo> kv in NpcMainManager.ClientStartInfos)
        {
            Vector2Int startPosition = kv.Value.StartPosition;

            int x = startPosition.x;
            int z = startPosition.y;

            // Owners with no walkable block within radius 3 get no creatures at all; their items
            // were already spawned above.
            List<TerrainBlock> walkableTerrainBlocks = TF.GetWalkableTerrainBlockInRadius(MainManager.TerrainManager.TerrainBlocks[x, 40, z], 3);

            if (walkableTerrainBlocks.Count == 0)
            {
                continue;
            }

            // The fallback block is the walkable block found downward from the start, or else the
            // first one in the radius list. Creatures go there when the list runs out.
            TerrainBlock tbCenter = TF.GetWalkableTerrainBlockInYMinus(MainManager.TerrainManager.TerrainBlocks[x, 40, z]);
            if (tbCenter == null)
            {
                tbCenter = walkableTerrainBlocks[0];
            }

            //CREATURES

            List<Npc> spawnedNPCs = new List<Npc>();
            foreach (NpcInitInfo npcInitInfo in kv.Value.NpcInitInfos)
            { 
                TerrainBlock tb = tbCenter;

                for (int i = 0; i < walkableTerrainBlocks.Count; i++)
                {
                    TerrainBlock currentTB = walkableTerrainBlocks[i];
                    // The RemoveAt(i--) pair makes the loop always read index 0, so every block
                    // examined is removed whether it is used or skipped. Example: blocks [A, B, C]
                    // with a container on A: the first NPC takes B, the second takes C, and a pet
                    // after them gets the fallback block.
                    walkableTerrainBlocks.RemoveAt(i--);
                    //Check if already something spawned
                    if (spawnedOnTB.Contains(currentTB))
                    {
                        continue;
                    }
                    if (MainManager.ItemContainerManager.GetItemContainerAtTerrainBlock(currentTB) != null)
                    {
                        continue;
                    }
                    tb = currentTB;
                    spawnedOnTB.Add(currentTB);
                    break;
                }


                // Every NPC is created even when no free block was found; several can then share
                // the fallback block.
                Npc spawnedNPC = MainManager.NpcManager.CreateNpcOnStart(npcInitInfo, tb, 0, kv.Value.OwnerID, NTTimeManager.NTTimeGame);
                spawnedNPCs.Add(spawnedNPC);
            }

            // Pets take from the same list after the NPCs, so they get the blocks the NPCs did not
            // use.
            foreach (AnimalInitInfo animalInitInfo in kv.Value.AnimalInitInfos)
            {
                TerrainBlock tb = tbCenter;

                for (int i = 0; i < walkableTerrainBlocks.Count; i++)
                {
                    TerrainBlock currentTB = walkableTerrainBlocks[i];
                    walkableTerrainBlocks.RemoveAt(i--);
                    //Check if already something spawned
                    if (spawnedOnTB.Contains(currentTB))
                    {
                        continue;
                    }
                    if (MainManager.ItemContainerManager.GetItemContainerAtTerrainBlock(currentTB) != null)
                    {
                        continue;
                    }
                    tb = currentTB;
                    spawnedOnTB.Add(currentTB);
                    break;
                }

                AIControllerAnimalPet ACAP = AIAnimalManager.CreateAnimalPetStart(animalInitInfo, tb, 0, kv.Value.OwnerID, NTTimeManager.NTTimeGame);

                // CreatureOwnerID is read as an index into this owner's spawned NPCs, in spawn
                // order. Values outside 0 to count minus 1 leave the pet unlinked.
                if (ACAP != null && ACAP.Animal != null && animalInitInfo.CreatureOwnerID >= 0 && animalInitInfo.CreatureOwnerID < spawnedNPCs.Count)
                {
                    AITameManager.TryLinkAnimalOnStart(ACAP.Animal, spawnedNPCs[animalInitInfo.CreatureOwnerID]);
                }
            }


            // Only the local player's tutorial is started, and it is told whether that player has
            // any pets.
            if (kv.Key == NTSettings.MAIN_OWNER_ID)
            {
                TutorialManager.StartPetsTutorialInfo(kv.Value.AnimalInitInfos.Count > 0);
            }
        }

        NpcExpectationManager.SetAllNpcExpectationInfosStartNewGame();

        MoodManager.AddStartNewGameMoods();

        AIRelationShipManager.AddNpcReleationShipInfosAfterStartNewGame();
    }


    /// <summary>
    /// Server side: stores the reported step on the sending client's entry, replacing the step it
    /// held before. The waits in CreateWorldServer read this value.
    /// </summary>
    public void OnNTMC_NTMLMClientCreateStateChange(NTMC_NTMLMClientCreateStateChange ntMsg, NTMsgInfo msgInfo)
    {
        NetworkMsgManager.PrintMsgLogServer(msgInfo);
        NTClient ntClient = NetworkMainServer.NTClientPool.GetClientByID(msgInfo.ID);
        ntClient.ClientWorldCreateState = ntMsg.ClientCreateState;
    }
    /// <summary>
    /// The load-protocol counterpart, read by CheckAllClientLoadStates.
    /// </summary>
    public void OnNTMC_NTMLMClientLoadStateChange(NTMC_NTMLMClientLoadStateChange ntMsg, NTMsgInfo msgInfo)
    {
        NetworkMsgManager.PrintMsgLogServer(msgInfo);
        NTClient ntClient = NetworkMainServer.NTClientPool.GetClientByID(msgInfo.ID);
        ntClient.ClientWorldLoadState = ntMsg.ClientLoadState;
    }


    //NEW GAME UPDATE FUNCTIONS
    void ResetNewWorldTerrainUpdatesToNull()
    {
        // Returns both lobby update channels to their start: timers at their start values, no
        // pending change, no unanswered position request, and last-update controllers cleared.
        ntTimerCDUpdateTerrain.SetMin();
        ntLastUpdateControllerTerrain.ResetToNull();
        isTerrainChanged = false;

        ntTimerCDUpdatePosition.SetMin();
        isPositionChanged = false;
        isWaitForAnswerPosition = false;
        ntLastUpdateControllerPosition.ResetToNull();
    }

    /// <summary>
    /// Every peer lets the last-update controller try any pending terrain update. Only the server
    /// sends updates, and only in the lobby, while no load is running and no scene is loaded.
    /// </summary>
    public void UpdateTerrainMapUpdates()
    {
        ntLastUpdateControllerTerrain.TryExecute();

        if (!NTSettings.IsServer())
        {
            return;
        }
        if (NTSettings.IS_LOADING_GAME_SERVER)
        {
            return;
        }
        if (NTSettings.IS_SCENE_LOADED)
        {
            return;
        }

        // Changes made during the cool-down are merged into one send of the whole current map.
        if (!isTerrainChanged)
        {
            ntTimerCDUpdateTerrain.SetMin();
        }
        else
        {
            ntTimerCDUpdateTerrain.UpdateAsync();
            if (ntTimerCDUpdateTerrain.CheckWithReset())
            {
                isTerrainChanged = false;
                ntTimerCDUpdateTerrain.SetMin();

                // The whole map is sent, tagged with a new last-update ID, to every client except
                // the main one, which already holds this map.
                NTS_TerrainMap ntsTM = TerrainMapManager.ConvertToNTS();

                NetworkMsgManager.SendMsgToAllClientsExceptMain(new NTMS_NewGameTerrainMapUpdate()
                {
                    NTS_TerrainMap = ntsTM,
                    LastUpdateID = ntLastUpdateControllerTerrain.CreateLastUpdateID()
                });
            }
        }
    }

    /// <summary>
    /// Received maps go through ntLastUpdateControllerTerrain, which decides from LastUpdateID when
    /// the action runs.
    /// </summary>
    public void OnNTMS_NewGameTerrainMapUpdate(NTMS_NewGameTerrainMapUpdate ntMsg, NTMsgInfo msgInfo)
    {
        ntLastUpdateControllerTerrain.Execute(ntMsg.LastUpdateID, ntMsg, msgInfo, OnNTMS_NewGameTerrainMapUpdateAction);
    }

    public void OnNTMS_NewGameTerrainMapUpdateAction(NTMessageBase msg, NTMsgInfo msgInfo)
    {
        NetworkMsgManager.PrintMsgLogServer(msgInfo);
        NTMS_NewGameTerrainMapUpdate ntMsg = (NTMS_NewGameTerrainMapUpdate)msg;

        TerrainMapManager.SetFromServerNTS(ntMsg.NTS_TerrainMap, false);

        MainManager.UIManager.UIMainPanelScript.UINewGamePanelScript.UINewGameWorldPanelScript.UINewGameWorldTerrainMapPanelScript.ResetPositionTexts();
    }

    /// <summary>
    /// Marks that this player's start settings changed; UpdateStartPositionUpdates sends them after
    /// the cool-down.
    /// </summary>
    public void TriggerNewGameUpdate()
    {
        isPositionChanged = true;
    }

    /// <summary>
    /// Client side: sends the start position, difficulty, peace days and tech-speed mode to the
    /// server at most once every 0.15 s. No new request goes out until the answer to the last one
    /// is back. A change made during the wait stays flagged and is sent afterwards.
    /// </summary>
    public void UpdateStartPositionUpdates()
    {
        ntLastUpdateControllerPosition.TryExecute();

        // Waiting stops the cool-down from advancing; it runs again once
        // OnNTMS_NewGameStartPositionsUpdateAction clears the flag.
        if (isWaitForAnswerPosition)
        {
            return;
        }

        if (!isPositionChanged)
        {
            return;
        }

        ntTimerCDUpdatePosition.UpdateAsync();
        // The pending flag is cleared and the waiting flag set together, so a later
        // TriggerNewGameUpdate starts a new send cycle.
        if (ntTimerCDUpdatePosition.CheckWithReset())
        {
            isWaitForAnswerPosition = true;
            ntTimerCDUpdatePosition.SetMin();
            isPositionChanged = false;

            NetworkMsgManager.SendMsgToHost(new NTMC_NewGameStartPositionsUpdate()
            {
                NTS_NewGameStartPositionsUpdate = new NTS_NewGameStartPositionsUpdate()
                {
                    Position = TerrainMapManager.START_POSITION_MAINPLAYER,

                    OwnerID = NTSettings.MAIN_OWNER_ID,

                    Difficulty = (int)AIDifficultyManager.CURRRENT_DIFFICULTY,
                    PeaceDays = AIDifficultyManager.CURRENT_PEACETIME_DAYS,
                    TechSpeed = (byte)Settings.TECHSPEED_MODE
                }
            });
        }
    }

    /// <summary>
    /// Server side: stores the sender's start position as received, and then broadcasts it to every
    /// client with a new last-update ID.
    /// </summary>
    public void OnNTMC_NewGameStartPositionsUpdate(NTMC_NewGameStartPositionsUpdate ntMsg, NTMsgInfo msgInfo)
    {
        NetworkMsgManager.PrintMsgLogServer(msgInfo);

        //Set Start Position
        NTClient ntClient = NetworkMainServer.NTClientPool.GetClientByID(msgInfo.ID);
        ntClient.NTClientDataServer.TerrainMapStartPosition = ntMsg.NTS_NewGameStartPositionsUpdate.Position;

        //Send back.
        ntMsg.NTS_NewGameStartPositionsUpdate.OwnerID = msgInfo.ID;
        // The owner ID the client sent is replaced by the real sender ID, and IsHost is set when
        // that ID is MAIN_OWNER_ID.
        ntMsg.NTS_NewGameStartPositionsUpdate.IsHost = (NTSettings.MAIN_OWNER_ID == msgInfo.ID);

        NetworkMsgManager.SendMsgToAllClients(new NTMS_NewGameStartPositionsUpdate()
        {
            NTS_NewGameStartPositionsUpdate = ntMsg.NTS_NewGameStartPositionsUpdate,
            LastUpdateID = ntLastUpdateControllerPosition.CreateLastUpdateID()
        });
    }

    /// <summary>
    /// Echoes go through ntLastUpdateControllerPosition, which decides from LastUpdateID when the
    /// action runs.
    /// </summary>
    public void OnNTMS_NewGameStartPositionsUpdate(NTMS_NewGameStartPositionsUpdate ntMsg, NTMsgInfo msgInfo)
    {
        ntLastUpdateControllerPosition.Execute(ntMsg.LastUpdateID, ntMsg, msgInfo, OnNTMS_NewGameStartPositionsUpdateAction);
    }

    public void OnNTMS_NewGameStartPositionsUpdateAction(NTMessageBase msg, NTMsgInfo msgInfo)
    {
        NetworkMsgManager.PrintMsgLogServer(msgInfo);
        NTMS_NewGameStartPositionsUpdate ntMsg = (NTMS_NewGameStartPositionsUpdate)msg;

        // The echo of this player's own request is the answer UpdateStartPositionUpdates waits
        // for; it allows the next request.
        if (ntMsg.NTS_NewGameStartPositionsUpdate.OwnerID == NTSettings.MAIN_OWNER_ID)
        {
            isWaitForAnswerPosition = false;
        }

        //Update Start Position
        NTClient ntClient = NetworkMainClient.NTClientPool.GetClientByID(ntMsg.NTS_NewGameStartPositionsUpdate.OwnerID);
        // Every client stores each owner's start position in that client's data and refreshes the
        // new-game panel, so all lobbies show the same positions.
        ntClient.NTClientDataClient.TerrainMapStartPosition = ntMsg.NTS_NewGameStartPositionsUpdate.Position;
        MainManager.UIManager.UIMainPanelScript.UINewGamePanelScript.ResetStartValuesClient(ntMsg.NTS_NewGameStartPositionsUpdate);
    }
}
