/*
 * Relays build-component changes between the host and the connected clients over two message
 * flows. In the first, a server-side Send method wraps a payload in an NTMS_ message stamped with
 * a SequenzID and broadcasts it to all clients except main. The matching OnNTMS_ handler passes it
 * to the client's NTSequenzedControllerGeneral together with an ...Action callback, and that
 * callback logs the message, finds the target object by its NTIdentity ID and applies the change.
 * In the second, a client-side Send method wraps a request in an NTMC_ message for the host, and
 * its OnNTMC_ handler applies the change on the server. For requests that can fail, that handler
 * then either rebroadcasts the result or broadcasts an invalid notice. Init must run first,
 * because almost every method here goes through the manager references it stores.
 */
using UnityEngine;
using UnityEngine.Networking;

    /// <summary>
    /// A MonoBehaviour with no state beyond the three manager references. Every message type
    /// handled here appears as a small group of methods: a sender that builds the message and, for
    /// each direction that type uses, a receiver. Each NTMS_ receiver also has a companion
    /// ...Action method, and those Action methods are passed as delegates to
    /// NTSequenzedControllerGeneral.Execute. For that reason their signatures must stay
    /// (NTMessageBase, NTMsgInfo). Any new message type added here should follow the same grouping
    /// so the routing stays easy to trace.
    /// </summary>
    public class NetworkBuildComponentManager : MonoBehaviour
    {
        /// <summary>
        /// Public fields are serialized by Unity and can be assigned in the inspector, but Init
        /// overwrites all three unconditionally, so whatever Init receives is what the handlers
        /// below use.
        /// </summary>
        public NetworkMainServer NetworkMainServer;
        /// <summary>
        /// Supplies the NTSequenzedControllerGeneral instance that every OnNTMS_ receiver hands its
        /// message to. Without it, no server broadcast is ever applied on a client.
        /// </summary>
        public NetworkMainClient NetworkMainClient;
        /// <summary>
        /// Does all the sending (SendMsgToHost and SendMsgToAllClientsExceptMain) and the
        /// PrintMsgLogClient / PrintMsgLogServer logging. Nearly every method in the class
        /// dereferences it, so it must be set before any traffic arrives.
        /// </summary>
        public NetworkMsgManager NetworkMsgManager;

    /// <summary>
    /// Plain assignment with no validation. If null is passed for the client or message manager,
    /// later Send and On calls throw NullReferenceException only when they first reach that field,
    /// not here. Call this once during setup, before the first message is sent or received.
    /// </summary>
    public void Init(NetworkMainServer networkMainServer, NetworkMainClient networkMainClient, NetworkMsgManager networkMsgManager)
        {
            NetworkMainServer = networkMainServer;
            NetworkMainClient = networkMainClient;
            NetworkMsgManager = networkMsgManager;

        }

    #region BuildComponent

    /**************************************************************************************/
    //B BUILDCOMPONENT
    /**************************************************************************************/


    public void SendBuildBuildComponent(NTS_BuildBuildComponent nts, int SequenzID)
    {
        // Unlike every other broadcast in this class, this one does not call
        // NTSequenzedControllerGeneral.CreateSequenzID(). It carries whatever SequenzID the caller
        // passes in, so the caller decides where this build message falls in the sequence.
        NetworkMsgManager.SendMsgToAllClientsExceptMain(new NTMS_BuildBuildComponent() { NTS_BuildBuildComponent = nts, SequenzID = SequenzID }, 0);
    }
    public void OnNTMS_BuildBuildComponent(NTMS_BuildBuildComponent ntMsg, NTMsgInfo msgInfo)
    {
        // First instance of the receive pattern repeated throughout: the network callback does no
        // work itself. It passes the message, its SequenzID, the NTMsgInfo and the Action method
        // to the client's sequenced controller, and the change is applied only when that
        // controller invokes OnNTMS_BuildBuildComponentAction.
        NetworkMainClient.NTSequenzedControllerGeneral.Execute(ntMsg.SequenzID, ntMsg, msgInfo, OnNTMS_BuildBuildComponentAction);
    }
    public void OnNTMS_BuildBuildComponentAction(NTMessageBase ntMsg, NTMsgInfo msgInfo)
    {
        // Logs on the client side before applying, so the log shows the message even if the apply
        // step later throws.
        NetworkMsgManager.PrintMsgLogClient(msgInfo);
        // Type is cast to BuildComponent.TYPE and compared with BUILDING only. Any other value,
        // including one that matches no enum member, takes the else branch. For example, Type
        // equal to BUILDING calls BuildBuildComponentClient, while any other TYPE value calls
        // ReplaceBuildComponentClient with the same payload.
        if ((BuildComponent.TYPE)((NTMS_BuildBuildComponent)ntMsg).NTS_BuildBuildComponent.Type == BuildComponent.TYPE.BUILDING)
        {
            // The payload goes straight to the static BuildStructureManager, which is responsible
            // for finding or creating the component. No NTIdentityManager lookup happens in this
            // class for this message.
            BuildStructureManager.BuildBuildComponentClient(((NTMS_BuildBuildComponent)ntMsg).NTS_BuildBuildComponent);
        }
        else
        {
            BuildStructureManager.ReplaceBuildComponentClient(((NTMS_BuildBuildComponent)ntMsg).NTS_BuildBuildComponent);
        }
    }

    /// <summary>
    /// Failure counterpart of SendBuildBuildComponent. This one draws a fresh SequenzID from the
    /// static CreateSequenzID instead of taking one from the caller.
    /// </summary>
    public void SendBuildBuildComponentFail(NTS_BuildBuildComponentFail nts)
    {
        NetworkMsgManager.SendMsgToAllClientsExceptMain(new NTMS_BuildBuildComponentFail() { NTS_BuildBuildComponentFail = nts, SequenzID = NTSequenzedControllerGeneral.CreateSequenzID() }, 0);
    }
    public void OnNTMS_BuildBuildComponentFail(NTMS_BuildBuildComponentFail ntMsg, NTMsgInfo msgInfo)
    {
        NetworkMainClient.NTSequenzedControllerGeneral.Execute(ntMsg.SequenzID, ntMsg, msgInfo, OnNTMS_BuildBuildComponentFailAction);
    }
    public void OnNTMS_BuildBuildComponentFailAction(NTMessageBase ntMsg, NTMsgInfo msgInfo)
    {
        NetworkMsgManager.PrintMsgLogClient(msgInfo);
        // Same BUILDING-versus-everything-else split as the success path, so a failed replace is
        // reported through ReplaceBuildComponentFailClient and a failed build through
        // BuildBuildComponentFailClient.
        if((BuildComponent.TYPE)((NTMS_BuildBuildComponentFail)ntMsg).NTS_BuildBuildComponentFail.Type == BuildComponent.TYPE.BUILDING)
        {
            BuildStructureManager.BuildBuildComponentFailClient(((NTMS_BuildBuildComponentFail)ntMsg).NTS_BuildBuildComponentFail);
        }
        else
        {
            BuildStructureManager.ReplaceBuildComponentFailClient(((NTMS_BuildBuildComponentFail)ntMsg).NTS_BuildBuildComponentFail);
        }
        
    }

    /// <summary>
    /// Server-originated only. No NTMC_ request for repair is handled in this class, so clients
    /// learn of repairs solely through this broadcast.
    /// </summary>
    public void SendRepairBuildComponentServer(NTS_RepairBuildComponent nts)
    {
        NetworkMsgManager.SendMsgToAllClientsExceptMain(new NTMS_RepairBuildComponent() { NTS_RepairBuildComponent = nts, SequenzID = NTSequenzedControllerGeneral.CreateSequenzID() }, 0);
    }
    public void OnNTMS_RepairBuildComponent(NTMS_RepairBuildComponent ntMsg, NTMsgInfo msgInfo)
    {
        NetworkMainClient.NTSequenzedControllerGeneral.Execute(ntMsg.SequenzID, ntMsg, msgInfo, OnNTMS_RepairBuildComponentAction);
    }
    public void OnNTMS_RepairBuildComponentAction(NTMessageBase ntMsg, NTMsgInfo msgInfo)
    {
        NetworkMsgManager.PrintMsgLogClient(msgInfo);
        // Hands the whole payload to BuildStructureManager rather than resolving a single
        // component here, so any missing-target handling happens in that manager.
        BuildStructureManager.NTRepairBuildComponentClient(((NTMS_RepairBuildComponent)ntMsg).NTS_RepairBuildComponent);
    }

    public void SendCleanBuildComponentServer(NTS_CleanBuildComponent nts)
    {
        // Clean follows the same shape as repair: fresh SequenzID, broadcast to all clients except
        // main, applied later via the sequenced controller.
        NetworkMsgManager.SendMsgToAllClientsExceptMain(new NTMS_CleanBuildComponent() { NTS_CleanBuildComponent = nts, SequenzID = NTSequenzedControllerGeneral.CreateSequenzID() }, 0);
    }
    public void OnNTMS_CleanBuildComponent(NTMS_CleanBuildComponent ntMsg, NTMsgInfo msgInfo)
    {
        NetworkMainClient.NTSequenzedControllerGeneral.Execute(ntMsg.SequenzID, ntMsg, msgInfo, OnNTMS_CleanBuildComponentAction);
    }
    public void OnNTMS_CleanBuildComponentAction(NTMessageBase ntMsg, NTMsgInfo msgInfo)
    {
        NetworkMsgManager.PrintMsgLogClient(msgInfo);
        // As with repair, the static BuildStructureManager consumes the payload; this method adds
        // only logging and the cast.
        BuildStructureManager.NTCleanBuildComponentClient(((NTMS_CleanBuildComponent)ntMsg).NTS_CleanBuildComponent);
    }

    /**************************************************************************************/
    //BCI
    /**************************************************************************************/

    public void SendBuildComponentBCIBAddItemsServer(NTS_BuildComponentBCIBAddItems nts)
    {
        // Broadcasts a batch add of items. Its Action applies the batch through the static
        // BuildComponentPre.AddFromItemContainerCollectorMultiClient instead of looking up one
        // component.
        NetworkMsgManager.SendMsgToAllClientsExceptMain(new NTMS_BuildComponentBCIBAddItems() { NTS_BuildComponentBCIBAddItems = nts, SequenzID = NTSequenzedControllerGeneral.CreateSequenzID() }, 0);
    }
    public void OnNTMS_BuildComponentBCIBAddItems(NTMS_BuildComponentBCIBAddItems ntMsg, NTMsgInfo msgInfo)
    {
        NetworkMainClient.NTSequenzedControllerGeneral.Execute(ntMsg.SequenzID, ntMsg, msgInfo, OnNTMS_BuildComponentBCIBAddItemsAction);
    }
    public void OnNTMS_BuildComponentBCIBAddItemsAction(NTMessageBase msg, NTMsgInfo msgInfo)
    {
        NetworkMsgManager.PrintMsgLogClient(msgInfo);
        NTMS_BuildComponentBCIBAddItems ntMsg = (NTMS_BuildComponentBCIBAddItems)msg;
        // The cast on the previous line must match the message type registered with Execute. A
        // mismatched delegate would throw InvalidCastException here when the controller invokes
        // it.
        BuildComponentPre.AddFromItemContainerCollectorMultiClient(ntMsg.NTS_BuildComponentBCIBAddItems);
    }

    public void SendBuildComponentBCIBAddItemServer(NTS_BuildComponentBCIBAddItem nts)
    {
        // Single-item counterpart of the batch above. The payload's Type field decides on the
        // receiving side which kind of component the item is added to.
        NetworkMsgManager.SendMsgToAllClientsExceptMain(new NTMS_BuildComponentBCIBAddItem() { NTS_BuildComponentBCIBAddItem = nts, SequenzID = NTSequenzedControllerGeneral.CreateSequenzID() }, 0);
    }
    public void OnNTMS_BuildComponentBCIBAddItem(NTMS_BuildComponentBCIBAddItem ntMsg, NTMsgInfo msgInfo)
    {
        NetworkMainClient.NTSequenzedControllerGeneral.Execute(ntMsg.SequenzID, ntMsg, msgInfo, OnNTMS_BuildComponentBCIBAddItemAction);
    }
    public void OnNTMS_BuildComponentBCIBAddItemAction(NTMessageBase msg, NTMsgInfo msgInfo)
    {
        NetworkMsgManager.PrintMsgLogClient(msgInfo);
        NTMS_BuildComponentBCIBAddItem ntMsg = (NTMS_BuildComponentBCIBAddItem)msg;

        // The int Type is cast to BCIB.TYPE and tested by three independent if blocks rather than
        // else-if. A value that is none of PRE, BCR or SP matches no block, so the method returns
        // having done nothing and without logging.
        BCIB.TYPE type = (BCIB.TYPE)ntMsg.NTS_BuildComponentBCIBAddItem.Type;

        // For PRE the handler writes a log line in both outcomes and returns early only when the
        // object is missing. In neither case does this path pass the item to the
        // BuildComponentPre.
        if (type == BCIB.TYPE.PRE)
        {
            BuildComponentPre buildComponentPre = NTIdentityManager.GetObjectAs<BuildComponentPre>(ntMsg.NTS_BuildComponentBCIBAddItem.NTIdentityID);
            if (buildComponentPre == null)
            {
                Log.Writeln(Log.NTINFO, "BCPre add item - not existing");
                return;
            }
            Log.Writeln(Log.NTINFO, "BCPre add item - HERE NOT ALLOWED");
        }

        // For BCR the target is looked up as a plain BuildComponent, and the item is applied
        // through its BCR member via AddItemFromNTS.
        if (type == BCIB.TYPE.BCR)
        {
            BuildComponent buildComponentCraft = NTIdentityManager.GetObjectAs<BuildComponent>(ntMsg.NTS_BuildComponentBCIBAddItem.NTIdentityID);
            // A missing component logs at NTINFO and returns, so a message for an object this
            // client no longer knows is dropped rather than throwing.
            if(buildComponentCraft == null)
            {
                Log.Writeln(Log.NTINFO, "BCBRC add item - not existing");
                return;
            }
            buildComponentCraft.BCR.AddItemFromNTS(ntMsg.NTS_BuildComponentBCIBAddItem);
        }

        // For SP the lookup is typed as BuildComponentSpaceProgram, and the component itself
        // applies the item, not a sub-member.
        if (type == BCIB.TYPE.SP)
        {
            BuildComponentSpaceProgram buildComponentSp = NTIdentityManager.GetObjectAs<BuildComponentSpaceProgram>(ntMsg.NTS_BuildComponentBCIBAddItem.NTIdentityID);
            if (buildComponentSp == null)
            {
                Log.Writeln(Log.NTINFO, "BCSP add item - not existing");
                return;
            }
            buildComponentSp.AddItemFromNTS(ntMsg.NTS_BuildComponentBCIBAddItem);
        }
    }

    /// <summary>
    /// Broadcast of a refuel result computed elsewhere on the server. The receiving side forwards
    /// it to the component's BCM fuel controller.
    /// </summary>
    public void SendBuildComponentRefuel(NTS_BuildComponentRefuel nts)
    {
        NetworkMsgManager.SendMsgToAllClientsExceptMain(new NTMS_BuildComponentRefuel() { NTS_BuildComponentRefuel = nts, SequenzID = NTSequenzedControllerGeneral.CreateSequenzID() }, 0);
    }
    public void OnNTMS_BuildComponentRefuel(NTMS_BuildComponentRefuel ntMsg, NTMsgInfo msgInfo)
    {
        NetworkMainClient.NTSequenzedControllerGeneral.Execute(ntMsg.SequenzID, ntMsg, msgInfo, OnNTMS_BuildComponentRefuelAction);
    }
    public void OnNTMS_BuildComponentRefuelAction(NTMessageBase msg, NTMsgInfo msgInfo)
    {
        NetworkMsgManager.PrintMsgLogClient(msgInfo);
        NTMS_BuildComponentRefuel ntMsg = (NTMS_BuildComponentRefuel)msg;
        // Resolves the component by NTIdentityIDBuildComponent. GetObjectAs returning null,
        // checked just below, means this client has no such object, and the message is logged and
        // dropped.
        BuildComponent bc = NTIdentityManager.GetObjectAs<BuildComponent>(ntMsg.NTS_BuildComponentRefuel.NTIdentityIDBuildComponent);
        if (bc == null)
        {
            Log.Writeln(Log.NTINFO, "BC refurel item - not existing");
            return;
        }
        // The refill is delegated to the component's BCM member, so the component must have a BCM
        // for this call to succeed.
        bc.BCM.NTReFillBCMFuelControllerClient(ntMsg.NTS_BuildComponentRefuel);
    }

    /// <summary>
    /// Same flow as SendBuildComponentRefuel but for fuel rods. On clients it reaches
    /// NTReFillBCMFuelRodControllerClient instead of the general fuel refill.
    /// </summary>
    public void SendBuildComponentFuelRod(NTS_BuildComponentFuelRod nts)
    {
        NetworkMsgManager.SendMsgToAllClientsExceptMain(new NTMS_BuildComponentFuelRod() { NTS_BuildComponentFuelRod = nts, SequenzID = NTSequenzedControllerGeneral.CreateSequenzID() }, 0);
    }
    public void OnNTMS_BuildComponentFuelRod(NTMS_BuildComponentFuelRod ntMsg, NTMsgInfo msgInfo)
    {
        NetworkMainClient.NTSequenzedControllerGeneral.Execute(ntMsg.SequenzID, ntMsg, msgInfo, OnNTMS_BuildComponentFuelRodAction);
    }
    public void OnNTMS_BuildComponentFuelRodAction(NTMessageBase msg, NTMsgInfo msgInfo)
    {
        NetworkMsgManager.PrintMsgLogClient(msgInfo);
        NTMS_BuildComponentFuelRod ntMsg = (NTMS_BuildComponentFuelRod)msg;
        BuildComponent bc = NTIdentityManager.GetObjectAs<BuildComponent>(ntMsg.NTS_BuildComponentFuelRod.NTIdentityIDBuildComponent);
        if (bc == null)
        {
            Log.Writeln(Log.NTINFO, "BC refurel item - not existing");
            return;
        }
        // Guarded by the null check above. Like refuel, it goes through bc.BCM rather than the
        // component directly.
        bc.BCM.NTReFillBCMFuelRodControllerClient(ntMsg.NTS_BuildComponentFuelRod);
    }

    public void SendBuildComponentSetPowerOnOff(NTS_BuildComponentSetPowerOnOff nts)
    {
        // Broadcasts a power on/off change. There is no NTMC_ request for it in this class, so the
        // server decides the state and clients only mirror it.
        NetworkMsgManager.SendMsgToAllClientsExceptMain(new NTMS_BuildComponentSetPowerOnOff() { NTS_BuildComponentSetPowerOnOff = nts, SequenzID = NTSequenzedControllerGeneral.CreateSequenzID() }, 0);
    }
    public void OnNTMS_BuildComponentSetPowerOnOff(NTMS_BuildComponentSetPowerOnOff ntMsg, NTMsgInfo msgInfo)
    {
        NetworkMainClient.NTSequenzedControllerGeneral.Execute(ntMsg.SequenzID, ntMsg, msgInfo, OnNTMS_BuildComponentSetPowerOnOffAction);
    }
    public void OnNTMS_BuildComponentSetPowerOnOffAction(NTMessageBase msg, NTMsgInfo msgInfo)
    {
        NetworkMsgManager.PrintMsgLogClient(msgInfo);
        NTMS_BuildComponentSetPowerOnOff ntMsg = (NTMS_BuildComponentSetPowerOnOff)msg;
        BuildComponent bc = NTIdentityManager.GetObjectAs<BuildComponent>(ntMsg.NTS_BuildComponentSetPowerOnOff.NTIdentityIDBuildComponent);
        if (bc == null)
        {
            // Missing target: logged at NTINFO and skipped, the same drop-on-unknown rule as the
            // other BCM messages in this section.
            Log.Writeln(Log.NTINFO, "BC power on off - not existing");
            return;
        }
        // The on/off state is applied through the BCM fuel controller entry point.
        bc.BCM.NTPowerOnOffBCMFuelControllerClient(ntMsg.NTS_BuildComponentSetPowerOnOff);
    }

    public void SendBuildComponentBCMSetOverPoweredServer(NTS_BuildComponentBCMSetOverPowered nts)
    {
        // Broadcasts the over-powered flag computed on the server for one component.
        NetworkMsgManager.SendMsgToAllClientsExceptMain(new NTMS_BuildComponentBCMSetOverPowered() { NTS_BuildComponentBCMSetOverPowered = nts, SequenzID = NTSequenzedControllerGeneral.CreateSequenzID() }, 0);
    }
    public void OnNTMS_BuildComponentBCMSetOverPowered(NTMS_BuildComponentBCMSetOverPowered ntMsg, NTMsgInfo msgInfo)
    {
        NetworkMainClient.NTSequenzedControllerGeneral.Execute(ntMsg.SequenzID, ntMsg, msgInfo, OnNTMS_BuildComponentBCMSetOverPoweredAction);
    }
    public void OnNTMS_BuildComponentBCMSetOverPoweredAction(NTMessageBase msg, NTMsgInfo msgInfo)
    {
        NetworkMsgManager.PrintMsgLogClient(msgInfo);
        NTMS_BuildComponentBCMSetOverPowered ntMsg = (NTMS_BuildComponentBCMSetOverPowered)msg;
        BuildComponent bc = NTIdentityManager.GetObjectAs<BuildComponent>(ntMsg.NTS_BuildComponentBCMSetOverPowered.NTIdentityIDBuildComponent);
        if (bc == null)
        {
            Log.Writeln(Log.NTINFO, "BC overpowered - not existing");
            return;
        }
        // Applied via bc.BCM.NTSetOverPoweredClient only after the null check, so an unknown ID
        // never reaches BCM.
        bc.BCM.NTSetOverPoweredClient(ntMsg.NTS_BuildComponentBCMSetOverPowered);
    }

    public void SendBuildComponentBCMProduceLootServer(NTS_BuildComponentBCMProduceLoot nts)
    {
        // Broadcasts a loot-production event from a component's BCM.
        NetworkMsgManager.SendMsgToAllClientsExceptMain(new NTMS_BuildComponentBCMProduceLoot() { NTS_BuildComponentBCMProduceLoot = nts, SequenzID = NTSequenzedControllerGeneral.CreateSequenzID() }, 0);
    }
    public void OnNTMS_BuildComponentBCMProduceLoot(NTMS_BuildComponentBCMProduceLoot ntMsg, NTMsgInfo msgInfo)
    {
        NetworkMainClient.NTSequenzedControllerGeneral.Execute(ntMsg.SequenzID, ntMsg, msgInfo, OnNTMS_BuildComponentBCMProduceLootAction);
    }
    public void OnNTMS_BuildComponentBCMProduceLootAction(NTMessageBase msg, NTMsgInfo msgInfo)
    {
        NetworkMsgManager.PrintMsgLogClient(msgInfo);
        NTMS_BuildComponentBCMProduceLoot ntMsg = (NTMS_BuildComponentBCMProduceLoot)msg;
        BuildComponent bc = NTIdentityManager.GetObjectAs<BuildComponent>(ntMsg.NTS_BuildComponentBCMProduceLoot.NTIdentityIDBuildComponent);
        if (bc == null)
        {
            Log.Writeln(Log.NTINFO, "BC overpowered - not existing");
            return;
        }
        // The client reproduces the loot event through the BCM's produce controller. This runs
        // only after the sequenced controller invokes the Action, so it follows that controller's
        // handling of the SequenzID.
        bc.BCM.NTBCMProduceControllerLootClient(ntMsg.NTS_BuildComponentBCMProduceLoot);
    }
    /**************************************************************************************/
    //BC - Artillery
    /**************************************************************************************/
    public void SendBuildComponentArtillerySetSettingsClient(NTS_BuildComponentArtillerySetSettingsClient nts)
    {
        // Client-side request. NTMC_ messages built in this class carry no SequenzID; ordering
        // applies only to the server-to-client NTMS_ path.
        NetworkMsgManager.SendMsgToHost(new NTMC_BuildComponentArtillerySetSettings() { NTS_BuildComponentArtillerySetSettingsClient = nts}, 0);
    }
    public void OnNTMC_BuildComponentArtillerySetSettings(NTMC_BuildComponentArtillerySetSettings ntMsg, NTMsgInfo msgInfo)
    {
        // Runs on the host. PrintMsgLogServer is used here instead of PrintMsgLogClient because
        // this is the receiving end of an NTMC_ request.
        NetworkMsgManager.PrintMsgLogServer(msgInfo);
        BuildComponentArtillery buildComponent = NTIdentityManager.GetObjectAs<BuildComponentArtillery>(ntMsg.NTS_BuildComponentArtillerySetSettingsClient.NTIdentityIDBuildComponent);
        // An unknown component ends the request silently: no invalid notice is sent and the
        // requester gets no reply from this handler.
        if (buildComponent == null) return;

        // NTSetNewTargetServer returns whether the new settings were accepted. On false, an
        // invalid notice with REASON_ARTILLERY_NO_AMMO is broadcast. On true, this handler sends
        // nothing itself, and clients receive accepted settings only through
        // SendBuildComponentArtillerySetSettingsServer.
        if (!buildComponent.NTSetNewTargetServer(ntMsg.NTS_BuildComponentArtillerySetSettingsClient))
        {
            SendBuildComponentActionInvalid(msgInfo.NetworkConnection, buildComponent, NTS_BuildComponentActionInValid.REASON_ARTILLERY_NO_AMMO);
        }

    }

    /// <summary>
    /// Server broadcast carrying the artillery settings in the server-side payload type, distinct
    /// from the client request type used in NTMC_BuildComponentArtillerySetSettings.
    /// </summary>
    public void SendBuildComponentArtillerySetSettingsServer(NTS_BuildComponentArtillerySetSettingsServer nts)
    {
        NetworkMsgManager.SendMsgToAllClientsExceptMain(new NTMS_BuildComponentArtillerySetSettingsServer() { NTS_BuildComponentArtillerySetSettingsServer = nts, SequenzID = NTSequenzedControllerGeneral.CreateSequenzID() }, 0);
    }
    public void OnNTMS_BuildComponentArtillerySetSettings(NTMS_BuildComponentArtillerySetSettingsServer ntMsg, NTMsgInfo msgInfo)
    {
        NetworkMainClient.NTSequenzedControllerGeneral.Execute(ntMsg.SequenzID, ntMsg, msgInfo, OnNTMS_BuildComponentArtillerySetSettingsAction);
    }
    public void OnNTMS_BuildComponentArtillerySetSettingsAction(NTMessageBase msg, NTMsgInfo msgInfo)
    {
        NetworkMsgManager.PrintMsgLogClient(msgInfo);
        NTMS_BuildComponentArtillerySetSettingsServer ntMsg = (NTMS_BuildComponentArtillerySetSettingsServer)msg;
        // Looked up as BuildComponentArtillery. Unlike the BCM handlers above, there is no null
        // check before the call on the next line.
        BuildComponentArtillery buildComponent = NTIdentityManager.GetObjectAs<BuildComponentArtillery>(ntMsg.NTS_BuildComponentArtillerySetSettingsServer.NTIdentityIDBuildComponent);
        buildComponent.NTSetNewTargetClient(ntMsg.NTS_BuildComponentArtillerySetSettingsServer);
    }

    /// <summary>
    /// Orientation changes originate only on the server in this class. Clients apply them through
    /// NTChangeOrientationClient.
    /// </summary>
    public void SendBuildComponentArtilleryChangeOrientation(NTS_BuildComponentArtilleryChangeOrientation nts)
    {
        NetworkMsgManager.SendMsgToAllClientsExceptMain(new NTMS_BuildComponentArtilleryChangeOrientation() { NTS_BuildComponentArtilleryChangeOrientation = nts, SequenzID = NTSequenzedControllerGeneral.CreateSequenzID() }, 0);
    }
    public void OnNTMS_BuildComponentArtilleryChangeOrientation(NTMS_BuildComponentArtilleryChangeOrientation ntMsg, NTMsgInfo msgInfo)
    {
        NetworkMainClient.NTSequenzedControllerGeneral.Execute(ntMsg.SequenzID, ntMsg, msgInfo, OnNTMS_BuildComponentArtilleryChangeOrientationAction);
    }
    public void OnNTMS_BuildComponentArtilleryChangeOrientationAction(NTMessageBase msg, NTMsgInfo msgInfo)
    {
        NetworkMsgManager.PrintMsgLogClient(msgInfo);
        NTMS_BuildComponentArtilleryChangeOrientation ntMsg = (NTMS_BuildComponentArtilleryChangeOrientation)msg;
        BuildComponentArtillery buildComponent = NTIdentityManager.GetObjectAs<BuildComponentArtillery>(ntMsg.NTS_BuildComponentArtilleryChangeOrientation.NTIdentityIDBuildComponent);
        buildComponent.NTChangeOrientationClient(ntMsg.NTS_BuildComponentArtilleryChangeOrientation);
    }

    /// <summary>
    /// Broadcasts that an artillery piece has started being used, so clients can mirror the in-use
    /// state.
    /// </summary>
    public void SendBuildComponentArtilleryStartUsingServer(NTS_BuildComponentArtilleryStartUsing nts)
    {
        NetworkMsgManager.SendMsgToAllClientsExceptMain(new NTMS_BuildComponentArtilleryStartUsing() { NTS_BuildComponentArtilleryStartUsing = nts, SequenzID = NTSequenzedControllerGeneral.CreateSequenzID() }, 0);
    }
    public void OnNTMS_BuildComponentArtilleryStartUsing(NTMS_BuildComponentArtilleryStartUsing ntMsg, NTMsgInfo msgInfo)
    {
        NetworkMainClient.NTSequenzedControllerGeneral.Execute(ntMsg.SequenzID, ntMsg, msgInfo, OnNTMS_BuildComponentArtilleryStartUsingAction);
    }
    public void OnNTMS_BuildComponentArtilleryStartUsingAction(NTMessageBase msg, NTMsgInfo msgInfo)
    {
        NetworkMsgManager.PrintMsgLogClient(msgInfo);
        NTMS_BuildComponentArtilleryStartUsing ntMsg = (NTMS_BuildComponentArtilleryStartUsing)msg;
        BuildComponentArtillery buildComponent = NTIdentityManager.GetObjectAs<BuildComponentArtillery>(ntMsg.NTS_BuildComponentArtilleryStartUsing.NTIdentityIDBuildComponent);
        buildComponent.NTStartUsingClient(ntMsg.NTS_BuildComponentArtilleryStartUsing);
    }

    public void SendBuildComponentArtilleryChangeAmmoClient(NTS_BuildComponentArtilleryChangeAmmo nts)
    {
        // Client asks the host to change the ammo item. The same
        // NTS_BuildComponentArtilleryChangeAmmo payload type is used for the request and for the
        // later server broadcast.
        NetworkMsgManager.SendMsgToHost(new NTMC_BuildComponentArtilleryChangeAmmo() { NTS_BuildComponentArtilleryChangeAmmo = nts }, 0);
    }
    public void OnNTMC_BuildComponentArtilleryChangeAmmo(NTMC_BuildComponentArtilleryChangeAmmo ntMsg, NTMsgInfo msgInfo)
    {
        NetworkMsgManager.PrintMsgLogServer(msgInfo);
        BuildComponentArtillery buildComponent = NTIdentityManager.GetObjectAs<BuildComponentArtillery>(ntMsg.NTS_BuildComponentArtilleryChangeAmmo.NTIdentityIDBuildComponent);
        // Unknown component: the request is dropped without a reply.
        if (buildComponent == null) return;

        // NTChangeAmmItemServer returns nothing here, so this handler never sends an invalid
        // notice for ammo changes. Any broadcast of the result comes through
        // SendBuildComponentArtilleryChangeAmmoServer.
        buildComponent.NTChangeAmmItemServer(ntMsg.NTS_BuildComponentArtilleryChangeAmmo);
    }

    public void SendBuildComponentArtilleryChangeAmmoServer(NTS_BuildComponentArtilleryChangeAmmo nts)
    {
        // Server broadcast of the ammo change, with a fresh SequenzID like the other broadcasts.
        NetworkMsgManager.SendMsgToAllClientsExceptMain(new NTMS_BuildComponentArtilleryChangeAmmo() { NTS_BuildComponentArtilleryChangeAmmo = nts, SequenzID = NTSequenzedControllerGeneral.CreateSequenzID() }, 0);
    }
    public void OnNTMS_BuildComponentArtilleryChangeAmmo(NTMS_BuildComponentArtilleryChangeAmmo ntMsg, NTMsgInfo msgInfo)
    {
        NetworkMainClient.NTSequenzedControllerGeneral.Execute(ntMsg.SequenzID, ntMsg, msgInfo, OnNTMS_BuildComponentArtilleryChangeAmmoAction);
    }
    public void OnNTMS_BuildComponentArtilleryChangeAmmoAction(NTMessageBase msg, NTMsgInfo msgInfo)
    {
        NetworkMsgManager.PrintMsgLogClient(msgInfo);
        NTMS_BuildComponentArtilleryChangeAmmo ntMsg = (NTMS_BuildComponentArtilleryChangeAmmo)msg;
        BuildComponentArtillery buildComponent = NTIdentityManager.GetObjectAs<BuildComponentArtillery>(ntMsg.NTS_BuildComponentArtilleryChangeAmmo.NTIdentityIDBuildComponent);
        // Applies the ammo change on the client without a null check on the looked-up artillery.
        buildComponent.NTChangeAmmItemClient(ntMsg.NTS_BuildComponentArtilleryChangeAmmo);
    }
    /**************************************************************************************/
    //BC - Turret
    /**************************************************************************************/

    public void SendBuildComponentTurretSetTargetServer(NTS_BuildComponentTurretSetTarget nts)
    {
        // Broadcasts a turret target chosen on the server. Clients never request a target through
        // this class.
        NetworkMsgManager.SendMsgToAllClientsExceptMain(new NTMS_BuildComponentTurretSetTarget() { NTS_BuildComponentTurretSetTarget = nts, SequenzID = NTSequenzedControllerGeneral.CreateSequenzID() }, 0);
    }
    public void OnNTMS_BuildComponentTurretSetTarget(NTMS_BuildComponentTurretSetTarget ntMsg, NTMsgInfo msgInfo)
    {
        NetworkMainClient.NTSequenzedControllerGeneral.Execute(ntMsg.SequenzID, ntMsg, msgInfo, OnNTMS_BuildComponentTurretSetTargetAction);
    }
    public void OnNTMS_BuildComponentTurretSetTargetAction(NTMessageBase msg, NTMsgInfo msgInfo)
    {
        NetworkMsgManager.PrintMsgLogClient(msgInfo);
        NTMS_BuildComponentTurretSetTarget ntMsg = (NTMS_BuildComponentTurretSetTarget)msg;
        BuildComponentTurret buildComponent = NTIdentityManager.GetObjectAs<BuildComponentTurret>(ntMsg.NTS_BuildComponentTurretSetTarget.NTIdentityIDBuildComponent);
        // Applies the server's target to the client's turret copy.
        buildComponent.NTSetTargetClient(ntMsg.NTS_BuildComponentTurretSetTarget);
    }

    public void SendBuildComponentTurretSetStateServer(NTS_BuildComponentTurretSetState nts)
    {
        // Broadcasts a turret state change, applied on clients through NTSetStateFromNTS.
        NetworkMsgManager.SendMsgToAllClientsExceptMain(new NTMS_BuildComponentTurretSetState() { NTS_BuildComponentTurretSetState = nts, SequenzID = NTSequenzedControllerGeneral.CreateSequenzID() }, 0);
    }
    public void OnNTMS_BuildComponentTurretSetState(NTMS_BuildComponentTurretSetState ntMsg, NTMsgInfo msgInfo)
    {
        NetworkMainClient.NTSequenzedControllerGeneral.Execute(ntMsg.SequenzID, ntMsg, msgInfo, OnNTMS_BuildComponentTurretSetStateAction);
    }
    public void OnNTMS_BuildComponentTurretSetStateAction(NTMessageBase msg, NTMsgInfo msgInfo)
    {
        NetworkMsgManager.PrintMsgLogClient(msgInfo);
        NTMS_BuildComponentTurretSetState ntMsg = (NTMS_BuildComponentTurretSetState)msg;
        BuildComponentTurret buildComponent = NTIdentityManager.GetObjectAs<BuildComponentTurret>(ntMsg.NTS_BuildComponentTurretSetState.NTIdentityIDBuildComponent);
        buildComponent.NTSetStateFromNTS(ntMsg.NTS_BuildComponentTurretSetState);
    }

    /**************************************************************************************/
    //BC - AnimalCage
    /**************************************************************************************/
    public void SendBuildComponentAnimalCageUpdateClient(NTS_BuildComponentAnimalCageUpdate nts)
    {
        // Client requests a cage update from the host. The payload type is shared with the server
        // broadcast below.
        NetworkMsgManager.SendMsgToHost(new NTMC_BuildComponentAnimalCageUpdate() { NTS_BuildComponentAnimalCageUpdate = nts }, 0);
    }
    public void OnNTMC_BuildComponentAnimalCageUpdate(NTMC_BuildComponentAnimalCageUpdate ntMsg, NTMsgInfo msgInfo)
    {
        NetworkMsgManager.PrintMsgLogServer(msgInfo);
        BuildComponentAnimalCage buildComponent = NTIdentityManager.GetObjectAs<BuildComponentAnimalCage>(ntMsg.NTS_BuildComponentAnimalCageUpdate.NTIdentityIDBuildComponent);
        // Applies the update on the server only when the cage exists; otherwise the request is
        // ignored and nothing is sent back.
        if(buildComponent != null)
        {
            buildComponent.NTBuildComponentAnimalCageUpdateServer(ntMsg.NTS_BuildComponentAnimalCageUpdate);
        }

    }

    public void SendBuildComponentAnimalCageUpdateServer(NTS_BuildComponentAnimalCageUpdate nts)
    {
        // Server broadcast of the cage update. Its receiver is OnNTMS_BuildComponentAnimalUpdate,
        // whose name omits "Cage" but which takes the cage message type.
        NetworkMsgManager.SendMsgToAllClientsExceptMain(new NTMS_BuildComponentAnimalCageUpdate() { NTS_BuildComponentAnimalCageUpdate = nts, SequenzID = NTSequenzedControllerGeneral.CreateSequenzID() }, 0);
    }
    public void OnNTMS_BuildComponentAnimalUpdate(NTMS_BuildComponentAnimalCageUpdate ntMsg, NTMsgInfo msgInfo)
    {
        NetworkMainClient.NTSequenzedControllerGeneral.Execute(ntMsg.SequenzID, ntMsg, msgInfo, OnNTMS_BuildComponentAnimalUpdateAction);
    }
    public void OnNTMS_BuildComponentAnimalUpdateAction(NTMessageBase msg, NTMsgInfo msgInfo)
    {
        NetworkMsgManager.PrintMsgLogClient(msgInfo);
        NTMS_BuildComponentAnimalCageUpdate ntMsg = (NTMS_BuildComponentAnimalCageUpdate)msg;
        BuildComponentAnimalCage buildComponent = NTIdentityManager.GetObjectAs<BuildComponentAnimalCage>(ntMsg.NTS_BuildComponentAnimalCageUpdate.NTIdentityIDBuildComponent);
        // Client applies the cage update through NTBuildComponentAnimalCageUpdateClient on the
        // looked-up cage.
        buildComponent.NTBuildComponentAnimalCageUpdateClient(ntMsg.NTS_BuildComponentAnimalCageUpdate);
    }
    /**************************************************************************************/
    //BC - Main
    /**************************************************************************************/
    public void SendBuildComponentActionInvalid(NetworkConnection ntConnection, BuildComponent buildComponent, int reason)
    {
        // Reads buildComponent.NTIdentity.ID first, so a null component throws here before
        // anything is applied or sent. The reason code is copied into the payload unchanged, for
        // example REASON_ARTILLERY_NO_AMMO from the artillery settings handler.
        NTS_BuildComponentActionInValid nts = new NTS_BuildComponentActionInValid() { NTIdentityIDBuildComponent = buildComponent.NTIdentity.ID, Reason = reason};
        // Applied locally before broadcasting so the host's own copy shows the invalid state. The
        // broadcast goes to clients except main, and main would otherwise never receive it.
        BuildComponentActionInvalidAction(buildComponent, reason);
        // Goes to all clients except main, not only to the client whose request failed, so every
        // client's copy of the component reflects the rejection.
        NetworkMsgManager.SendMsgToAllClientsExceptMain(new NTMS_BuildComponentActionInValid() { NTS_BuildComponentActionInValid = nts, SequenzID = NTSequenzedControllerGeneral.CreateSequenzID() }, 0);
    }
    public void OnNTMS_BuildComponentActionInValid(NTMS_BuildComponentActionInValid ntMsg, NTMsgInfo msgInfo)
    {
        // Client-side receipt of the invalid notice, routed through the sequenced controller like
        // the other broadcasts.
        NetworkMainClient.NTSequenzedControllerGeneral.Execute(ntMsg.SequenzID, ntMsg, msgInfo, OnNTMS_BuildComponentActionInValidAction);
    }
    public void OnNTMS_BuildComponentActionInValidAction(NTMessageBase msg, NTMsgInfo msgInfo)
    {
        NetworkMsgManager.PrintMsgLogClient(msgInfo);
        NTMS_BuildComponentActionInValid ntMsg = (NTMS_BuildComponentActionInValid)msg;
        BuildComponent buildComponent = NTIdentityManager.GetObjectAs<BuildComponent>(ntMsg.NTS_BuildComponentActionInValid.NTIdentityIDBuildComponent);
        // The looked-up component may be null, which is allowed here because
        // BuildComponentActionInvalidAction checks for null before doing anything.
        BuildComponentActionInvalidAction(buildComponent, ntMsg.NTS_BuildComponentActionInValid.Reason);
    }

    /// <summary>
    /// Shared by the host (called directly from SendBuildComponentActionInvalid) and the clients
    /// (from the Action callback), so both apply the same reaction to an invalid notice.
    /// </summary>
    private void BuildComponentActionInvalidAction(BuildComponent buildComponent, int reason)
    {
        if (buildComponent == null) return;
        // GetType() == typeof(...) matches the exact runtime type only. A subclass of
        // BuildComponentArtillery would not match, and every other component type is silently
        // ignored.
        if (buildComponent.GetType() == typeof(BuildComponentArtillery))
        {
            ((BuildComponentArtillery)buildComponent).SetBuildComponentInvalidFromNTS(reason);
        }
    }

    /**************************************************************************************/
    //BC - ResourceScanner
    /**************************************************************************************/
    public void SendBuildComponentResourceScannerUpdateServer(NTS_BuildComponentResourceScannerUpdate nts)
    {
        // The scanner looked up here is not used before sending. The broadcast carries the payload
        // exactly as the caller built it.
        BuildComponentResourceScanner buildComponent = NTIdentityManager.GetObjectAs<BuildComponentResourceScanner>(nts.NTIdentityIDBuildComponent);
        NetworkMsgManager.SendMsgToAllClientsExceptMain(new NTMS_BuildComponentResourceScannerUpdate() { NTS_BuildComponentResourceScannerUpdate = nts, SequenzID = NTSequenzedControllerGeneral.CreateSequenzID() }, 0);
    }
    public void OnNTMS_BuildComponentResourceScannerUpdate(NTMS_BuildComponentResourceScannerUpdate ntMsg, NTMsgInfo msgInfo)
    {
        NetworkMainClient.NTSequenzedControllerGeneral.Execute(ntMsg.SequenzID, ntMsg, msgInfo, OnNTMS_BuildComponentResourceScannerUpdateAction);
    }
    public void OnNTMS_BuildComponentResourceScannerUpdateAction(NTMessageBase msg, NTMsgInfo msgInfo)
    {
        NetworkMsgManager.PrintMsgLogClient(msgInfo);
        NTMS_BuildComponentResourceScannerUpdate ntMsg = (NTMS_BuildComponentResourceScannerUpdate)msg;
        BuildComponentResourceScanner buildComponent = NTIdentityManager.GetObjectAs<BuildComponentResourceScanner>(ntMsg.NTS_BuildComponentResourceScannerUpdate.NTIdentityIDBuildComponent);
        // The client applies the new radius to its scanner copy.
        buildComponent.NTChangeRadiusClient(ntMsg.NTS_BuildComponentResourceScannerUpdate);
    }

    /**************************************************************************************/
    //BC - MineralResourceSensor
    /**************************************************************************************/
    public void SendBuildComponentResourceScannerSetStateUpdate(NTS_BuildComponentResourceScannerSetStateUpdate nts)
    {
        // Broadcasts a scanner state change. On receipt it is routed to handlers named
        // MineralResourceSensor, but they take the ResourceScanner message type and look the
        // target up as BuildComponentResourceScanner.
        NetworkMsgManager.SendMsgToAllClientsExceptMain(new NTMS_BuildComponentResourceScannerSetStateUpdate() { NTS_BuildComponentResourceScannerSetStateUpdate = nts, SequenzID = NTSequenzedControllerGeneral.CreateSequenzID() }, 0);
    }
    public void OnNTMS_BuildComponentMineralResourceSensorSetStateUpdate(NTMS_BuildComponentResourceScannerSetStateUpdate ntMsg, NTMsgInfo msgInfo)
    {
        NetworkMainClient.NTSequenzedControllerGeneral.Execute(ntMsg.SequenzID, ntMsg, msgInfo, OnNTMS_BuildComponentMineralResourceSensorSetStateUpdateAction);
    }
    public void OnNTMS_BuildComponentMineralResourceSensorSetStateUpdateAction(NTMessageBase msg, NTMsgInfo msgInfo)
    {
        NetworkMsgManager.PrintMsgLogClient(msgInfo);
        NTMS_BuildComponentResourceScannerSetStateUpdate ntMsg = (NTMS_BuildComponentResourceScannerSetStateUpdate)msg;
        BuildComponentResourceScanner buildComponent = NTIdentityManager.GetObjectAs<BuildComponentResourceScanner>(ntMsg.NTS_BuildComponentResourceScannerSetStateUpdate.NTIdentityIDBuildComponent);
        // Applies the state through NTSetStateClient on the scanner.
        buildComponent.NTSetStateClient(ntMsg.NTS_BuildComponentResourceScannerSetStateUpdate);
    }

    /**************************************************************************************/
    //BC - DeepDrilling
    /**************************************************************************************/
    public void SendBuildComponentDeepDrillingChangeItemCount(NTS_BuildComponentDeepDrillingChangeItemCount nts)
    {
        // Broadcasts a changed item count for a deep-drilling component.
        NetworkMsgManager.SendMsgToAllClientsExceptMain(new NTMS_BuildComponentDeepDrillingChangeItemCount() { NTS_BuildComponentDeepDrillingChangeItemCount = nts, SequenzID = NTSequenzedControllerGeneral.CreateSequenzID() }, 0);
    }
    public void OnNTMS_BuildComponentDeepDrillingChangeItemCount(NTMS_BuildComponentDeepDrillingChangeItemCount ntMsg, NTMsgInfo msgInfo)
    {
        NetworkMainClient.NTSequenzedControllerGeneral.Execute(ntMsg.SequenzID, ntMsg, msgInfo, OnNTMS_BuildComponentDeepDrillingChangeItemCountAction);
    }
    public void OnNTMS_BuildComponentDeepDrillingChangeItemCountAction(NTMessageBase msg, NTMsgInfo msgInfo)
    {
        NetworkMsgManager.PrintMsgLogClient(msgInfo);
        NTMS_BuildComponentDeepDrillingChangeItemCount ntMsg = (NTMS_BuildComponentDeepDrillingChangeItemCount)msg;
        BuildComponentDeepDrilling buildComponent = NTIdentityManager.GetObjectAs<BuildComponentDeepDrilling>(ntMsg.NTS_BuildComponentDeepDrillingChangeItemCount.NTIdentityIDBuildComponent);
        // The client applies the new count through NTChangeItemCountClient on its deep-drilling
        // copy.
        buildComponent.NTChangeItemCountClient(ntMsg.NTS_BuildComponentDeepDrillingChangeItemCount);
    }

    /**************************************************************************************/
    //BC - RecourceBurner
    /**************************************************************************************/
    //ADD
    public void SendBuildComponentRecouceBurnAddRBJob(NTS_BuildComponentRecouceBurnAddRBJob nts)
    {
        // Client asks the host to add a resource-burn job. The job only appears on clients once
        // the host rebroadcasts it.
        NetworkMsgManager.SendMsgToHost(new NTMC_BuildComponentRecouceBurnAddRBJob() { NTS_BuildComponentRecouceBurnAddRBJob = nts}, 0);
    }
    public void OnNTMC_BuildComponentRecouceBurnAddRBJob(NTMC_BuildComponentRecouceBurnAddRBJob ntMsg, NTMsgInfo msgInfo)
    {
        NetworkMsgManager.PrintMsgLogServer(msgInfo);
        BuildComponentResourceBurner buildComponentResource = NTIdentityManager.GetObjectAs<BuildComponentResourceBurner>(ntMsg.NTS_BuildComponentRecouceBurnAddRBJob.NTIdentityIDBuildComponent);
        // Unknown burner: the request is dropped with no reply or invalid notice.
        if (buildComponentResource == null) return;

        // Passed by ref so the server method can change the message's payload field in place. The
        // broadcast on the next line sends that field as it stands after the call, so values the
        // server fills in or replaces reach the clients.
        buildComponentResource.NTSetAddRecourceBurnJobServer(ref ntMsg.NTS_BuildComponentRecouceBurnAddRBJob);
        // The add has no success check: it is always rebroadcast after the server method runs. The
        // requesting client (if it is not main) receives its own job back through this broadcast
        // like everyone else.
        NetworkMsgManager.SendMsgToAllClientsExceptMain(new NTMS_BuildComponentRecouceBurnAddRBJob() { NTS_BuildComponentRecouceBurnAddRBJob = ntMsg.NTS_BuildComponentRecouceBurnAddRBJob , SequenzID = NTSequenzedControllerGeneral.CreateSequenzID() }, 0);
    }
    public void OnNTMS_BuildComponentRecouceBurnAddRBJob(NTMS_BuildComponentRecouceBurnAddRBJob ntMsg, NTMsgInfo msgInfo)
    {
        
        // Routes the rebroadcast add into the sequenced controller so the add is applied only when
        // that controller invokes the Action.
        NetworkMainClient.NTSequenzedControllerGeneral.Execute(ntMsg.SequenzID, ntMsg, msgInfo, OnNTMS_BuildComponentRecouceBurnAddRBJobAction);
    }
    public void OnNTMS_BuildComponentRecouceBurnAddRBJobAction(NTMessageBase msg, NTMsgInfo msgInfo)
    {
        NetworkMsgManager.PrintMsgLogClient(msgInfo);
        NTMS_BuildComponentRecouceBurnAddRBJob ntMsg = (NTMS_BuildComponentRecouceBurnAddRBJob)msg;
        BuildComponentResourceBurner buildComponentResource = NTIdentityManager.GetObjectAs<BuildComponentResourceBurner>(ntMsg.NTS_BuildComponentRecouceBurnAddRBJob.NTIdentityIDBuildComponent);
        // Applies the add on the client's burner copy. The payload is the server-adjusted one, not
        // the client's original request.
        buildComponentResource.NTSetAddRecourceBurnJobClient(ntMsg.NTS_BuildComponentRecouceBurnAddRBJob);
    }
    //DELETE
    public void SendBuildComponentRecouceBurnDeleteRBJob(NTS_BuildComponentRecouceBurnDeleteRBJob nts)
    {
        // Client asks the host to delete a resource-burn job.
        NetworkMsgManager.SendMsgToHost(new NTMC_BuildComponentRecouceBurnDeleteRBJob() { NTS_BuildComponentRecouceBurnDeleteRBJob = nts }, 0);
    }
    public void OnNTMC_BuildComponentRecouceBurnDeleteRBJob(NTMC_BuildComponentRecouceBurnDeleteRBJob ntMsg, NTMsgInfo msgInfo)
    {
        NetworkMsgManager.PrintMsgLogServer(msgInfo);

        BuildComponentResourceBurner buildComponentResource = NTIdentityManager.GetObjectAs<BuildComponentResourceBurner>(ntMsg.NTS_BuildComponentRecouceBurnDeleteRBJob.NTIdentityIDBuildComponent);
        if (buildComponentResource == null) return;

        // SetDeleteRecourceBurnJobServer reports whether the delete succeeded and can adjust the
        // payload through ref. On false an invalid notice with reason 0 is broadcast instead of
        // the delete. On true the possibly adjusted payload is rebroadcast with a fresh SequenzID.
        if (!buildComponentResource.SetDeleteRecourceBurnJobServer(ref ntMsg.NTS_BuildComponentRecouceBurnDeleteRBJob))
        {
            //ANY PROBLEM WITH EXTERN DON'T SWITCH AT SERVER - CLIENTS WAIT FOR SWITCH
           SendBuildComponentRecourceBurnJobActionInvalid(msgInfo.NetworkConnection, buildComponentResource, 0);
        }
        else
        {
            NetworkMsgManager.SendMsgToAllClientsExceptMain(new NTMS_BuildComponentRecouceBurnDeleteRBJob() { NTS_BuildComponentRecouceBurnDeleteRBJob = ntMsg.NTS_BuildComponentRecouceBurnDeleteRBJob, SequenzID = NTSequenzedControllerGeneral.CreateSequenzID() }, 0);
        }
    }
    public void OnNTMS_BuildComponentRecouceBurnDeleteRBJob(NTMS_BuildComponentRecouceBurnDeleteRBJob ntMsg, NTMsgInfo msgInfo)
    {
        // Client receipt of a confirmed delete, sequenced like the rest.
        NetworkMainClient.NTSequenzedControllerGeneral.Execute(ntMsg.SequenzID, ntMsg, msgInfo, OnNTMS_BuildComponentRecouceBurnDeleteRBJobAction);
    }
    public void OnNTMS_BuildComponentRecouceBurnDeleteRBJobAction(NTMessageBase msg, NTMsgInfo msgInfo)
    {
        NetworkMsgManager.PrintMsgLogClient(msgInfo);
        NTMS_BuildComponentRecouceBurnDeleteRBJob ntMsg = (NTMS_BuildComponentRecouceBurnDeleteRBJob)msg;
        BuildComponentResourceBurner buildComponentResource = NTIdentityManager.GetObjectAs<BuildComponentResourceBurner>(ntMsg.NTS_BuildComponentRecouceBurnDeleteRBJob.NTIdentityIDBuildComponent);
        // Removes the job on the client using the server-confirmed payload.
        buildComponentResource.SetDeleteRecourceJobClient(ntMsg.NTS_BuildComponentRecouceBurnDeleteRBJob);
    }
    //EDIT
    public void SendBuildComponentRecouceBurnEditRBJob(NTS_BuildComponentRecouceBurnEditRBJob nts)
    {
        // Client asks the host to edit a resource-burn job.
        NetworkMsgManager.SendMsgToHost(new NTMC_BuildComponentRecouceBurnEditRBJob() { NTS_BuildComponentRecouceBurnEditRBJob = nts }, 0);
    }
    public void OnNTMC_BuildComponentRecouceBurnEditRBJob(NTMC_BuildComponentRecouceBurnEditRBJob ntMsg, NTMsgInfo msgInfo)
    {
        NetworkMsgManager.PrintMsgLogServer(msgInfo);

        BuildComponentResourceBurner buildComponentResource = NTIdentityManager.GetObjectAs<BuildComponentResourceBurner>(ntMsg.NTS_BuildComponentRecouceBurnEditRBJob.NTIdentityIDBuildComponent);
        if (buildComponentResource == null) return;

        // Same accept/reject split as delete: false broadcasts an invalid notice with reason 0,
        // and true rebroadcasts the edit.
        if (!buildComponentResource.SetEditRecourceBurnJobServer(ref ntMsg.NTS_BuildComponentRecouceBurnEditRBJob))
        {
            SendBuildComponentRecourceBurnJobActionInvalid(msgInfo.NetworkConnection, buildComponentResource, 0);
        }
        else
        {
            NetworkMsgManager.SendMsgToAllClientsExceptMain(new NTMS_BuildComponentRecouceBurnEditRBJob() { NTS_BuildComponentRecouceBurnEditRBJob = ntMsg.NTS_BuildComponentRecouceBurnEditRBJob, SequenzID = NTSequenzedControllerGeneral.CreateSequenzID() }, 0);
            // Runs after the edit has been handed to SendMsgToAllClientsExceptMain, so the edit
            // message is sent before anything this check does. It only runs when the edit was
            // accepted.
            buildComponentResource.CheckNpcJobValidAfterEditServer();
        }
    }
    public void OnNTMS_BuildComponentRecouceBurnEditRBJob(NTMS_BuildComponentRecouceBurnEditRBJob ntMsg, NTMsgInfo msgInfo)
    {
        NetworkMainClient.NTSequenzedControllerGeneral.Execute(ntMsg.SequenzID, ntMsg, msgInfo, OnNTMS_BuildComponentRecouceBurnEditRBJobAction);
    }
    public void OnNTMS_BuildComponentRecouceBurnEditRBJobAction(NTMessageBase msg, NTMsgInfo msgInfo)
    {
        NetworkMsgManager.PrintMsgLogClient(msgInfo);
        NTMS_BuildComponentRecouceBurnEditRBJob ntMsg = (NTMS_BuildComponentRecouceBurnEditRBJob)msg;
        BuildComponentResourceBurner buildComponentResource = NTIdentityManager.GetObjectAs<BuildComponentResourceBurner>(ntMsg.NTS_BuildComponentRecouceBurnEditRBJob.NTIdentityIDBuildComponent);
        // Applies the confirmed edit on the client's burner copy.
        buildComponentResource.SetEditRecourceBurnJobClient(ntMsg.NTS_BuildComponentRecouceBurnEditRBJob);
    }
    //SWAP
    public void SendBuildComponentRecouceBurnSwapRBJob(NTS_BuildComponentRecouceBurnSwapRBJob nts)
    {
        // Client asks the host to swap two resource-burn jobs.
        NetworkMsgManager.SendMsgToHost(new NTMC_BuildComponentRecouceBurnSwapRBJob() { NTS_BuildComponentRecouceBurnSwapRBJob = nts }, 0);
    }
    public void OnNTMC_BuildComponentRecouceBurnSwapRBJob(NTMC_BuildComponentRecouceBurnSwapRBJob ntMsg, NTMsgInfo msgInfo)
    {
        NetworkMsgManager.PrintMsgLogServer(msgInfo);
        BuildComponentResourceBurner buildComponentResource = NTIdentityManager.GetObjectAs<BuildComponentResourceBurner>(ntMsg.NTS_BuildComponentRecouceBurnSwapRBJob.NTIdentityIDBuildComponent);
        if (buildComponentResource == null) return;

        // Accepted swaps are rebroadcast; rejected ones produce an invalid notice with reason 0
        // and no swap message.
        if (!buildComponentResource.SetSwapRecourceBurnJobServer(ref ntMsg.NTS_BuildComponentRecouceBurnSwapRBJob))
        {
            SendBuildComponentRecourceBurnJobActionInvalid(msgInfo.NetworkConnection, buildComponentResource, 0);
        }
        else
        {
            NetworkMsgManager.SendMsgToAllClientsExceptMain(new NTMS_BuildComponentRecouceBurnSwapRBJob() { NTS_BuildComponentRecouceBurnSwapRBJob = ntMsg.NTS_BuildComponentRecouceBurnSwapRBJob, SequenzID = NTSequenzedControllerGeneral.CreateSequenzID() }, 0);
        }
    }
    public void OnNTMS_BuildComponentRecouceBurnSwapRBJob(NTMS_BuildComponentRecouceBurnSwapRBJob ntMsg, NTMsgInfo msgInfo)
    {
        NetworkMainClient.NTSequenzedControllerGeneral.Execute(ntMsg.SequenzID, ntMsg, msgInfo, OnNTMS_BuildComponentRecouceBurnSwapRBJobAction);
    }
    public void OnNTMS_BuildComponentRecouceBurnSwapRBJobAction(NTMessageBase msg, NTMsgInfo msgInfo)
    {
        NetworkMsgManager.PrintMsgLogClient(msgInfo);
        NTMS_BuildComponentRecouceBurnSwapRBJob ntMsg = (NTMS_BuildComponentRecouceBurnSwapRBJob)msg;
        BuildComponentResourceBurner buildComponentResource = NTIdentityManager.GetObjectAs<BuildComponentResourceBurner>(ntMsg.NTS_BuildComponentRecouceBurnSwapRBJob.NTIdentityIDBuildComponent);
        // Applies the confirmed swap on the client.
        buildComponentResource.SetSwapRecourceJobClient(ntMsg.NTS_BuildComponentRecouceBurnSwapRBJob);
    }
    //CANCEL
    public void SendBuildComponentRecouceBurnCancelRBJob(NTS_BuildComponentRecouceBurnCancelRBJob nts)
    {
        // Client asks the host to cancel a resource-burn job.
        NetworkMsgManager.SendMsgToHost(new NTMC_BuildComponentRecouceBurnCancelRBJob() { NTS_BuildComponentRecouceBurnCancelRBJob = nts }, 0);
    }
    public void OnNTMC_BuildComponentRecouceBurnCancelRBJob(NTMC_BuildComponentRecouceBurnCancelRBJob ntMsg, NTMsgInfo msgInfo)
    {
        NetworkMsgManager.PrintMsgLogServer(msgInfo);
        BuildComponentResourceBurner buildComponentResource = NTIdentityManager.GetObjectAs<BuildComponentResourceBurner>(ntMsg.NTS_BuildComponentRecouceBurnCancelRBJob.NTIdentityIDBuildComponent);
        if (buildComponentResource == null) return;

        // Same pattern: a false result sends the invalid notice and nothing else, while a true
        // result rebroadcasts the cancel.
        if (!buildComponentResource.SetCancelRecourceBurnJobServer(ref ntMsg.NTS_BuildComponentRecouceBurnCancelRBJob))
        {
            SendBuildComponentRecourceBurnJobActionInvalid(msgInfo.NetworkConnection, buildComponentResource, 0);
        }
        else
        {
            NetworkMsgManager.SendMsgToAllClientsExceptMain(new NTMS_BuildComponentRecouceBurnCancelRBJob() { NTS_BuildComponentRecouceBurnCancelRBJob = ntMsg.NTS_BuildComponentRecouceBurnCancelRBJob, SequenzID = NTSequenzedControllerGeneral.CreateSequenzID() }, 0);
        }
    }
    public void OnNTMS_BuildComponentRecouceBurnCancelRBJob(NTMS_BuildComponentRecouceBurnCancelRBJob ntMsg, NTMsgInfo msgInfo)
    {
        NetworkMainClient.NTSequenzedControllerGeneral.Execute(ntMsg.SequenzID, ntMsg, msgInfo, OnNTMS_BuildComponentRecouceBurnCancelRBJobAction);
    }
    public void OnNTMS_BuildComponentRecouceBurnCancelRBJobAction(NTMessageBase msg, NTMsgInfo msgInfo)
    {
        NetworkMsgManager.PrintMsgLogClient(msgInfo);
        NTMS_BuildComponentRecouceBurnCancelRBJob ntMsg = (NTMS_BuildComponentRecouceBurnCancelRBJob)msg;
        BuildComponentResourceBurner buildComponentResource = NTIdentityManager.GetObjectAs<BuildComponentResourceBurner>(ntMsg.NTS_BuildComponentRecouceBurnCancelRBJob.NTIdentityIDBuildComponent);
        // Applies the confirmed cancel on the client.
        buildComponentResource.SetCancelRecourceBurnJobClient(ntMsg.NTS_BuildComponentRecouceBurnCancelRBJob);
    }
    //SWITCH CURRENT
    public void SendBuildComponentRecouceBurnSwitchCurrentJob(NTS_BuildComponentRecouceBurnSwitchCurrentJob nts)
    {
        // Switching the current job is decided on the server only; there is no NTMC_ request for
        // it in this class.
        NetworkMsgManager.SendMsgToAllClientsExceptMain(new NTMS_BuildComponentRecouceBurnSwitchCurrentJob() { NTS_BuildComponentRecouceBurnSwitchCurrentJob = nts, SequenzID = NTSequenzedControllerGeneral.CreateSequenzID() }, 0);
    }
    public void OnNTMS_BuildComponentRecouceBurnSwitchCurrentJob(NTMS_BuildComponentRecouceBurnSwitchCurrentJob ntMsg, NTMsgInfo msgInfo)
    {
        NetworkMainClient.NTSequenzedControllerGeneral.Execute(ntMsg.SequenzID, ntMsg, msgInfo, OnNTMS_BuildComponentRecouceBurnSwitchCurrentJobAction);
    }
    public void OnNTMS_BuildComponentRecouceBurnSwitchCurrentJobAction(NTMessageBase msg, NTMsgInfo msgInfo)
    {
        NetworkMsgManager.PrintMsgLogClient(msgInfo);
        NTMS_BuildComponentRecouceBurnSwitchCurrentJob ntMsg = (NTMS_BuildComponentRecouceBurnSwitchCurrentJob)msg;
        BuildComponentResourceBurner buildComponentResource = NTIdentityManager.GetObjectAs<BuildComponentResourceBurner>(ntMsg.NTS_BuildComponentRecouceBurnSwitchCurrentJob.NTIdentityIDBuildComponent);
        // The client applies the switch through SwitchCurrentResourceBurnJobServerClient with the
        // broadcast payload.
        buildComponentResource.SwitchCurrentResourceBurnJobServerClient(ntMsg.NTS_BuildComponentRecouceBurnSwitchCurrentJob);
    }
    //INVALID
    public void SendBuildComponentRecourceBurnJobActionInvalid(NetworkConnection ntConnection, BuildComponent buildComponent, int reason)
    {
        // Every call site in this class passes reason 0, so clients currently receive 0 for all
        // burner rejections. The ID taken from buildComponent is used to look the object up again
        // as a BuildComponentResourceBurner on the next line.
        NTS_BuildComponentRecouceBurnJobActionInvalid nts = new NTS_BuildComponentRecouceBurnJobActionInvalid() { NTIdentityIDBuildComponent = buildComponent.NTIdentity.ID, Reason = reason };
        BuildComponentResourceBurner buildComponentResource = NTIdentityManager.GetObjectAs<BuildComponentResourceBurner>(nts.NTIdentityIDBuildComponent);
        // Applied on the host first, then broadcast, so the host's own burner and the clients'
        // copies receive the same invalid payload.
        buildComponentResource.NTInvalid(nts);
        
        // Reaches all clients except main, including clients that did not send the rejected
        // request.
        NetworkMsgManager.SendMsgToAllClientsExceptMain(new NTMS_BuildComponentRecourceBurnJobActionInvalid() { NTS_BuildComponentRecouceBurnJobActionInvalid = nts , SequenzID = NTSequenzedControllerGeneral.CreateSequenzID() }, 0);
    }
    public void OnNTMS_BuildComponentRecourceBurnJobActionInvalid(NTMS_BuildComponentRecourceBurnJobActionInvalid ntMsg, NTMsgInfo msgInfo)
    {
        // Only this receiver branches on NTSettings.IsServer(). On the server the Action runs at
        // once, bypassing the sequenced controller; on clients it is queued through Execute like
        // every other broadcast.
        if (NTSettings.IsServer())
        {
            // Calls the Action directly with the typed message, which is valid because the Action
            // accepts NTMessageBase.
            OnNTMS_BuildComponentRecourceBurnJobActionInvalidAction(ntMsg, msgInfo);
        }
        else
        {
            NetworkMainClient.NTSequenzedControllerGeneral.Execute(ntMsg.SequenzID, ntMsg, msgInfo, OnNTMS_BuildComponentRecourceBurnJobActionInvalidAction);
        }
    }
    public void OnNTMS_BuildComponentRecourceBurnJobActionInvalidAction(NTMessageBase msg, NTMsgInfo msgInfo)
    {
        // Logs through PrintMsgLogClient even when reached on the server via the direct call
        // above.
        NetworkMsgManager.PrintMsgLogClient(msgInfo);
        NTMS_BuildComponentRecourceBurnJobActionInvalid ntMsg = (NTMS_BuildComponentRecourceBurnJobActionInvalid)msg;
        BuildComponentResourceBurner buildComponentResource = NTIdentityManager.GetObjectAs<BuildComponentResourceBurner>(ntMsg.NTS_BuildComponentRecouceBurnJobActionInvalid.NTIdentityIDBuildComponent);
        // Applies NTInvalid on the burner with the received payload, the same call the server made
        // locally in SendBuildComponentRecourceBurnJobActionInvalid.
        buildComponentResource.NTInvalid(ntMsg.NTS_BuildComponentRecouceBurnJobActionInvalid);
    }

    /**************************************************************************************/
    //BC - Craft
    /**************************************************************************************/

    //ADD
    public void SendBuildComponentCraftAddCraftJob(NTS_BuildComponentCraftAddCraftJob nts)
    {
        // Client asks the host to add a craft job. The craft section mirrors the resource-burner
        // section message for message.
        NetworkMsgManager.SendMsgToHost(new NTMC_BuildComponentCraftAddCraftJob() { NTS_BuildComponentCraftAddCraftJob = nts}, 0);
    }
    public void OnNTMC_BuildComponentCraftAddCraftJob(NTMC_BuildComponentCraftAddCraftJob ntMsg, NTMsgInfo msgInfo)
    {
        NetworkMsgManager.PrintMsgLogServer(msgInfo);
        BuildComponentCraft buildComponent = NTIdentityManager.GetObjectAs<BuildComponentCraft>(ntMsg.NTS_BuildComponentCraftAddCraftJob.NTIdentityIDBuildComponent);
        // Unknown crafter: the request is dropped without reply.
        if (buildComponent == null) return;

        // By ref, so the server may fill in or replace the payload field before it is rebroadcast.
        // Like the burner add, there is no success check and the add is always rebroadcast.
        buildComponent.SetAddCraftJobServer(ref ntMsg.NTS_BuildComponentCraftAddCraftJob);
        NetworkMsgManager.SendMsgToAllClientsExceptMain(new NTMS_BuildComponentCraftAddCraftJob() { NTS_BuildComponentCraftAddCraftJob = ntMsg.NTS_BuildComponentCraftAddCraftJob, SequenzID = NTSequenzedControllerGeneral.CreateSequenzID() }, 0);
    }
    public void OnNTMS_BuildComponentCraftAddCraftJob(NTMS_BuildComponentCraftAddCraftJob ntMsg, NTMsgInfo msgInfo)
    {
        // Client receipt of the confirmed add, sequenced through the controller.
        NetworkMainClient.NTSequenzedControllerGeneral.Execute(ntMsg.SequenzID, ntMsg, msgInfo, OnNTMS_BuildComponentCraftAddCraftJobAction);
    }
    public void OnNTMS_BuildComponentCraftAddCraftJobAction(NTMessageBase msg, NTMsgInfo msgInfo)
    {
        NetworkMsgManager.PrintMsgLogClient(msgInfo);
        NTMS_BuildComponentCraftAddCraftJob ntMsg = (NTMS_BuildComponentCraftAddCraftJob)msg;
        BuildComponentCraft buildComponent = NTIdentityManager.GetObjectAs<BuildComponentCraft>(ntMsg.NTS_BuildComponentCraftAddCraftJob.NTIdentityIDBuildComponent);
        // Applies the server-adjusted add on the client's crafter copy.
        buildComponent.SetAddCraftJobClient(ntMsg.NTS_BuildComponentCraftAddCraftJob);
    }
    //DELETE
    public void SendBuildComponentCraftDeleteCraftJob(NTS_BuildComponentCraftDeleteCraftJob nts)
    {
        // Client asks the host to delete a craft job.
        NetworkMsgManager.SendMsgToHost(new NTMC_BuildComponentCraftDeleteCraftJob() { NTS_BuildComponentCraftDeleteCraftJob = nts }, 0);
    }
    public void OnNTMC_BuildComponentCraftDeleteCraftJob(NTMC_BuildComponentCraftDeleteCraftJob ntMsg, NTMsgInfo msgInfo)
    {
        NetworkMsgManager.PrintMsgLogServer(msgInfo);

        BuildComponentCraft buildComponent = NTIdentityManager.GetObjectAs<BuildComponentCraft>(ntMsg.NTS_BuildComponentCraftDeleteCraftJob.NTIdentityIDBuildComponent);
        if (buildComponent == null) return;

        // SetDeleteCraftJobServer returns success. False broadcasts a craft invalid notice with
        // reason 0; true rebroadcasts the possibly ref-adjusted payload.
        if (!buildComponent.SetDeleteCraftJobServer(ref ntMsg.NTS_BuildComponentCraftDeleteCraftJob))
        {
            //ANY PROBLEM WITH EXTERN DON'T SWITCH AT SERVER - CLIENTS WAIT FOR SWITCH
            SendBuildComponentCraftJobActionInvalid(msgInfo.NetworkConnection, buildComponent, 0);
        }
        else
        {
            NetworkMsgManager.SendMsgToAllClientsExceptMain(new NTMS_BuildComponentCraftDeleteCraftJob() { NTS_BuildComponentCraftDeleteCraftJob = ntMsg.NTS_BuildComponentCraftDeleteCraftJob, SequenzID = NTSequenzedControllerGeneral.CreateSequenzID() }, 0);
        }
    }
    public void OnNTMS_BuildComponentCraftDeleteCraftJob(NTMS_BuildComponentCraftDeleteCraftJob ntMsg, NTMsgInfo msgInfo)
    {
        NetworkMainClient.NTSequenzedControllerGeneral.Execute(ntMsg.SequenzID, ntMsg, msgInfo, OnNTMS_BuildComponentCraftDeleteCraftJobAction);
    }
    public void OnNTMS_BuildComponentCraftDeleteCraftJobAction(NTMessageBase msg, NTMsgInfo msgInfo)
    {
        NetworkMsgManager.PrintMsgLogClient(msgInfo);
        NTMS_BuildComponentCraftDeleteCraftJob ntMsg = (NTMS_BuildComponentCraftDeleteCraftJob)msg;
        BuildComponentCraft buildComponent = NTIdentityManager.GetObjectAs<BuildComponentCraft>(ntMsg.NTS_BuildComponentCraftDeleteCraftJob.NTIdentityIDBuildComponent);
        // Removes the job on the client using the confirmed payload.
        buildComponent.SetDeleteCraftJobClient(ntMsg.NTS_BuildComponentCraftDeleteCraftJob);
    }
    //EDIT
    public void SendBuildComponentCraftEditCraftJob(NTS_BuildComponentCraftEditCraftJob nts)
    {
        // Client asks the host to edit a craft job.
        NetworkMsgManager.SendMsgToHost(new NTMC_BuildComponentCraftEditCraftJob() { NTS_BuildComponentCraftEditCraftJob = nts }, 0);
    }
    public void OnNTMC_BuildComponentCraftEditCraftJob(NTMC_BuildComponentCraftEditCraftJob ntMsg, NTMsgInfo msgInfo)
    {
        NetworkMsgManager.PrintMsgLogServer(msgInfo);
        BuildComponentCraft buildComponent = NTIdentityManager.GetObjectAs<BuildComponentCraft>(ntMsg.NTS_BuildComponentCraftEditCraftJob.NTIdentityIDBuildComponent);
        if (buildComponent == null) return;

        // Rejected edits produce only the invalid notice; accepted ones are rebroadcast and then
        // checked by CheckNpcJobValidAfterEditServer.
        if (!buildComponent.SetEditCraftJobServer(ref ntMsg.NTS_BuildComponentCraftEditCraftJob))
        {
            SendBuildComponentCraftJobActionInvalid(msgInfo.NetworkConnection, buildComponent, 0);
        }
        else
        {
            NetworkMsgManager.SendMsgToAllClientsExceptMain(new NTMS_BuildComponentCraftEditCraftJob() { NTS_BuildComponentCraftEditCraftJob = ntMsg.NTS_BuildComponentCraftEditCraftJob, SequenzID = NTSequenzedControllerGeneral.CreateSequenzID() }, 0);
            // Runs only for accepted edits and after the edit broadcast has been sent, matching
            // the order used for resource-burner edits.
            buildComponent.CheckNpcJobValidAfterEditServer();
        }
    }
    public void OnNTMS_BuildComponentCraftEditCraftJob(NTMS_BuildComponentCraftEditCraftJob ntMsg, NTMsgInfo msgInfo)
    {
        NetworkMainClient.NTSequenzedControllerGeneral.Execute(ntMsg.SequenzID, ntMsg, msgInfo, OnNTMS_BuildComponentCraftEditCraftJobAction);
    }
    public void OnNTMS_BuildComponentCraftEditCraftJobAction(NTMessageBase msg, NTMsgInfo msgInfo)
    {
        NetworkMsgManager.PrintMsgLogClient(msgInfo);
        NTMS_BuildComponentCraftEditCraftJob ntMsg = (NTMS_BuildComponentCraftEditCraftJob)msg;
        BuildComponentCraft buildComponent = NTIdentityManager.GetObjectAs<BuildComponentCraft>(ntMsg.NTS_BuildComponentCraftEditCraftJob.NTIdentityIDBuildComponent);
        // Applies the confirmed edit on the client.
        buildComponent.SetEditCraftJobClient(ntMsg.NTS_BuildComponentCraftEditCraftJob);
    }
    //SWAP
    public void SendBuildComponentCraftSwapCraftJob(NTS_BuildComponentCraftSwapCraftJob nts)
    {
        // Client asks the host to swap two craft jobs.
        NetworkMsgManager.SendMsgToHost(new NTMC_BuildComponentCraftSwapCraftJob() { NTS_BuildComponentCraftSwapCraftJob = nts }, 0);
    }
    public void OnNTMC_BuildComponentCraftSwapCraftJob(NTMC_BuildComponentCraftSwapCraftJob ntMsg, NTMsgInfo msgInfo)
    {
        NetworkMsgManager.PrintMsgLogServer(msgInfo);
        BuildComponentCraft buildComponent = NTIdentityManager.GetObjectAs<BuildComponentCraft>(ntMsg.NTS_BuildComponentCraftSwapCraftJob.NTIdentityIDBuildComponent);
        if (buildComponent == null) return;

        // Swap result decides between the invalid notice with reason 0 and the rebroadcast, never
        // both.
        if (!buildComponent.SetSwapCraftJobServer(ref ntMsg.NTS_BuildComponentCraftSwapCraftJob))
        {
            SendBuildComponentCraftJobActionInvalid(msgInfo.NetworkConnection, buildComponent, 0);
        }
        else
        {
            NetworkMsgManager.SendMsgToAllClientsExceptMain(new NTMS_BuildComponentCraftSwapCraftJob() { NTS_BuildComponentCraftSwapCraftJob = ntMsg.NTS_BuildComponentCraftSwapCraftJob, SequenzID = NTSequenzedControllerGeneral.CreateSequenzID() }, 0);
        }
    }
    public void OnNTMS_BuildComponentCraftSwapCraftJob(NTMS_BuildComponentCraftSwapCraftJob ntMsg, NTMsgInfo msgInfo)
    {
        NetworkMainClient.NTSequenzedControllerGeneral.Execute(ntMsg.SequenzID, ntMsg, msgInfo, OnNTMS_BuildComponentCraftSwapCraftJobAction);
    }
    public void OnNTMS_BuildComponentCraftSwapCraftJobAction(NTMessageBase msg, NTMsgInfo msgInfo)
    {
        NetworkMsgManager.PrintMsgLogClient(msgInfo);
        NTMS_BuildComponentCraftSwapCraftJob ntMsg = (NTMS_BuildComponentCraftSwapCraftJob)msg;
        BuildComponentCraft buildComponent = NTIdentityManager.GetObjectAs<BuildComponentCraft>(ntMsg.NTS_BuildComponentCraftSwapCraftJob.NTIdentityIDBuildComponent);
        // Applies the confirmed swap on the client.
        buildComponent.SetSwapCraftJobClient(ntMsg.NTS_BuildComponentCraftSwapCraftJob);
    }
    //CANCEL
    public void SendBuildComponentCraftCancelCraftJob(NTS_BuildComponentCraftCancelCraftJob nts)
    {
        // Client asks the host to cancel a craft job.
        NetworkMsgManager.SendMsgToHost(new NTMC_BuildComponentCraftCancelCraftJob() { NTS_BuildComponentCraftCancelCraftJob = nts }, 0);
    }
    public void OnNTMC_BuildComponentCraftCancelCraftJob(NTMC_BuildComponentCraftCancelCraftJob ntMsg, NTMsgInfo msgInfo)
    {
        NetworkMsgManager.PrintMsgLogServer(msgInfo);
        BuildComponentCraft buildComponent = NTIdentityManager.GetObjectAs<BuildComponentCraft>(ntMsg.NTS_BuildComponentCraftCancelCraftJob.NTIdentityIDBuildComponent);
        if (buildComponent == null) return;

        // A false result means no cancel is broadcast, only the invalid notice.
        if (!buildComponent.SetCancelCraftJobServer(ref ntMsg.NTS_BuildComponentCraftCancelCraftJob))
        {
            SendBuildComponentCraftJobActionInvalid(msgInfo.NetworkConnection, buildComponent, 0);
        }
        else
        {
            NetworkMsgManager.SendMsgToAllClientsExceptMain(new NTMS_BuildComponentCraftCancelCraftJob() { NTS_BuildComponentCraftCancelCraftJob = ntMsg.NTS_BuildComponentCraftCancelCraftJob, SequenzID = NTSequenzedControllerGeneral.CreateSequenzID()}, 0);
        }
    }
    public void OnNTMS_BuildComponentCraftCancelCraftJob(NTMS_BuildComponentCraftCancelCraftJob ntMsg, NTMsgInfo msgInfo)
    {
        NetworkMainClient.NTSequenzedControllerGeneral.Execute(ntMsg.SequenzID, ntMsg, msgInfo, OnNTMS_BuildComponentCraftCancelCraftJobAction);
    }
    public void OnNTMS_BuildComponentCraftCancelCraftJobAction(NTMessageBase msg, NTMsgInfo msgInfo)
    {
        NetworkMsgManager.PrintMsgLogClient(msgInfo);
        NTMS_BuildComponentCraftCancelCraftJob ntMsg = (NTMS_BuildComponentCraftCancelCraftJob)msg;
        BuildComponentCraft buildComponent = NTIdentityManager.GetObjectAs<BuildComponentCraft>(ntMsg.NTS_BuildComponentCraftCancelCraftJob.NTIdentityIDBuildComponent);
        // Applies the confirmed cancel on the client.
        buildComponent.SetCancelCraftJobClient(ntMsg.NTS_BuildComponentCraftCancelCraftJob);
    }
    //SWITCH CURRENT
    public void SendBuildComponentCraftSwitchCurrentJob(NTS_BuildComponentCraftSwitchCurrentJob nts)
    {
        // Current-job switches are decided on the server and only broadcast; clients never request
        // them through this class.
        NetworkMsgManager.SendMsgToAllClientsExceptMain(new NTMS_BuildComponentCraftSwitchCurrentJob() { NTS_BuildComponentCraftSwitchCurrentJob = nts, SequenzID = NTSequenzedControllerGeneral.CreateSequenzID() }, 0);
    }
    public void OnNTMS_BuildComponentCraftSwitchCurrentJob(NTMS_BuildComponentCraftSwitchCurrentJob ntMsg, NTMsgInfo msgInfo)
    {
        NetworkMainClient.NTSequenzedControllerGeneral.Execute(ntMsg.SequenzID, ntMsg, msgInfo, OnNTMS_BuildComponentCraftSwitchCurrentJobAction);
    }
    public void OnNTMS_BuildComponentCraftSwitchCurrentJobAction(NTMessageBase msg, NTMsgInfo msgInfo)
    {
        NetworkMsgManager.PrintMsgLogClient(msgInfo);
        NTMS_BuildComponentCraftSwitchCurrentJob ntMsg = (NTMS_BuildComponentCraftSwitchCurrentJob)msg;
        BuildComponentCraft buildComponent = NTIdentityManager.GetObjectAs<BuildComponentCraft>(ntMsg.NTS_BuildComponentCraftSwitchCurrentJob.NTIdentityIDBuildComponent);
        buildComponent.SwitchCurrentCraftJobServerClient(ntMsg.NTS_BuildComponentCraftSwitchCurrentJob);
    }
    //SWITCH UPGRADE
    public void SendBuildComponentCraftSwitchUpgradeJob(NTS_BuildComponentCraftSwitchUpgradeJob nts)
    {
        // Like the current-job switch, the upgrade-job switch is server-only and reaches clients
        // through this broadcast.
        NetworkMsgManager.SendMsgToAllClientsExceptMain(new NTMS_BuildComponentCraftSwitchUpgradeJob() { NTS_BuildComponentCraftSwitchUpgradeJob = nts, SequenzID = NTSequenzedControllerGeneral.CreateSequenzID() }, 0);
    }
    public void OnNTMS_BuildComponentCraftSwitchUpgradeJob(NTMS_BuildComponentCraftSwitchUpgradeJob ntMsg, NTMsgInfo msgInfo)
    {
        NetworkMainClient.NTSequenzedControllerGeneral.Execute(ntMsg.SequenzID, ntMsg, msgInfo, OnNTMS_BuildComponentCraftSwitchUpgradeJobAction);
    }
    public void OnNTMS_BuildComponentCraftSwitchUpgradeJobAction(NTMessageBase msg, NTMsgInfo msgInfo)
    {
        NetworkMsgManager.PrintMsgLogClient(msgInfo);
        NTMS_BuildComponentCraftSwitchUpgradeJob ntMsg = (NTMS_BuildComponentCraftSwitchUpgradeJob)msg;
        BuildComponentCraft buildComponent = NTIdentityManager.GetObjectAs<BuildComponentCraft>(ntMsg.NTS_BuildComponentCraftSwitchUpgradeJob.NTIdentityIDBuildComponent);
        // Applies the upgrade switch through SwitchCurrentUpgradeJobServerClient on the client's
        // crafter.
        buildComponent.SwitchCurrentUpgradeJobServerClient(ntMsg.NTS_BuildComponentCraftSwitchUpgradeJob);
    }
    //INVALID

    public void SendBuildComponentCraftJobActionInvalid(NetworkConnection ntConnection, BuildComponent buildComponent, int reason)
    {
        // All four call sites pass reason 0. As in the burner version, the component's ID is used
        // to look it up again, this time as a BuildComponentCraft.
        NTS_BuildComponentCraftJobActionInvalid nts = new NTS_BuildComponentCraftJobActionInvalid() { NTIdentityIDBuildComponent = buildComponent.NTIdentity.ID, Reason = reason };
        BuildComponentCraft buildComponentCraft = NTIdentityManager.GetObjectAs<BuildComponentCraft>(nts.NTIdentityIDBuildComponent);
        // Applied locally on the host before broadcasting so the host's crafter shows the
        // rejection too.
        buildComponentCraft.InValidFromNTS(nts);

        // Broadcast to all clients except main with a fresh SequenzID.
        NetworkMsgManager.SendMsgToAllClientsExceptMain(new NTMS_BuildComponentCraftJobActionInvalid() { NTS_BuildComponentCraftJobActionInvalid = nts, SequenzID = NTSequenzedControllerGeneral.CreateSequenzID() }, 0);
    }
    public void OnNTMS_BuildComponentCraftJobActionInvalid(NTMS_BuildComponentCraftJobActionInvalid ntMsg, NTMsgInfo msgInfo)
    {
        // Unlike the burner invalid receiver, this one has no IsServer branch and always goes
        // through the sequenced controller.
        NetworkMainClient.NTSequenzedControllerGeneral.Execute(ntMsg.SequenzID, ntMsg, msgInfo, OnNTMS_BuildComponentCraftJobActionInvalidAction);
    }
    public void OnNTMS_BuildComponentCraftJobActionInvalidAction(NTMessageBase msg, NTMsgInfo msgInfo)
    {
        NetworkMsgManager.PrintMsgLogClient(msgInfo);
        NTMS_BuildComponentCraftJobActionInvalid ntMsg = (NTMS_BuildComponentCraftJobActionInvalid)msg;

        BuildComponentCraft buildComponentCraft = NTIdentityManager.GetObjectAs<BuildComponentCraft>(ntMsg.NTS_BuildComponentCraftJobActionInvalid.NTIdentityIDBuildComponent);
        // Applies the same InValidFromNTS call the host made locally.
        buildComponentCraft.InValidFromNTS(ntMsg.NTS_BuildComponentCraftJobActionInvalid);
    }

    /**************************************************************************************/
    //BC - Item
    /**************************************************************************************/

    //BC - Add Item
    public void SendBuildComponentAddItem(NTS_BuildComponentAddItem nts)
    {
        // Server broadcast of an item added to a component's inventory.
        NetworkMsgManager.SendMsgToAllClientsExceptMain(new NTMS_BuildComponentAddItem() { NTS_BuildComponentAddItem = nts, SequenzID = NTSequenzedControllerGeneral.CreateSequenzID() }, 0);
    }
    public void OnNTMS_BuildComponentAddItem(NTMS_BuildComponentAddItem ntMsg, NTMsgInfo msgInfo)
    {
        NetworkMainClient.NTSequenzedControllerGeneral.Execute(ntMsg.SequenzID, ntMsg, msgInfo, OnNTMS_BuildComponentAddItemAction);
    }
    public void OnNTMS_BuildComponentAddItemAction(NTMessageBase msg, NTMsgInfo msgInfo)
    {
        NetworkMsgManager.PrintMsgLogClient(msgInfo);
        NTMS_BuildComponentAddItem ntMsg = (NTMS_BuildComponentAddItem)msg;
        BuildComponent buildComponent = NTIdentityManager.GetObjectAs<BuildComponent>(ntMsg.NTS_BuildComponentAddItem.NTIdentityIDBuildComponent);
        // The item is applied through the component's BCI member, so any component type with a BCI
        // can receive it.
        buildComponent.BCI.NTAddItemClient(ntMsg.NTS_BuildComponentAddItem);
    }

    //BC - Remove Item
    public void SendBuildComponentRemoveItem(NTS_BuildComponentRemoveItem nts)
    {
        // The crafter looked up here is not used before sending, so the payload is broadcast as
        // given, even for components that are not crafters.
        BuildComponentCraft buildComponent = NTIdentityManager.GetObjectAs<BuildComponentCraft>(nts.NTIdentityIDBuildComponent);
        NetworkMsgManager.SendMsgToAllClientsExceptMain(new NTMS_BuildComponentRemoveItem() { NTS_BuildComponentRemoveItem = nts, SequenzID = NTSequenzedControllerGeneral.CreateSequenzID() }, 0);
    }
    public void OnNTMS_BuildComponentRemoveItem(NTMS_BuildComponentRemoveItem ntMsg, NTMsgInfo msgInfo)
    {
        NetworkMainClient.NTSequenzedControllerGeneral.Execute(ntMsg.SequenzID, ntMsg, msgInfo, OnNTMS_BuildComponentRemoveItemAction);
    }
    public void OnNTMS_BuildComponentRemoveItemAction(NTMessageBase msg, NTMsgInfo msgInfo)
    {
        NetworkMsgManager.PrintMsgLogClient(msgInfo);
        NTMS_BuildComponentRemoveItem ntMsg = (NTMS_BuildComponentRemoveItem)msg;
        BuildComponent buildComponent = NTIdentityManager.GetObjectAs<BuildComponent>(ntMsg.NTS_BuildComponentRemoveItem.NTIdentityIDBuildComponent);
        // Removal goes through BCI on a component looked up as the base BuildComponent, so the
        // receiving side is not limited to crafters.
        buildComponent.BCI.NTRemoveItemClient(ntMsg.NTS_BuildComponentRemoveItem);
    }

    //BC CRAFT - FINISH CURRENT
    public void SendBuildComponentCraftFinishCraftJob(NTS_BuildComponentCraftFinishCraftJob nts)
    {
        // As with item removal, the looked-up crafter is not used before the broadcast.
        BuildComponentCraft buildComponentCraft = NTIdentityManager.GetObjectAs<BuildComponentCraft>(nts.NTIdentityIDBuildComponent);
        NetworkMsgManager.SendMsgToAllClientsExceptMain(new NTMS_BuildComponentCraftFinishCraftJob() { NTS_BuildComponentCraftFinishCraftJob = nts, SequenzID = NTSequenzedControllerGeneral.CreateSequenzID() }, 0);
    }
    public void OnNTMS_BuildComponentCraftFinishCraftJob(NTMS_BuildComponentCraftFinishCraftJob ntMsg, NTMsgInfo msgInfo)
    {
        NetworkMainClient.NTSequenzedControllerGeneral.Execute(ntMsg.SequenzID, ntMsg, msgInfo, OnNTMS_BuildComponentCraftFinishCraftJobAction);
    }
    public void OnNTMS_BuildComponentCraftFinishCraftJobAction(NTMessageBase msg, NTMsgInfo msgInfo)
    {
        NetworkMsgManager.PrintMsgLogClient(msgInfo);
        NTMS_BuildComponentCraftFinishCraftJob ntMsg = (NTMS_BuildComponentCraftFinishCraftJob)msg;
        BuildComponentCraft buildComponentCraft = NTIdentityManager.GetObjectAs<BuildComponentCraft>(ntMsg.NTS_BuildComponentCraftFinishCraftJob.NTIdentityIDBuildComponent);
        // The client completes the current craft job through NTFinishCraftJobClient.
        buildComponentCraft.NTFinishCraftJobClient(ntMsg.NTS_BuildComponentCraftFinishCraftJob);
    }

    //BC RECOURCE BURNER - FINISH CURRENT
    public void SendBuildComponentRecouceBurnFinishRBJob(NTS_BuildComponentRecouceBurnFinishRBJob nts)
    {
        // Same shape as the craft finish: the lookup does not affect what is sent.
        BuildComponentResourceBurner buildComponentResourceBurner = NTIdentityManager.GetObjectAs<BuildComponentResourceBurner>(nts.NTIdentityIDBuildComponent);
        NetworkMsgManager.SendMsgToAllClientsExceptMain(new NTMS_BuildComponentRecouceBurnFinishRBJob() { NTS_BuildComponentRecouceBurnFinishRBJob = nts, SequenzID = NTSequenzedControllerGeneral.CreateSequenzID() }, 0);
    }
    public void OnNTMS_BuildComponentRecouceBurnFinishRBJob(NTMS_BuildComponentRecouceBurnFinishRBJob ntMsg, NTMsgInfo msgInfo)
    {
        NetworkMainClient.NTSequenzedControllerGeneral.Execute(ntMsg.SequenzID, ntMsg, msgInfo, OnNTMS_BuildComponentRecouceBurnFinishRBJobAction);
    }
    public void OnNTMS_BuildComponentRecouceBurnFinishRBJobAction(NTMessageBase msg, NTMsgInfo msgInfo)
    {
        NetworkMsgManager.PrintMsgLogClient(msgInfo);
        NTMS_BuildComponentRecouceBurnFinishRBJob ntMsg = (NTMS_BuildComponentRecouceBurnFinishRBJob)msg;
        BuildComponentResourceBurner buildComponentResourceBurner = NTIdentityManager.GetObjectAs<BuildComponentResourceBurner>(ntMsg.NTS_BuildComponentRecouceBurnFinishRBJob.NTIdentityIDBuildComponent);
        // The client completes the current burn job on its burner copy.
        buildComponentResourceBurner.NTFinishRecourceBurnJobClient(ntMsg.NTS_BuildComponentRecouceBurnFinishRBJob);
    }

    /**************************************************************************************/
    //BC Npc
    /**************************************************************************************/
    public void SendBuildComponentLinkNpcClient(NTS_BuildComponentLinkNpc nts)
    {
        // Client asks the host to link an NPC to a component. The same payload type is used by the
        // server broadcast SendBuildComponentLinkNpcServer.
        NetworkMsgManager.SendMsgToHost(new NTMC_BuildComponentLinkNpc() { NTS_BuildComponentLinkNpc = nts }, 0);
    }
    public void OnNTMC_BuildComponentLinkNpc(NTMC_BuildComponentLinkNpc ntMsg, NTMsgInfo msgInfo)
    {
        NetworkMsgManager.PrintMsgLogServer(msgInfo);
        BuildComponent buildComponent = NTIdentityManager.GetObjectAs<BuildComponent>(ntMsg.NTS_BuildComponentLinkNpc.NTIdentityIDBuildComponent);
        // Unknown component: nothing happens and nothing is sent back.
        if (buildComponent == null) return;

        // Bed, grave and space program are tested in turn with is. A component of any other type
        // falls through every check and the request has no effect.
        if (buildComponent is BuildComponentBed)
        {
            BuildComponentBed buildComponentBed = (BuildComponentBed)buildComponent;
            // On a failed link the invalid notice is sent and the method returns at once, so no
            // later type check runs for that request.
            if (!buildComponentBed.LinkNpcServer(ntMsg.NTS_BuildComponentLinkNpc))
            {
                SendBuildComponentLinkInvalid(msgInfo.NetworkConnection, buildComponentBed, 0);
                return;
            }
        }
        if (buildComponent is BuildComponentGrave)
        {
            BuildComponentGrave buildComponentGrave = (BuildComponentGrave)buildComponent;
            // Grave links are validated by the grave itself, with the same invalid-and-return
            // handling on failure.
            if (!buildComponentGrave.LinkNpcServer(ntMsg.NTS_BuildComponentLinkNpc))
            {
                SendBuildComponentLinkInvalid(msgInfo.NetworkConnection, buildComponentGrave, 0);
                return;
            }
        }
        // For a space program the link is handled by its SPNpcsInfoAll member rather than by the
        // component.
        if (buildComponent is BuildComponentSpaceProgram)
        {
            BuildComponentSpaceProgram buildComponentSPA = (BuildComponentSpaceProgram)buildComponent;
            // Success in any branch sends nothing from this handler. Clients learn of accepted
            // links only through SendBuildComponentLinkNpcServer.
            if (!buildComponentSPA.SPNpcsInfoAll.LinkNpcServer(ntMsg.NTS_BuildComponentLinkNpc))
            {
                SendBuildComponentLinkInvalid(msgInfo.NetworkConnection, buildComponentSPA, 0);
                return;
            }
        }
    }

    public void SendBuildComponentLinkNpcServer(NTS_BuildComponentLinkNpc nts)
    {
        // Server broadcast of an accepted NPC link, received through OnNTMS_BuildComponentLinkNpc.
        NetworkMsgManager.SendMsgToAllClientsExceptMain(new NTMS_BuildComponentLinkNpc() { NTS_BuildComponentLinkNpc = nts, SequenzID = NTSequenzedControllerGeneral.CreateSequenzID() }, 0);
    }
    public void OnNTMS_BuildComponentLinkNpc(NTMS_BuildComponentLinkNpc ntMsg, NTMsgInfo msgInfo)
    {
        NetworkMainClient.NTSequenzedControllerGeneral.Execute(ntMsg.SequenzID, ntMsg, msgInfo, OnNTMS_BuildComponentLinkNpcAction);
    }
    public void OnNTMS_BuildComponentLinkNpcAction(NTMessageBase msg, NTMsgInfo msgInfo)
    {
        NetworkMsgManager.PrintMsgLogClient(msgInfo);
        NTMS_BuildComponentLinkNpc ntMsg = (NTMS_BuildComponentLinkNpc)msg;

        // No null check is needed in this method: is returns false for null, so an unknown ID
        // matches none of the three branches and nothing happens.
        BuildComponent buildComponent = NTIdentityManager.GetObjectAs<BuildComponent>(ntMsg.NTS_BuildComponentLinkNpc.NTIdentityIDBuildComponent);

        // Dispatches by runtime type exactly as the server handler does, so bed, grave and
        // space-program links use their own client methods.
        if (buildComponent is BuildComponentBed)
        {
            ((BuildComponentBed)buildComponent).LinkNpcClient(ntMsg.NTS_BuildComponentLinkNpc);
        }
        if (buildComponent is BuildComponentGrave)
        {
            ((BuildComponentGrave)buildComponent).LinkNpcClient(ntMsg.NTS_BuildComponentLinkNpc);
        }
        if (buildComponent is BuildComponentSpaceProgram)
        {
            ((BuildComponentSpaceProgram)buildComponent).SPNpcsInfoAll.LinkNpcClient(ntMsg.NTS_BuildComponentLinkNpc);
        }
    }

    public void SendBuildComponentLinkInvalid(NetworkConnection ntConnection, BuildComponent buildComponent, int reason)
    {
        // A single payload type, NTS_BuildComponentBedLinkNpcInvalid, is used for beds, graves and
        // space programs alike. The ID is read from buildComponent first, so a null component
        // throws before anything is applied.
        NTS_BuildComponentBedLinkNpcInvalid nts = new NTS_BuildComponentBedLinkNpcInvalid() { NTIdentityIDBuildComponent = buildComponent.NTIdentity.ID, Reason = reason };

        // Applied locally on the host before broadcasting, through the same type dispatch the
        // clients use.
        if (buildComponent is BuildComponentBed)
        {
            ((BuildComponentBed)buildComponent).InValidFromNTS(nts);
        }
        if (buildComponent is BuildComponentGrave)
        {
            ((BuildComponentGrave)buildComponent).InValidFromNTS(nts);
        }
        if (buildComponent is BuildComponentSpaceProgram)
        {
            ((BuildComponentSpaceProgram)buildComponent).SPNpcsInfoAll.InValidFromNTS(nts);
        }

        // Broadcast to all clients except main with a fresh SequenzID, matching the other invalid
        // notices.
        NetworkMsgManager.SendMsgToAllClientsExceptMain(new NTMS_BuildComponentLinkInvalid() { NTS_BuildComponentLinkNpcInvalid = nts , SequenzID = NTSequenzedControllerGeneral.CreateSequenzID() }, 0);
    }
    public void OnNTMS_BuildComponentLinkInvalid(NTMS_BuildComponentLinkInvalid ntMsg, NTMsgInfo msgInfo)
    {
        // Client receipt of the link invalid notice, queued through the sequenced controller.
        NetworkMainClient.NTSequenzedControllerGeneral.Execute(ntMsg.SequenzID, ntMsg, msgInfo, OnNTMS_BuildComponentLinkInvalidAction);
    }
    public void OnNTMS_BuildComponentLinkInvalidAction(NTMessageBase msg, NTMsgInfo msgInfo)
    {
        // This Action does not call PrintMsgLogClient, unlike most other Actions here, so link
        // rejections do not appear in the client message log.
        NTMS_BuildComponentLinkInvalid ntMsg = (NTMS_BuildComponentLinkInvalid)msg;
        BuildComponent buildComponent = NTIdentityManager.GetObjectAs<BuildComponent>(ntMsg.NTS_BuildComponentLinkNpcInvalid.NTIdentityIDBuildComponent);

        // The same is-based dispatch as above; an unknown or unrelated component leaves the notice
        // without effect.
        if (buildComponent is BuildComponentBed)
        {
            ((BuildComponentBed)buildComponent).InValidFromNTS(ntMsg.NTS_BuildComponentLinkNpcInvalid);
        }
        if (buildComponent is BuildComponentGrave)
        {
            ((BuildComponentGrave)buildComponent).InValidFromNTS(ntMsg.NTS_BuildComponentLinkNpcInvalid);
        }
        if (buildComponent is BuildComponentSpaceProgram)
        {
            ((BuildComponentSpaceProgram)buildComponent).SPNpcsInfoAll.InValidFromNTS(ntMsg.NTS_BuildComponentLinkNpcInvalid);
        }
    }

    public void SendBuildComponentBedUnlinkNpcOnSlotServer(NTS_BuildComponentBedUnlinkNpcOnSlot nts)
    {
        // Server broadcast of an NPC unlinked from a bed slot. There is no client request for it
        // in this class.
        NetworkMsgManager.SendMsgToAllClientsExceptMain(new NTMS_BuildComponentBedUnlinkNpcOnSlot() { NTS_BuildComponentBedUnlinkNpcOnSlot = nts, SequenzID = NTSequenzedControllerGeneral.CreateSequenzID() }, 0);
    }
    public void OnNTMS_BuildComponentBedUnlinkNpcOnSlot(NTMS_BuildComponentBedUnlinkNpcOnSlot ntMsg, NTMsgInfo msgInfo)
    {
        NetworkMainClient.NTSequenzedControllerGeneral.Execute(ntMsg.SequenzID, ntMsg, msgInfo, OnNTMS_BuildComponentBedUnlinkNpcOnSlotAction);
    }
    public void OnNTMS_BuildComponentBedUnlinkNpcOnSlotAction(NTMessageBase msg, NTMsgInfo msgInfo)
    {
        NetworkMsgManager.PrintMsgLogClient(msgInfo);
        NTMS_BuildComponentBedUnlinkNpcOnSlot ntMsg = (NTMS_BuildComponentBedUnlinkNpcOnSlot)msg;

        BuildComponentBed buildComponentBed = NTIdentityManager.GetObjectAs<BuildComponentBed>(ntMsg.NTS_BuildComponentBedUnlinkNpcOnSlot.NTIdentityIDBuildComponent);
        // ReferenceEquals tests the reference itself and does not go through any == operator the
        // type may overload, so only a true null reference skips the unlink.
        if (!ReferenceEquals(buildComponentBed, null))
        {
            // Clears the slot on the client's bed copy.
            buildComponentBed.NT_UnlinkNpcOnSlotClient(ntMsg.NTS_BuildComponentBedUnlinkNpcOnSlot);
        }

    }

    public void SendBuildComponentBedChangeTypeClient(NTS_BuildComponentBedChangeType nts)
    {
        // Client asks the host to change a bed's type.
        NetworkMsgManager.SendMsgToHost(new NTMC_BuildComponentBedChangeType() { NTS_BuildComponentBedChangeType = nts }, 0);
    }
    public void OnNTMC_BuildComponentBedChangeType(NTMC_BuildComponentBedChangeType ntMsg, NTMsgInfo msgInfo)
    {
        NetworkMsgManager.PrintMsgLogServer(msgInfo);
        BuildComponent buildComponent = NTIdentityManager.GetObjectAs<BuildComponent>(ntMsg.NTS_BuildComponentBedChangeType.NTIdentityIDBuildComponent);
        // Unknown component: dropped without reply.
        if (buildComponent == null) return;

        // Non-bed components are ignored. There is no invalid notice for bed type changes, and
        // NT_ChangeTypeServer's outcome is not checked here.
        if (buildComponent is BuildComponentBed)
        {
            BuildComponentBed buildComponentBed = (BuildComponentBed)buildComponent;
            buildComponentBed.NT_ChangeTypeServer(ntMsg.NTS_BuildComponentBedChangeType);
        }
    }

    public void SendBuildComponentBedChangeTypeServer(NTS_BuildComponentBedChangeType nts)
    {
        // Server broadcast of the new bed type.
        NetworkMsgManager.SendMsgToAllClientsExceptMain(new NTMS_BuildComponentBedChangeType() { NTS_BuildComponentBedChangeType = nts, SequenzID = NTSequenzedControllerGeneral.CreateSequenzID() }, 0);
    }
    public void OnNTMS_BuildComponentBedChangeType(NTMS_BuildComponentBedChangeType ntMsg, NTMsgInfo msgInfo)
    {
        NetworkMainClient.NTSequenzedControllerGeneral.Execute(ntMsg.SequenzID, ntMsg, msgInfo, OnNTMS_BuildComponentBedChangeTypeAction);
    }
    public void OnNTMS_BuildComponentBedChangeTypeAction(NTMessageBase msg, NTMsgInfo msgInfo)
    {
        NetworkMsgManager.PrintMsgLogClient(msgInfo);
        NTMS_BuildComponentBedChangeType ntMsg = (NTMS_BuildComponentBedChangeType)msg;

        BuildComponent buildComponent = NTIdentityManager.GetObjectAs<BuildComponent>(ntMsg.NTS_BuildComponentBedChangeType.NTIdentityIDBuildComponent);

        // is filters out both null and non-bed components, so the client applies the change only
        // to a bed it knows.
        if (buildComponent is BuildComponentBed)
        {
            ((BuildComponentBed)buildComponent).NT_ChangeTypeClient(ntMsg.NTS_BuildComponentBedChangeType);
        }
    }

    /**************************************************************************************/
    /**************************************************************************************/
    //BC - PowerSwitches
    /**************************************************************************************/

    public void SendBuildComponentPowerSwitchSetUpdateState(NTS_BuildComponentPowerSwitchSetUpdateState nts)
    {
        // Note the payload property is named NTS_BuildComponentPowerSwitchUpdateState while its
        // type is NTS_BuildComponentPowerSwitchSetUpdateState. Both sender and receiver use that
        // property name.
        NetworkMsgManager.SendMsgToAllClientsExceptMain(new NTMS_BuildComponentPowerSwitchSetUpdateState() { NTS_BuildComponentPowerSwitchUpdateState = nts, SequenzID = NTSequenzedControllerGeneral.CreateSequenzID() }, 0);
    }
    public void OnNTMS_BuildComponentPowerSwitchUpdateState(NTMS_BuildComponentPowerSwitchSetUpdateState ntMsg, NTMsgInfo msgInfo)
    {
        NetworkMainClient.NTSequenzedControllerGeneral.Execute(ntMsg.SequenzID, ntMsg, msgInfo, OnNTMS_BuildComponentPowerSwitchUpdateStateAction);
    }
    public void OnNTMS_BuildComponentPowerSwitchUpdateStateAction(NTMessageBase msg, NTMsgInfo msgInfo)
    {
        NetworkMsgManager.PrintMsgLogClient(msgInfo);
        NTMS_BuildComponentPowerSwitchSetUpdateState ntMsg = (NTMS_BuildComponentPowerSwitchSetUpdateState)msg;
        BuildComponentPowerSwitch buildComponent = NTIdentityManager.GetObjectAs<BuildComponentPowerSwitch>(ntMsg.NTS_BuildComponentPowerSwitchUpdateState.NTIdentityIDBuildComponent);
        // Applies the switch state on the client through StateUpdateSetFromNTS.
        buildComponent.StateUpdateSetFromNTS(ntMsg.NTS_BuildComponentPowerSwitchUpdateState);
    }

    /**************************************************************************************/
    //BC - Grave
    /**************************************************************************************/

    public void SendBuildComponentGraveBuryCreature(NTS_BuildComponentGraveBuryCreature nts)
    {
        // Server broadcast of a creature being buried in a grave.
        NetworkMsgManager.SendMsgToAllClientsExceptMain(new NTMS_BuildComponentGraveBuryCreature() { NTS_BuildComponentGraveBuryCreature = nts, SequenzID = NTSequenzedControllerGeneral.CreateSequenzID() }, 0);
    }

    public void OnNTMS_BuildComponentGraveBuryCreature(NTMS_BuildComponentGraveBuryCreature ntMsg, NTMsgInfo msgInfo)
    {
        NetworkMainClient.NTSequenzedControllerGeneral.Execute(ntMsg.SequenzID, ntMsg, msgInfo, OnNTMS_BuildComponentGraveBuryCreatureAction);
    }

    public void OnNTMS_BuildComponentGraveBuryCreatureAction(NTMessageBase msg, NTMsgInfo msgInfo)
    {
        NetworkMsgManager.PrintMsgLogClient(msgInfo);
        NTMS_BuildComponentGraveBuryCreature ntMsg = (NTMS_BuildComponentGraveBuryCreature)msg;
        BuildComponentGrave buildComponent = NTIdentityManager.GetObjectAs<BuildComponentGrave>(ntMsg.NTS_BuildComponentGraveBuryCreature.NTIdentityIDBuildComponent);
        // The client reproduces the burial on its grave copy.
        buildComponent.NTBuryCreatureClient(ntMsg.NTS_BuildComponentGraveBuryCreature);
    }

    //BC - Door
    public void SendBuildComponentDoorTPNLServer(NTS_BuildComponentDoorTPNL nts)
    {
        // Server broadcast for a door, applied on clients through NTTPNLClient.
        NetworkMsgManager.SendMsgToAllClientsExceptMain(new NTMS_BuildComponentDoorTPNL() { NTS_BuildComponentDoorTPNL = nts, SequenzID = NTSequenzedControllerGeneral.CreateSequenzID() }, 0);
    }
    public void OnNTMS_BuildComponentDoorTPNL(NTMS_BuildComponentDoorTPNL ntMsg, NTMsgInfo msgInfo)
    {
        NetworkMainClient.NTSequenzedControllerGeneral.Execute(ntMsg.SequenzID, ntMsg, msgInfo, OnNTMS_BuildComponentDoorTPNLAction);
    }
    public void OnNTMS_BuildComponentDoorTPNLAction(NTMessageBase msg, NTMsgInfo msgInfo)
    {
        NetworkMsgManager.PrintMsgLogClient(msgInfo);
        NTMS_BuildComponentDoorTPNL ntMsg = (NTMS_BuildComponentDoorTPNL)msg;
        BuildComponentDoor buildComponent = NTIdentityManager.GetObjectAs<BuildComponentDoor>(ntMsg.NTS_BuildComponentDoorTPNL.NTIdentityIDBuildComponent);
        // Looked up as BuildComponentDoor and applied without a null check.
        buildComponent.NTTPNLClient(ntMsg.NTS_BuildComponentDoorTPNL);
    }


    /**************************************************************************************/
    //BC - LightningProtector
    /**************************************************************************************/
    public void SendBuildComponentLightningProtectorSetStateServer(NTS_BuildComponentLightningProtectorSetState nts)
    {
        // Server broadcast of a lightning protector state.
        NetworkMsgManager.SendMsgToAllClientsExceptMain(new NTMS_BuildComponentLightningProtectorSetState() { NTS_BuildComponentLightningProtectorSetState = nts, SequenzID = NTSequenzedControllerGeneral.CreateSequenzID() }, 0);
    }
    public void OnNTMS_BuildComponentLightningProtectorSetState(NTMS_BuildComponentLightningProtectorSetState ntMsg, NTMsgInfo msgInfo)
    {
        NetworkMainClient.NTSequenzedControllerGeneral.Execute(ntMsg.SequenzID, ntMsg, msgInfo, OnNTMS_BuildComponentLightningProtectorSetStateAction);
    }
    public void OnNTMS_BuildComponentLightningProtectorSetStateAction(NTMessageBase msg, NTMsgInfo msgInfo)
    {
        NetworkMsgManager.PrintMsgLogClient(msgInfo);
        NTMS_BuildComponentLightningProtectorSetState ntMsg = (NTMS_BuildComponentLightningProtectorSetState)msg;
        BuildComponentLightningProtector buildComponent = NTIdentityManager.GetObjectAs<BuildComponentLightningProtector>(ntMsg.NTS_BuildComponentLightningProtectorSetState.NTIdentityIDBuildComponent);
        // Applies the state through NTSetStateFromNTSClient.
        buildComponent.NTSetStateFromNTSClient(ntMsg.NTS_BuildComponentLightningProtectorSetState);
    }

    /**************************************************************************************/
    //BC - TestTarget
    /**************************************************************************************/
    public void SendBuildComponentTestTargetChangeMaterialClient(NTS_BuildComponentTestTargetChangeMaterial nts)
    {
        // Client asks the host to change a test target's material.
        NetworkMsgManager.SendMsgToHost(new NTMC_BuildComponentTestTargetChangeMaterial() { NTS_BuildComponentTestTargetChangeMaterial = nts }, 0);
    }
    public void OnNTMC_BuildComponentTestTargetChangeMaterial(NTMC_BuildComponentTestTargetChangeMaterial ntMsg, NTMsgInfo msgInfo)
    {
        NetworkMsgManager.PrintMsgLogServer(msgInfo);
        BuildComponentTestTarget buildComponent = NTIdentityManager.GetObjectAs<BuildComponentTestTarget>(ntMsg.NTS_BuildComponentTestTargetChangeMaterial.NTIdentityIDBuildComponent);
        // Applied on the server only when the target exists; otherwise the request is ignored.
        if (buildComponent != null)
        {
            buildComponent.NTChangeMaterialServer(ntMsg.NTS_BuildComponentTestTargetChangeMaterial);
        }
    }

    public void SendBuildComponentTestTargetChangeMaterialServer(NTS_BuildComponentTestTargetChangeMaterial nts)
    {
        // Server broadcast of the material change. Its receiver also null-checks the target.
        NetworkMsgManager.SendMsgToAllClientsExceptMain(new NTMS_BuildComponentTestTargetChangeMaterial() { NTS_BuildComponentTestTargetChangeMaterial = nts, SequenzID = NTSequenzedControllerGeneral.CreateSequenzID() }, 0);
    }
    public void OnNTMS_BuildComponentTestTargetChangeMaterial(NTMS_BuildComponentTestTargetChangeMaterial ntMsg, NTMsgInfo msgInfo)
    {
        NetworkMainClient.NTSequenzedControllerGeneral.Execute(ntMsg.SequenzID, ntMsg, msgInfo, OnNTMS_BuildComponentTestTargetChangeMaterialAction);
    }
    public void OnNTMS_BuildComponentTestTargetChangeMaterialAction(NTMessageBase msg, NTMsgInfo msgInfo)
    {
        NetworkMsgManager.PrintMsgLogClient(msgInfo);
        NTMS_BuildComponentTestTargetChangeMaterial ntMsg = (NTMS_BuildComponentTestTargetChangeMaterial)msg;
        BuildComponentTestTarget buildComponent = NTIdentityManager.GetObjectAs<BuildComponentTestTarget>(ntMsg.NTS_BuildComponentTestTargetChangeMaterial.NTIdentityIDBuildComponent);
        if (buildComponent != null)
        {
            // Applied on the client only if the target is known there.
            buildComponent.NTChangeMaterialClient(ntMsg.NTS_BuildComponentTestTargetChangeMaterial);
        }
    }
    /**************************************************************************************/
    //BC - Sprinkler
    /**************************************************************************************/

    public void SendBuildComponentSprinklerUpdateServer(NTS_BuildComponentSprinklerUpdates nts)
    {
        // The payload type is the plural NTS_BuildComponentSprinklerUpdates, so a single message
        // can carry updates for more than one sprinkler.
        NetworkMsgManager.SendMsgToAllClientsExceptMain(new NTMS_BuildComponentSprinklerUpdate() { NTS_BuildComponentSprinklerUpdates = nts, SequenzID = NTSequenzedControllerGeneral.CreateSequenzID() }, 0);
    }
    public void OnNTMS_BuildComponentSprinklerUpdate(NTMS_BuildComponentSprinklerUpdate ntMsg, NTMsgInfo msgInfo)
    {
        NetworkMainClient.NTSequenzedControllerGeneral.Execute(ntMsg.SequenzID, ntMsg, msgInfo, OnNTMS_BuildComponentSprinklerUpdateAction);
    }
    public void OnNTMS_BuildComponentSprinklerUpdateAction(NTMessageBase msg, NTMsgInfo msgInfo)
    {
        NetworkMsgManager.PrintMsgLogClient(msgInfo);
        NTMS_BuildComponentSprinklerUpdate ntMsg = (NTMS_BuildComponentSprinklerUpdate)msg;
        // Handed to the static BuildWeatherManager, which resolves the sprinklers; there is no
        // per-component lookup here.
        BuildWeatherManager.NTBuildComponentSprinklerUpdateClient(ntMsg.NTS_BuildComponentSprinklerUpdates);
    }

    /**************************************************************************************/
    //BC - ReactorComponent
    /**************************************************************************************/

    public void SendBuildComponentReactorComponentConnectClient(NTS_BuildComponentReactorComponentConnect nts)
    {
        // Client asks the host to connect a reactor component.
        NetworkMsgManager.SendMsgToHost(new NTMC_BuildComponentReactorComponentConnect() { NTS_BuildComponentReactorComponentConnect = nts }, 0);
    }
    public void OnNTMC_BuildComponentReactorComponentConnect(NTMC_BuildComponentReactorComponentConnect ntMsg, NTMsgInfo msgInfo)
    {
        // Skips PrintMsgLogServer and passes msgInfo.ID to BuildReactorManager, which therefore
        // knows which connection sent the request.
        BuildReactorManager.NTBuildComponentReactorComponentConnectServer(ntMsg.NTS_BuildComponentReactorComponentConnect, msgInfo.ID);
    }

    public void SendBuildComponentReactorComponentConnectServer(NTS_BuildComponentReactorComponentConnect nts)
    {
        // Server broadcast of a reactor connection, applied on clients by BuildReactorManager
        // rather than by a single component.
        NetworkMsgManager.SendMsgToAllClientsExceptMain(new NTMS_BuildComponentReactorComponentConnect() { NTS_BuildComponentReactorComponentConnect = nts, SequenzID = NTSequenzedControllerGeneral.CreateSequenzID() }, 0);
    }
    public void OnNTMS_BuildComponentReactorComponentConnect(NTMS_BuildComponentReactorComponentConnect ntMsg, NTMsgInfo msgInfo)
    {
        NetworkMainClient.NTSequenzedControllerGeneral.Execute(ntMsg.SequenzID, ntMsg, msgInfo, OnNTMS_BuildComponentReactorComponentConnectAction);
    }
    public void OnNTMS_BuildComponentReactorComponentConnectAction(NTMessageBase msg, NTMsgInfo msgInfo)
    {
        NetworkMsgManager.PrintMsgLogClient(msgInfo);
        NTMS_BuildComponentReactorComponentConnect ntMsg = (NTMS_BuildComponentReactorComponentConnect)msg;
        // Applied through the static BuildReactorManager with the whole payload.
        BuildReactorManager.NTBuildComponentReactorComponentConnectClient(ntMsg.NTS_BuildComponentReactorComponentConnect);
    }

    public void SendBuildComponentReactorCoreUpdateServer(NTS_BuildComponentReactorCoreUpdate nts)
    {
        // Server broadcast of a reactor core update. The receiver null-checks the component.
        NetworkMsgManager.SendMsgToAllClientsExceptMain(new NTMS_BuildComponentReactorCoreUpdate() { NTS_BuildComponentReactorCoreUpdate = nts, SequenzID = NTSequenzedControllerGeneral.CreateSequenzID() }, 0);
    }
    public void OnNTMS_BuildComponentReactorCoreUpdate(NTMS_BuildComponentReactorCoreUpdate ntMsg, NTMsgInfo msgInfo)
    {
        NetworkMainClient.NTSequenzedControllerGeneral.Execute(ntMsg.SequenzID, ntMsg, msgInfo, OnNTMS_BuildComponentReactorCoreUpdateAction);
    }
    public void OnNTMS_BuildComponentReactorCoreUpdateAction(NTMessageBase msg, NTMsgInfo msgInfo)
    {
        NetworkMsgManager.PrintMsgLogClient(msgInfo);
        NTMS_BuildComponentReactorCoreUpdate ntMsg = (NTMS_BuildComponentReactorCoreUpdate)msg;
        BuildComponentReactorComponent buildComponent = NTIdentityManager.GetObjectAs<BuildComponentReactorComponent>(ntMsg.NTS_BuildComponentReactorCoreUpdate.NTIdentityIDBuildComponent);
        if (buildComponent != null)
        {
            // Applied only to a BuildComponentReactorComponent this client knows.
            buildComponent.NTBuildComponentReactorCoreUpdateClient(ntMsg.NTS_BuildComponentReactorCoreUpdate);
        }
    }

    public void SendBuildComponentReactorReactorStateUpdateServer(NTS_BuildComponentReactorReactorStateUpdate nts)
    {
        // Server broadcast of a reactor state update.
        NetworkMsgManager.SendMsgToAllClientsExceptMain(new NTMS_BuildComponentReactorReactorStateUpdate() { NTS_BuildComponentReactorReactorStateUpdate = nts, SequenzID = NTSequenzedControllerGeneral.CreateSequenzID() }, 0);
    }
    public void OnNTMS_BuildComponentReactorReactorStateUpdate(NTMS_BuildComponentReactorReactorStateUpdate ntMsg, NTMsgInfo msgInfo)
    {
        NetworkMainClient.NTSequenzedControllerGeneral.Execute(ntMsg.SequenzID, ntMsg, msgInfo, OnNTMS_BuildComponentReactorReactorStateUpdateAction);
    }
    public void OnNTMS_BuildComponentReactorReactorStateUpdateAction(NTMessageBase msg, NTMsgInfo msgInfo)
    {
        NetworkMsgManager.PrintMsgLogClient(msgInfo);
        NTMS_BuildComponentReactorReactorStateUpdate ntMsg = (NTMS_BuildComponentReactorReactorStateUpdate)msg;
        BuildComponentReactorComponent buildComponent = NTIdentityManager.GetObjectAs<BuildComponentReactorComponent>(ntMsg.NTS_BuildComponentReactorReactorStateUpdate.NTIdentityIDBuildComponent);
        if (buildComponent != null)
        {
            // Skipped when the reactor component is unknown on this client.
            buildComponent.NTBuildComponentReactorReactorStateUpdateClient(ntMsg.NTS_BuildComponentReactorReactorStateUpdate);
        }
    }

    public void SendBuildComponentReactorFuelRodUpdateServer(NTS_BuildComponentReactorFuelRodUpdate nts)
    {
        // Server broadcast of a reactor fuel rod update.
        NetworkMsgManager.SendMsgToAllClientsExceptMain(new NTMS_BuildComponentReactorFuelRodUpdate() { NTS_BuildComponentReactorFuelRodUpdate = nts, SequenzID = NTSequenzedControllerGeneral.CreateSequenzID() }, 0);
    }
    public void OnNTMS_BuildComponentReactorFuelRodUpdate(NTMS_BuildComponentReactorFuelRodUpdate ntMsg, NTMsgInfo msgInfo)
    {
        NetworkMainClient.NTSequenzedControllerGeneral.Execute(ntMsg.SequenzID, ntMsg, msgInfo, OnNTMS_BuildComponentReactorFuelRodUpdateAction);
    }
    public void OnNTMS_BuildComponentReactorFuelRodUpdateAction(NTMessageBase msg, NTMsgInfo msgInfo)
    {
        NetworkMsgManager.PrintMsgLogClient(msgInfo);
        NTMS_BuildComponentReactorFuelRodUpdate ntMsg = (NTMS_BuildComponentReactorFuelRodUpdate)msg;
        BuildComponentReactorComponent buildComponent = NTIdentityManager.GetObjectAs<BuildComponentReactorComponent>(ntMsg.NTS_BuildComponentReactorFuelRodUpdate.NTIdentityIDBuildComponent);
        if (buildComponent != null)
        {
            // Applied only when the lookup succeeds.
            buildComponent.NTBuildComponentReactorFuelRodUpdateClient(ntMsg.NTS_BuildComponentReactorFuelRodUpdate);
        }
    }

    public void SendBuildComponentReactorSyncUpdateServer(NTS_BuildComponentReactorSyncUpdate nts)
    {
        // Server broadcast of a reactor sync update.
        NetworkMsgManager.SendMsgToAllClientsExceptMain(new NTMS_BuildComponentReactorSyncUpdate() { NTS_BuildComponentReactorSyncUpdate = nts, SequenzID = NTSequenzedControllerGeneral.CreateSequenzID() }, 0);
    }
    public void OnNTMS_BuildComponentReactorSyncUpdate(NTMS_BuildComponentReactorSyncUpdate ntMsg, NTMsgInfo msgInfo)
    {
        NetworkMainClient.NTSequenzedControllerGeneral.Execute(ntMsg.SequenzID, ntMsg, msgInfo, OnNTMS_BuildComponentReactorSyncUpdateAction);
    }
    public void OnNTMS_BuildComponentReactorSyncUpdateAction(NTMessageBase msg, NTMsgInfo msgInfo)
    {
        NetworkMsgManager.PrintMsgLogClient(msgInfo);
        NTMS_BuildComponentReactorSyncUpdate ntMsg = (NTMS_BuildComponentReactorSyncUpdate)msg;
        BuildComponentReactorComponent buildComponent = NTIdentityManager.GetObjectAs<BuildComponentReactorComponent>(ntMsg.NTS_BuildComponentReactorSyncUpdate.NTIdentityIDBuildComponent);
        if (buildComponent != null)
        {
            // Applies the sync on the client's reactor component copy if present.
            buildComponent.NTBuildComponentReactorSyncUpdateClient(ntMsg.NTS_BuildComponentReactorSyncUpdate);
        }
    }
    public void SendBuildComponentReactorComponentSetStateUpdateServer(NTS_BuildComponentReactorComponentSetStateUpdate nts)
    {
        // Server broadcast of a reactor component's state.
        NetworkMsgManager.SendMsgToAllClientsExceptMain(new NTMS_BuildComponentReactorComponentSetStateUpdate() { NTS_BuildComponentReactorComponentSetStateUpdate = nts, SequenzID = NTSequenzedControllerGeneral.CreateSequenzID() }, 0);
    }
    public void OnNTMS_BuildComponentReactorComponentSetStateUpdate(NTMS_BuildComponentReactorComponentSetStateUpdate ntMsg, NTMsgInfo msgInfo)
    {
        NetworkMainClient.NTSequenzedControllerGeneral.Execute(ntMsg.SequenzID, ntMsg, msgInfo, OnNTMS_BuildComponentReactorComponentSetStateUpdateAction);
    }
    public void OnNTMS_BuildComponentReactorComponentSetStateUpdateAction(NTMessageBase msg, NTMsgInfo msgInfo)
    {
        NetworkMsgManager.PrintMsgLogClient(msgInfo);
        NTMS_BuildComponentReactorComponentSetStateUpdate ntMsg = (NTMS_BuildComponentReactorComponentSetStateUpdate)msg;
        BuildComponentReactorComponent buildComponent = NTIdentityManager.GetObjectAs<BuildComponentReactorComponent>(ntMsg.NTS_BuildComponentReactorComponentSetStateUpdate.NTIdentityIDBuildComponent);
        if (buildComponent != null)
        {
            // Applied through NTSetStateClient when the component exists.
            buildComponent.NTSetStateClient(ntMsg.NTS_BuildComponentReactorComponentSetStateUpdate);
        }
    }
    /**************************************************************************************/
    //BC - DisposalMachine
    /**************************************************************************************/
    public void SendBuildComponentDisposalDestroyItemServer(NTS_BuildComponentDisposalDestroyItem nts)
    {
        // Server broadcast that a disposal machine destroyed an item.
        NetworkMsgManager.SendMsgToAllClientsExceptMain(new NTMS_BuildComponentDisposalDestroyItem() { NTS_BuildComponentDisposalDestroyItem = nts, SequenzID = NTSequenzedControllerGeneral.CreateSequenzID() }, 0);
    }
    public void OnNTMS_BuildComponentDisposalDestroyItem(NTMS_BuildComponentDisposalDestroyItem ntMsg, NTMsgInfo msgInfo)
    {
        NetworkMainClient.NTSequenzedControllerGeneral.Execute(ntMsg.SequenzID, ntMsg, msgInfo, OnNTMS_BuildComponentDisposalDestroyItemAction);
    }
    public void OnNTMS_BuildComponentDisposalDestroyItemAction(NTMessageBase msg, NTMsgInfo msgInfo)
    {
        NetworkMsgManager.PrintMsgLogClient(msgInfo);
        NTMS_BuildComponentDisposalDestroyItem ntMsg = (NTMS_BuildComponentDisposalDestroyItem)msg;
        BuildComponentDisposal buildComponent = NTIdentityManager.GetObjectAs<BuildComponentDisposal>(ntMsg.NTS_BuildComponentDisposalDestroyItem.NTIdentityIDBuildComponent);
        if (buildComponent != null)
        {
            // Applied only if the disposal component is known on this client.
            buildComponent.NT_BuildComponentDisposalDestroyItemClient(ntMsg.NTS_BuildComponentDisposalDestroyItem);
        }
    }

    /**************************************************************************************/
    //BC - Entertainment
    /**************************************************************************************/
    public void SendBuildComponentEntertainmentUpdateAnyClient(NTS_BuildComponentEntertainmentUpdateAny nts)
    {
        // Client request to the host for an entertainment component update.
        NetworkMsgManager.SendMsgToHost(new NTMC_BuildComponentEntertainmentUpdateAny() { NTS_BuildComponentEntertainmentUpdateAny = nts }, 0);
    }
    public void OnNTMC_BuildComponentEntertainmentUpdateAny(NTMC_BuildComponentEntertainmentUpdateAny ntMsg, NTMsgInfo msgInfo)
    {
        // Unlike most NTMC_ handlers here, this one does not call PrintMsgLogServer. A missing
        // component simply means no update is applied.
        BuildComponentEntertainment buildComponent = NTIdentityManager.GetObjectAs<BuildComponentEntertainment>(ntMsg.NTS_BuildComponentEntertainmentUpdateAny.NTIdentityIDBuildComponent);
        if (buildComponent != null)
        {
            buildComponent.NTBuildComponentEntertainmentUpdateAnyServer(ntMsg.NTS_BuildComponentEntertainmentUpdateAny);
        }
    }

    public void SendBuildComponentEntertainmentUpdateAnyServer(NTS_BuildComponentEntertainmentUpdateAny nts)
    {
        // Server broadcast of the entertainment update. The same payload type is used for the
        // client request.
        NetworkMsgManager.SendMsgToAllClientsExceptMain(new NTMS_BuildComponentEntertainmentUpdateAny() { NTS_BuildComponentEntertainmentUpdateAny = nts, SequenzID = NTSequenzedControllerGeneral.CreateSequenzID() }, 0);
    }
    public void OnNTMS_BuildComponentEntertainmentUpdateAny(NTMS_BuildComponentEntertainmentUpdateAny ntMsg, NTMsgInfo msgInfo)
    {
        NetworkMainClient.NTSequenzedControllerGeneral.Execute(ntMsg.SequenzID, ntMsg, msgInfo, OnNTMS_BuildComponentEntertainmentUpdateAnyAction);
    }
    public void OnNTMS_BuildComponentEntertainmentUpdateAnyAction(NTMessageBase msg, NTMsgInfo msgInfo)
    {
        NetworkMsgManager.PrintMsgLogClient(msgInfo);
        NTMS_BuildComponentEntertainmentUpdateAny ntMsg = (NTMS_BuildComponentEntertainmentUpdateAny)msg;
        BuildComponentEntertainment buildComponent = NTIdentityManager.GetObjectAs<BuildComponentEntertainment>(ntMsg.NTS_BuildComponentEntertainmentUpdateAny.NTIdentityIDBuildComponent);
        if (buildComponent != null)
        {
            // Applied on the client only when the component exists.
            buildComponent.NTBuildComponentEntertainmentUpdateAnyClient(ntMsg.NTS_BuildComponentEntertainmentUpdateAny);
        }
    }

    public void SendBuildComponentEntertainmentLinkNpcServer(NTS_BuildComponentEntertainmentLinkNpc nts)
    {
        // Server broadcast of an NPC linked to an entertainment component. There is no client
        // request for it in this class.
        NetworkMsgManager.SendMsgToAllClientsExceptMain(new NTMS_BuildComponentEntertainmentLinkNpc() { NTS_BuildComponentEntertainmentLinkNpc = nts, SequenzID = NTSequenzedControllerGeneral.CreateSequenzID() }, 0);
    }
    public void OnNTMS_BuildComponentEntertainmentLinkNpc(NTMS_BuildComponentEntertainmentLinkNpc ntMsg, NTMsgInfo msgInfo)
    {
        NetworkMainClient.NTSequenzedControllerGeneral.Execute(ntMsg.SequenzID, ntMsg, msgInfo, OnNTMS_BuildComponentEntertainmentLinkNpcAction);
    }
    public void OnNTMS_BuildComponentEntertainmentLinkNpcAction(NTMessageBase msg, NTMsgInfo msgInfo)
    {
        NetworkMsgManager.PrintMsgLogClient(msgInfo);
        NTMS_BuildComponentEntertainmentLinkNpc ntMsg = (NTMS_BuildComponentEntertainmentLinkNpc)msg;
        BuildComponentEntertainment buildComponent = NTIdentityManager.GetObjectAs<BuildComponentEntertainment>(ntMsg.NTS_BuildComponentEntertainmentLinkNpc.NTIdentityIDBuildComponent);
        if (buildComponent != null)
        {
            // The client links the NPC on its entertainment copy when it exists.
            buildComponent.NTBuildComponentEntertainmentLinkNpcClient(ntMsg.NTS_BuildComponentEntertainmentLinkNpc);
        }
    }

    public void SendBuildComponentEntertainmentSetBlockedServer(NTS_BuildComponentEntertainmentSetBlocked nts)
    {
        // Server broadcast of an entertainment component's blocked state.
        NetworkMsgManager.SendMsgToAllClientsExceptMain(new NTMS_BuildComponentEntertainmentSetBlocked() { NTS_BuildComponentEntertainmentSetBlocked = nts, SequenzID = NTSequenzedControllerGeneral.CreateSequenzID() }, 0);
    }
    public void OnNTMS_BuildComponentEntertainmentSetBlocked(NTMS_BuildComponentEntertainmentSetBlocked ntMsg, NTMsgInfo msgInfo)
    {
        NetworkMainClient.NTSequenzedControllerGeneral.Execute(ntMsg.SequenzID, ntMsg, msgInfo, OnNTMS_BuildComponentEntertainmentSetBlockedAction);
    }
    public void OnNTMS_BuildComponentEntertainmentSetBlockedAction(NTMessageBase msg, NTMsgInfo msgInfo)
    {
        NetworkMsgManager.PrintMsgLogClient(msgInfo);
        NTMS_BuildComponentEntertainmentSetBlocked ntMsg = (NTMS_BuildComponentEntertainmentSetBlocked)msg;
        BuildComponentEntertainment buildComponent = NTIdentityManager.GetObjectAs<BuildComponentEntertainment>(ntMsg.NTS_BuildComponentEntertainmentSetBlocked.NTIdentityIDBuildComponent);
        if (buildComponent != null)
        {
            // Applies the blocked state on the client if the component is known.
            buildComponent.NTBuildComponentEntertainmentSetBlockedClient(ntMsg.NTS_BuildComponentEntertainmentSetBlocked);
        }
    }
    /**************************************************************************************/
    //BC - SPACEPROGRAM
    /***************************************************************************************/
    public void SendBuildComponentSpaceProgramUpdateServer(NTS_BuildComponentSpaceProgramUpdate nts)
    {
       // Server broadcast of a space program update.
       NetworkMsgManager.SendMsgToAllClientsExceptMain(new NTMS_BuildComponentSpaceProgramUpdate() { NTS_BuildComponentSpaceProgramUpdate = nts, SequenzID = NTSequenzedControllerGeneral.CreateSequenzID() }, 0);
    }
    public void OnNTMS_BuildComponentSpaceProgramUpdate(NTMS_BuildComponentSpaceProgramUpdate ntMsg, NTMsgInfo msgInfo)
    {
        NetworkMainClient.NTSequenzedControllerGeneral.Execute(ntMsg.SequenzID, ntMsg, msgInfo, OnNTMS_BuildComponentSpaceProgramUpdateAction);
    }
    public void OnNTMS_BuildComponentSpaceProgramUpdateAction(NTMessageBase msg, NTMsgInfo msgInfo)
    {
        NetworkMsgManager.PrintMsgLogClient(msgInfo);
        NTMS_BuildComponentSpaceProgramUpdate ntMsg = (NTMS_BuildComponentSpaceProgramUpdate)msg;
        BuildComponentSpaceProgram buildComponent = NTIdentityManager.GetObjectAs<BuildComponentSpaceProgram>(ntMsg.NTS_BuildComponentSpaceProgramUpdate.NTIdentityIDBuildComponent);
        if (buildComponent != null)
        {
            // Applied only when the space program exists on this client.
            buildComponent.NT_BuildComponentSpaceProgramUpdateClient(ntMsg.NTS_BuildComponentSpaceProgramUpdate);
        }
    }
    #endregion
}
