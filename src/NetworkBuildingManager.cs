/*
 * Relays building placement between clients and the host in three steps for each kind of
 * component. A Send method converts local build info into a network payload and sends it to the
 * host, but only when the payload is not empty. The server handler checks and builds the payload,
 * stops if nothing is left, and otherwise rebroadcasts it with a new sequence ID to every client
 * except the main one. The client handler passes that message to the sequenced controller, which
 * later runs the matching Action method to build it locally. Init must run before any of this,
 * because every method uses the stored references.
 */
using UnityEngine;


public class NetworkBuildingManager : MonoBehaviour
{
    public NetworkMainServer NetworkMainServer;
    /// <summary>
    /// Set by Init. The client handlers read its sequenced controller, so it must not be null on
    /// clients.
    /// </summary>
    public NetworkMainClient NetworkMainClient;
    /// <summary>
    /// Set by Init and used for every send and log call, so every other method depends on Init
    /// having run first.
    /// </summary>
    public NetworkMsgManager NetworkMsgManager;

    public void Init(NetworkMainServer networkMainServer, NetworkMainClient networkMainClient, NetworkMsgManager networkMsgManager)
    {
        NetworkMainServer = networkMainServer;
        NetworkMainClient = networkMainClient;
        NetworkMsgManager = networkMsgManager;
    }

    // Foundation

    public void SendBuildBuildComponentPresFoundation(BuildFloorInfoTotal buildFoundationInfoTotal)
    {
        // Converting first and then testing IsEmpty means a request with nothing in it is never
        // sent to the host.
        NTS_BuildFloorInfoTotal nts = NTS_BuildFloorInfoTotal.ConvertFrom(buildFoundationInfoTotal);
        if (!nts.IsEmpty())
        {
            NetworkMsgManager.SendMsgToHost(new NTMC_BuildBuildComponentPresFoundation() { NTS_BuildFoundationInfoTotal = nts }, 0);
        }
    }

    /// <summary>
    /// Host path for foundations. The payload field is passed by ref into the server
    /// build-and-check call, so any entries that call removes or changes are gone from this message
    /// as well. The same message object then supplies the payload for the broadcast. Unlike the
    /// wall-style paths, no timestamp is set here.
    /// </summary>
    public void OnNTMC_BuildBuildComponentPresFoundation(NTMC_BuildBuildComponentPresFoundation ntMsg, NTMsgInfo msgInfo)    // Only Server
    {
        NetworkMsgManager.PrintMsgLogServer(msgInfo);

        MainManager.BuildingManager.BuildConstructionManager.BuildAndCheckFloorServer(ref ntMsg.NTS_BuildFoundationInfoTotal);

        // If the server call left nothing, the request ends here with no broadcast, so clients
        // never learn of it.
        if (ntMsg.NTS_BuildFoundationInfoTotal.IsEmpty())
        {
            return;
        }

        // The new sequence ID travels alongside the checked payload, and the client-side
        // controller keys its execution on it.
        NTMS_BuildBuildComponentPresFoundation S_ntMsg = new NTMS_BuildBuildComponentPresFoundation()
        {
            NTS_BuildFoundationInfoTotal = ntMsg.NTS_BuildFoundationInfoTotal,
            SequenzID = NTSequenzedControllerGeneral.CreateSequenzID()
        };
        // The main client is left out of the broadcast. This machine has already run the server
        // build above.
        NetworkMsgManager.SendMsgToAllClientsExceptMain(S_ntMsg, 0);
    }

    /// <summary>
    /// Nothing is built here. The message, its sequence ID and the matching Action method are
    /// handed to the controller together, and the build happens only when the controller invokes
    /// that method.
    /// </summary>
    public void OnNTMS_BuildBuildComponentPresFoundation(NTMS_BuildBuildComponentPresFoundation ntMsg, NTMsgInfo msgInfo)  // On Clients The Sequenzer handel the Execution
    {
        NetworkMainClient.NTSequenzedControllerGeneral.Execute(ntMsg.SequenzID, ntMsg, msgInfo, OnNTMS_BuildBuildComponentPresFoundationAction);
    }

    /// <summary>
    /// The cast back to the concrete message type relies on the controller passing back the same
    /// message it received. The client call then applies the payload as the server left it.
    /// </summary>
    public void OnNTMS_BuildBuildComponentPresFoundationAction(NTMessageBase ntMsg, NTMsgInfo msgInfo)  // After Sequencer Excetude give feedback here
    {
        NetworkMsgManager.PrintMsgLogClient(msgInfo);

        MainManager.BuildingManager.BuildConstructionManager.BuildAndCheckFloorClient(ref ((NTMS_BuildBuildComponentPresFoundation)ntMsg).NTS_BuildFoundationInfoTotal);
    }

    // Roof Intermediate Ceing

    public void SendBuildBuildComponentPresRoof(BuildRoofInfoTotal buildRoofInfoTotal)
    {
        // Same convert-and-skip-empty rule as foundations, applied to roof info.
        NTS_BuildRoofInfoTotal nts = NTS_BuildRoofInfoTotal.ConvertFrom(buildRoofInfoTotal);
        if (!nts.IsEmpty())
        {
            NetworkMsgManager.SendMsgToHost(new NTMC_BuildBuildComponentPresRoof() { NTS_BuildRoofInfoTotal = nts }, 0);
        }
    }

    /// <summary>
    /// Host path for roofs, shaped like the foundation path. One call with the payload by ref both
    /// checks and builds, and whatever remains is broadcast.
    /// </summary>
    public void OnNTMC_BuildBuildComponentPresRoof(NTMC_BuildBuildComponentPresRoof ntMsg, NTMsgInfo msgInfo)    // Only Server
    {
        NetworkMsgManager.PrintMsgLogServer(msgInfo);

        MainManager.BuildingManager.BuildConstructionManager.BuildAndCheckRoofServer(ref ntMsg.NTS_BuildRoofInfoTotal);

        // An empty result after the server check means there is nothing to forward.
        if (ntMsg.NTS_BuildRoofInfoTotal.IsEmpty())
        {
            return;
        }

        NTMS_BuildBuildComponentPresRoof S_ntMsg = new NTMS_BuildBuildComponentPresRoof()
        {
            NTS_BuildRoofInfoTotal = ntMsg.NTS_BuildRoofInfoTotal,
            SequenzID = NTSequenzedControllerGeneral.CreateSequenzID()
        };
        NetworkMsgManager.SendMsgToAllClientsExceptMain(S_ntMsg, 0);
    }

    public void OnNTMS_BuildBuildComponentPresRoof(NTMS_BuildBuildComponentPresRoof ntMsg, NTMsgInfo msgInfo)  // On Clients The Sequenzer handel the Execution
    {
        // The roof build is deferred to the sequenced controller, just like foundations.
        NetworkMainClient.NTSequenzedControllerGeneral.Execute(ntMsg.SequenzID, ntMsg, msgInfo, OnNTMS_BuildBuildComponentPresRoofAction);
    }

    public void OnNTMS_BuildBuildComponentPresRoofAction(NTMessageBase ntMsg, NTMsgInfo msgInfo)  // After Sequencer Excetude give feedback here
    {
        NetworkMsgManager.PrintMsgLogClient(msgInfo);

        // Applies the already-checked roof payload through the client-side build-and-check call.
        MainManager.BuildingManager.BuildConstructionManager.BuildAndCheckRoofClient(ref ((NTMS_BuildBuildComponentPresRoof)ntMsg).NTS_BuildRoofInfoTotal);
    }

    // Walls

    public void SendBuildBuildComponentPresWall(BuildWallInfoTotal buildWallInfoTotal)
    {
        // Wall info is converted first and sent only if the converted payload has content.
        NTS_BuildWallInfoTotal nts = NTS_BuildWallInfoTotal.ConvertFrom(buildWallInfoTotal);
        if (!nts.IsEmpty())
        {
            NetworkMsgManager.SendMsgToHost(new NTMC_BuildBuildComponentPresWall() { NTS_BuildWallInfoTotal = nts }, 0);
        }
    }

    /// <summary>
    /// From here on, validation and building are separate steps. The payload is checked, stamped
    /// with the current game time, built on the server and only then broadcast. Clients therefore
    /// receive the server's timestamp inside the payload.
    /// </summary>
    public void OnNTMC_BuildBuildComponentPresWall(NTMC_BuildBuildComponentPresWall ntMsg, NTMsgInfo msgInfo)    // Only Server
    {
        NetworkMsgManager.PrintMsgLogServer(msgInfo);

        // Static validity check that edits the payload by ref before anything is built.
        BuildingManager.CheckBuildWallInfoTotalValid(ref ntMsg.NTS_BuildWallInfoTotal);

        // The stamp is set before the server build and before the payload is copied into the
        // broadcast, so the host and the clients use the same time value.
        ntMsg.NTS_BuildWallInfoTotal.TimeStamp = NTTimeManager.NTTimeGame;
        MainManager.BuildingManager.BuildPreManager.BuildBuildComponentPre(ref ntMsg.NTS_BuildWallInfoTotal);

        // Validation or building can empty the payload. In that case nothing is broadcast.
        if (ntMsg.NTS_BuildWallInfoTotal.IsEmpty())
        {
            return;
        }

        NTMS_BuildBuildComponentPresWall S_ntMsg = new NTMS_BuildBuildComponentPresWall()
        {
            NTS_BuildWallInfoTotal = ntMsg.NTS_BuildWallInfoTotal,
            SequenzID = NTSequenzedControllerGeneral.CreateSequenzID()
        };
        NetworkMsgManager.SendMsgToAllClientsExceptMain(S_ntMsg, 0);
    }

    public void OnNTMS_BuildBuildComponentPresWall(NTMS_BuildBuildComponentPresWall ntMsg, NTMsgInfo msgInfo)  // On Clients The Sequenzer handel the Execution
    {
        // Wall broadcasts also wait for the sequenced controller before they run.
        NetworkMainClient.NTSequenzedControllerGeneral.Execute(ntMsg.SequenzID, ntMsg, msgInfo, OnNTMS_BuildBuildComponentPresWallAction);
    }

    public void OnNTMS_BuildBuildComponentPresWallAction(NTMessageBase ntMsg, NTMsgInfo msgInfo)  // After Sequencer Excetude give feedback here
    {
        NetworkMsgManager.PrintMsgLogClient(msgInfo);

        // Clients run the same BuildBuildComponentPre call as the server, using the timestamp the
        // host set.
        MainManager.BuildingManager.BuildPreManager.BuildBuildComponentPre(ref ((NTMS_BuildBuildComponentPresWall)ntMsg).NTS_BuildWallInfoTotal);
    }

    // Build Power Cables

    public void SendBuildBuildComponentPresPowerCable(BuildPowerCableInfoTotal buildPowerCableInfoTotal)
    {
        // Power cable requests follow the same rule and are dropped on the client if the converted
        // payload is empty.
        NTS_BuildPowerCableInfoTotal nts = NTS_BuildPowerCableInfoTotal.ConvertFrom(buildPowerCableInfoTotal);
        if (!nts.IsEmpty())
        {
            NetworkMsgManager.SendMsgToHost(new NTMC_BuildBuildComponentPresPowerCable() { NTS_BuildPowerCableInfoTotal = nts }, 0);
        }
    }

    public void OnNTMC_BuildBuildComponentPresPowerCable(NTMC_BuildBuildComponentPresPowerCable ntMsg, NTMsgInfo msgInfo)    // Only Server
    {
        NetworkMsgManager.PrintMsgLogServer(msgInfo);

        // The power manager's check runs first and may trim the cable list by ref before the
        // timestamp and the build.
        MainManager.BuildingManager.BuildPowerManager.CheckBuildPowerCableInfoTotalValids(ref ntMsg.NTS_BuildPowerCableInfoTotal);

        ntMsg.NTS_BuildPowerCableInfoTotal.TimeStamp = NTTimeManager.NTTimeGame;
        // The cables are built on the server before any power recheck, so the recheck below sees
        // them in place.
        MainManager.BuildingManager.BuildPreManager.BuildBuildComponentPre(ref ntMsg.NTS_BuildPowerCableInfoTotal);

        if (ntMsg.NTS_BuildPowerCableInfoTotal.IsEmpty())
        {
            return;
        }

        NTMS_BuildBuildComponentPresPowerCable S_ntMsg = new NTMS_BuildBuildComponentPresPowerCable()
        {
            NTS_BuildPowerCableInfoTotal = ntMsg.NTS_BuildPowerCableInfoTotal,
            SequenzID = NTSequenzedControllerGeneral.CreateSequenzID()
        };

        // For an instant build, the server rechecks its power systems after the cables exist and
        // sends the resulting state changes to clients. Otherwise the field gets the explicit Null
        // value, so it is set in both branches.
        if (S_ntMsg.NTS_BuildPowerCableInfoTotal.IsInstantBuild)
        {
            S_ntMsg.NTS_BuildPowerCableInfoTotal.NTS_PowerSystemStateChanges = MainManager.BuildingManager.BuildPowerManager.NTSRecheckPowerSystemsServer(true);
        }
        else
        {
            S_ntMsg.NTS_BuildPowerCableInfoTotal.NTS_PowerSystemStateChanges = NTS_PowerSystemStateChanges.Null();
        }

        NetworkMsgManager.SendMsgToAllClientsExceptMain(S_ntMsg, 0);
    }

    public void OnNTMS_BuildBuildComponentPresPowerCable(NTMS_BuildBuildComponentPresPowerCable ntMsg, NTMsgInfo msgInfo)  // On Clients The Sequenzer handel the Execution
    {
        // The power cable broadcast is queued through the controller, like every other component
        // kind.
        NetworkMainClient.NTSequenzedControllerGeneral.Execute(ntMsg.SequenzID, ntMsg, msgInfo, OnNTMS_BuildBuildComponentPresPowerCableAction);
    }

    public void OnNTMS_BuildBuildComponentPresPowerCableAction(NTMessageBase ntMsg, NTMsgInfo msgInfo)  // After Sequencer Excetude give feedback here
    {
        NetworkMsgManager.PrintMsgLogClient(msgInfo);

        // The order matters here: the cables are built first, and then the server's power state
        // changes are applied on top of them.
        MainManager.BuildingManager.BuildPreManager.BuildBuildComponentPre(ref ((NTMS_BuildBuildComponentPresPowerCable)ntMsg).NTS_BuildPowerCableInfoTotal);

        // For a build that is not instant, this receives the Null value that the server assigned.
        MainManager.BuildingManager.BuildPowerManager.NTSetPowerSystemsStateFromNTS(((NTMS_BuildBuildComponentPresPowerCable)ntMsg).NTS_BuildPowerCableInfoTotal.NTS_PowerSystemStateChanges);
    }

    // Setup Battlement

    public void SendBuildBuildComponentPresBattlement(BuildBattlementInfoTotal buildBattlementInfoTotal)
    {
        // Battlement info is converted, and an empty result is never sent.
        NTS_BuildBattlementInfoTotal nts = NTS_BuildBattlementInfoTotal.ConvertFrom(buildBattlementInfoTotal);
        if (!nts.IsEmpty())
        {
            NetworkMsgManager.SendMsgToHost(new NTMC_BuildBuildComponentPresBattlement() { NTS_BuildBattlementInfoTotal = nts }, 0);
        }
    }

    public void OnNTMC_BuildBuildComponentPresBattlement(NTMC_BuildBuildComponentPresBattlement ntMsg, NTMsgInfo msgInfo)    // Only Server
    {
        NetworkMsgManager.PrintMsgLogServer(msgInfo);

        // The battlement manager's check edits the payload by ref. Stamping and building then
        // follow the same order as walls.
        MainManager.BuildingManager.BuildBattlementsManager.CheckBuildBattlementInfoTotalValids(ref ntMsg.NTS_BuildBattlementInfoTotal);

        // The server's game time is stored in the payload before building, so clients reuse it.
        ntMsg.NTS_BuildBattlementInfoTotal.TimeStamp = NTTimeManager.NTTimeGame;
        MainManager.BuildingManager.BuildPreManager.BuildBuildComponentPre(ref ntMsg.NTS_BuildBattlementInfoTotal);

        // If validation or the build removed everything, the broadcast is skipped.
        if (ntMsg.NTS_BuildBattlementInfoTotal.IsEmpty())
        {
            return;
        }

        NTMS_BuildBuildComponentPresBattlement S_ntMsg = new NTMS_BuildBuildComponentPresBattlement()
        {
            NTS_BuildBattlementInfoTotal = ntMsg.NTS_BuildBattlementInfoTotal,
            SequenzID = NTSequenzedControllerGeneral.CreateSequenzID()
        };
        NetworkMsgManager.SendMsgToAllClientsExceptMain(S_ntMsg, 0);
    }

    public void OnNTMS_BuildBuildComponentPresBattlement(NTMS_BuildBuildComponentPresBattlement ntMsg, NTMsgInfo msgInfo)  // On Clients The Sequenzer handel the Execution
    {
        // The battlement build is deferred to the sequenced controller.
        NetworkMainClient.NTSequenzedControllerGeneral.Execute(ntMsg.SequenzID, ntMsg, msgInfo, OnNTMS_BuildBuildComponentPresBattlementAction);
    }

    public void OnNTMS_BuildBuildComponentPresBattlementAction(NTMessageBase ntMsg, NTMsgInfo msgInfo)  // After Sequencer Excetude give feedback here
    {
        NetworkMsgManager.PrintMsgLogClient(msgInfo);

        // Clients rebuild the checked battlement payload with the same call the server used.
        MainManager.BuildingManager.BuildPreManager.BuildBuildComponentPre(ref ((NTMS_BuildBuildComponentPresBattlement)ntMsg).NTS_BuildBattlementInfoTotal);
    }

    // Furniture Part

    public void SendBuildBuildComponentPresFurniture(BuildFurnitureInfoTotal buildFurnitureInfoTotal)
    {
        // Furniture info is converted, and an empty result is never sent to the host.
        NTS_BuildFurnitureInfoTotal nts = NTS_BuildFurnitureInfoTotal.ConvertFrom(buildFurnitureInfoTotal);
        if (!nts.IsEmpty())
        {
            NetworkMsgManager.SendMsgToHost(new NTMC_BuildBuildComponentPresFurniture() { NTS_BuildFurnitureInfoTotal = nts }, 0);
        }
    }

    public void OnNTMC_BuildBuildComponentPresFurniture(NTMC_BuildBuildComponentPresFurniture ntMsg, NTMsgInfo msgInfo)    // Only Server
    {
        NetworkMsgManager.PrintMsgLogServer(msgInfo);

        // Furniture is validated by the terrain block check in BuildingManager rather than by a
        // dedicated furniture check.
        BuildingManager.CheckBuildTerrainBlocksValid(ref ntMsg.NTS_BuildFurnitureInfoTotal);

        ntMsg.NTS_BuildFurnitureInfoTotal.TimeStamp = NTTimeManager.NTTimeGame;
        // The extra false argument is also passed in the client Action method, so both sides call
        // the build the same way.
        MainManager.BuildingManager.BuildPreManager.BuildBuildComponentPre(ref ntMsg.NTS_BuildFurnitureInfoTotal, false);

        if (ntMsg.NTS_BuildFurnitureInfoTotal.IsEmpty())
        {
            return;
        }

        NTMS_BuildBuildComponentPresFurniture S_ntMsg = new NTMS_BuildBuildComponentPresFurniture()
        {
            NTS_BuildFurnitureInfoTotal = ntMsg.NTS_BuildFurnitureInfoTotal,
            SequenzID = NTSequenzedControllerGeneral.CreateSequenzID()
        };

        // As with power cables, an instant furniture build rechecks power on the server and sends
        // the state changes. Otherwise it sends the Null value.
        if (S_ntMsg.NTS_BuildFurnitureInfoTotal.IsInstantBuild)
        {
            S_ntMsg.NTS_BuildFurnitureInfoTotal.NTS_PowerSystemStateChanges = MainManager.BuildingManager.BuildPowerManager.NTSRecheckPowerSystemsServer(true);
        }
        else
        {
            S_ntMsg.NTS_BuildFurnitureInfoTotal.NTS_PowerSystemStateChanges = NTS_PowerSystemStateChanges.Null();
        }

        // After the broadcast, the server tries to destroy any pending move of a build component.
        // The early return for an empty payload skips this step, so the move is cancelled only
        // when something was built.
        NetworkMsgManager.SendMsgToAllClientsExceptMain(S_ntMsg, 0);

        // Cancel build component Move
        MainManager.BuildingManager.BuildPreManager.TryDestroyBuildComponentPreMoveServer();
    }

    public void OnNTMS_BuildBuildComponentPresFurniture(NTMS_BuildBuildComponentPresFurniture ntMsg, NTMsgInfo msgInfo)  // On Clients The Sequenzer handel the Execution
    {
        // The furniture broadcast is handed to the sequenced controller.
        NetworkMainClient.NTSequenzedControllerGeneral.Execute(ntMsg.SequenzID, ntMsg, msgInfo, OnNTMS_BuildBuildComponentPresFurnitureAction);
    }

    public void OnNTMS_BuildBuildComponentPresFurnitureAction(NTMessageBase ntMsg, NTMsgInfo msgInfo)  // After Sequencer Excetude give feedback here
    {
        NetworkMsgManager.PrintMsgLogClient(msgInfo);

        // The client builds with the same false argument as the server and then applies the power
        // state changes the server sent.
        MainManager.BuildingManager.BuildPreManager.BuildBuildComponentPre(ref ((NTMS_BuildBuildComponentPresFurniture)ntMsg).NTS_BuildFurnitureInfoTotal, false);

        MainManager.BuildingManager.BuildPowerManager.NTSetPowerSystemsStateFromNTS(((NTMS_BuildBuildComponentPresFurniture)ntMsg).NTS_BuildFurnitureInfoTotal.NTS_PowerSystemStateChanges);
    }

    // Fence Part

    public void SendBuildBuildComponentPresFenceClient(BuildFenceInfoTotal buildFenceInfoTotal)
    {
        // Fence info is converted and sent only when it is not empty, like the other kinds despite
        // the Client suffix in the name.
        NTS_BuildFenceInfoTotal nts = NTS_BuildFenceInfoTotal.ConvertFrom(buildFenceInfoTotal);
        if (!nts.IsEmpty())
        {
            NetworkMsgManager.SendMsgToHost(new NTMC_BuildBuildComponentPresFence() { NTS_BuildFenceInfoTotal = nts }, 0);
        }
    }

    /// <summary>
    /// Host path for fences: a static validity check, then the game-time stamp, then the build,
    /// with the same ordering reasons as walls.
    /// </summary>
    public void OnNTMC_BuildBuildComponentPresFence(NTMC_BuildBuildComponentPresFence ntMsg, NTMsgInfo msgInfo)    // Only Server
    {
        NetworkMsgManager.PrintMsgLogServer(msgInfo);

        // The check edits the payload by ref, so entries it rejects are neither built nor
        // broadcast.
        BuildingManager.CheckBuildFenceInfoTotalValid(ref ntMsg.NTS_BuildFenceInfoTotal);

        ntMsg.NTS_BuildFenceInfoTotal.TimeStamp = NTTimeManager.NTTimeGame;
        MainManager.BuildingManager.BuildPreManager.BuildBuildComponentPre(ref ntMsg.NTS_BuildFenceInfoTotal);

        // Nothing left means no broadcast.
        if (ntMsg.NTS_BuildFenceInfoTotal.IsEmpty())
        {
            return;
        }

        NTMS_BuildBuildComponentPresFence S_ntMsg = new NTMS_BuildBuildComponentPresFence()
        {
            NTS_BuildFenceInfoTotal = ntMsg.NTS_BuildFenceInfoTotal,
            SequenzID = NTSequenzedControllerGeneral.CreateSequenzID()
        };

        NetworkMsgManager.SendMsgToAllClientsExceptMain(S_ntMsg, 0);
    }

    public void OnNTMS_BuildBuildComponentPresFence(NTMS_BuildBuildComponentPresFence ntMsg, NTMsgInfo msgInfo)  // On Clients The Sequenzer handel the Execution
    {
        // The fence broadcast waits for the sequenced controller.
        NetworkMainClient.NTSequenzedControllerGeneral.Execute(ntMsg.SequenzID, ntMsg, msgInfo, OnNTMS_BuildBuildComponentPresFenceAction);
    }

    public void OnNTMS_BuildBuildComponentPresFenceAction(NTMessageBase ntMsg, NTMsgInfo msgInfo)  // After Sequencer Excetude give feedback here
    {
        NetworkMsgManager.PrintMsgLogClient(msgInfo);
        
        // Clients apply the fence payload with the server's timestamp already in it.
        MainManager.BuildingManager.BuildPreManager.BuildBuildComponentPre(ref ((NTMS_BuildBuildComponentPresFence)ntMsg).NTS_BuildFenceInfoTotal);
    }

    /// <summary>
    /// The move action is sent to the host exactly as given, with no conversion and no emptiness
    /// check, unlike the build sends.
    /// </summary>
    public void SendBuildMoveBuildComponentActionClient(NTS_MoveBuildComponentAction nts)
    {
        NetworkMsgManager.SendMsgToHost(new NTMC_MoveBuildComponentAction() { NTS_MoveBuildComponentAction = nts }, 0);
    }

    /// <summary>
    /// Host only. It tries to cancel the move and sends nothing back to the clients from here.
    /// </summary>
    public void OnNTMC_MoveBuildComponentAction(NTMC_MoveBuildComponentAction ntMsg, NTMsgInfo msgInfo)    // Only Server
    {
        NetworkMsgManager.PrintMsgLogServer(msgInfo);

        BuildMoveManager.TryCancelBuildComponentMoveServer(ntMsg.NTS_MoveBuildComponentAction);
    }
}
