/*
 * Turns queued settings changes into updates that the host applies and clients replay. Each
 * controller field collects structs between calls of UpdateNetworkStateUpdateManager, which
 * flushes them to the host as NTMC messages. On the host an OnNTMC_ handler applies the struct,
 * mostly through a private Apply method shared with the client side, then relays it as an NTMS
 * message with a fresh sequence id and the sender's id as OwnerID. On clients every OnNTMS_
 * handler hands a matching apply step to ExecuteInOrder and uses OwnerID wherever the host used
 * msgInfo.ID. The bed and player-settings handlers take other paths, described at those handlers.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// Settings hub: queued changes go to the host each frame (NTMC), the host applies and relays them (NTMS).
/// </summary>
public class NetworkStateUpdateManager : MonoBehaviour
{
    /// <summary>
    /// Set only by Init; the flush, the relay and the client log in ExecuteInOrder all go through
    /// it.
    /// </summary>
    public NetworkMsgManager NetworkMsgManager;

    #region Controllers

    /// <summary>
    /// Each controller keeps one pending struct per int key passed to AddStateUpdate, and its
    /// lambda wraps that struct into the NTMC message its OnNTMC_ handler receives; keys 5, 7, 5
    /// queued before a flush send two messages, key 5 first, carrying its second struct.
    /// </summary>
    public NTStateUpdateController<NTS_StateUpdateChangeName> NTStateUpdateContollerChangeName = new NTStateUpdateController<NTS_StateUpdateChangeName>(nts => new NTMC_StateUpdateChangeName() { NTS_StateUpdateChangeName = nts });
    public NTStateUpdateController<NTS_StateUpdateNpcOverviewInfo> NTStateUpdateContollerNpcOverviewInfo = new NTStateUpdateController<NTS_StateUpdateNpcOverviewInfo>(nts => new NTMC_StateUpdateNpcOverviewInfo() { NTS_StateUpdateNpcOverviewInfo = nts });
    public NTStateUpdateController<NTS_StateUpdateNpcJobSections> NTStateUpdateContollerNpcJobSections = new NTStateUpdateController<NTS_StateUpdateNpcJobSections>(nts => new NTMC_StateUpdateNpcJobSections() { NTS_StateUpdateNpcJobSections = nts });
    public NTStateUpdateController<NTS_StateUpdateNpcJobSectionType> NTStateUpdateContollerNpcJobSectionType = new NTStateUpdateController<NTS_StateUpdateNpcJobSectionType>(nts => new NTMC_StateUpdateNpcJobSectionType() { NTS_StateUpdateNpcJobSectionType = nts });
    /// <summary>
    /// The Npcs and Pets queues build the same NTMC message and reach one handler, which tells them
    /// apart by the struct's Type; as separate queues, a colonist update and a pet update under the
    /// same key do not overwrite each other.
    /// </summary>
    public NTStateUpdateController<NTS_StateUpdateUITopPanelIndices> NTStateUpdateControllerUITopPanelIndicesNpcs = new NTStateUpdateController<NTS_StateUpdateUITopPanelIndices>(nts => new NTMC_StateUpdateUITopPanelIndices() { NTS_StateUpdateUITopPanelIndices = nts });
    public NTStateUpdateController<NTS_StateUpdateUITopPanelIndices> NTStateUpdateControllerUITopPanelIndicesPets = new NTStateUpdateController<NTS_StateUpdateUITopPanelIndices>(nts => new NTMC_StateUpdateUITopPanelIndices() { NTS_StateUpdateUITopPanelIndices = nts });
    // Filled by the item zone's allow/special switches.
    public NTStateUpdateController<NTS_StateUpdateTerrainZoneItemsAllowed> NTStateUpdateContollerTerrainZoneItemsAllowed = new NTStateUpdateController<NTS_StateUpdateTerrainZoneItemsAllowed>(nts => new NTMC_StateUpdateTerrainZoneItemsAllowed() { NTS_StateUpdateTerrainZoneItemsAllowed = nts });
    public NTStateUpdateController<NTS_StateUpdateNpcClothesSet> NTStateUpdateContollerNpcClothesSet = new NTStateUpdateController<NTS_StateUpdateNpcClothesSet>(nts => new NTMC_StateUpdateNpcClothesSet() { NTS_StateUpdateNpcClothesSet = nts });
    public NTStateUpdateController<NTS_StateUpdateNpcStatusSettings> NTStateUpdateContollerNpcStatusSettings = new NTStateUpdateController<NTS_StateUpdateNpcStatusSettings>(nts => new NTMC_StateUpdateNpcStatusSettings() { NTS_StateUpdateNpcStatusSettings = nts });
    public NTStateUpdateController<NTS_StateUpdateNpcPrisonerSettings> NTStateUpdateContollerNpcPrisonerSettings = new NTStateUpdateController<NTS_StateUpdateNpcPrisonerSettings>(nts => new NTMC_StateUpdateNpcPrisonerSettings() { NTS_StateUpdateNpcPrisonerSettings = nts });
    public NTStateUpdateController<NTS_StateUpdateAISquad> NTStateUpdateContollerAISquads = new NTStateUpdateController<NTS_StateUpdateAISquad>(nts => new NTMC_StateUpdateAISquad() { NTS_StateUpdateAISquad = nts });
    public NTStateUpdateController<NTS_StateUpdateNpcCS> NTStateUpdateContollerUpdateNpcCS = new NTStateUpdateController<NTS_StateUpdateNpcCS>(nts => new NTMC_StateUpdateNpcCS() { NTS_StateUpdateNpcCS = nts });
    public NTStateUpdateController<NTS_StateUpdateNpcSchedule> NTStateUpdateContollerNpcSchedule = new NTStateUpdateController<NTS_StateUpdateNpcSchedule>(nts => new NTMC_StateUpdateNpcSchedule() { NTS_StateUpdateNpcSchedule = nts });

    public NTStateUpdateController<NTS_StateUpdateBuildComponentDeepDrilling> NTStateUpdateContollerBuildComponentDeepDrilling = new NTStateUpdateController<NTS_StateUpdateBuildComponentDeepDrilling>(nts => new NTMC_StateUpdateBuildComponentDeepDrilling() { NTS_StateUpdateBuildComponentDeepDrilling = nts });
    /// <summary>
    /// The scanner struct travels in NTMC_StateUpdateBuildComponentMineralResourceSensor, so the
    /// MineralResourceSensor handlers in the build component region handle it on host and clients.
    /// </summary>
    public NTStateUpdateController<NTS_StateUpdateBuildComponentResourceScanner> NTStateUpdateContollerBuildComponentResourceScanner = new NTStateUpdateController<NTS_StateUpdateBuildComponentResourceScanner>(nts => new NTMC_StateUpdateBuildComponentMineralResourceSensor() { NTS_StateUpdateBuildComponentResourceScanner = nts });
    public NTStateUpdateController<NTS_StateUpdateBuildComponentPowerSwitch> NTStateUpdateContollerBuildComponentPowerSwitch = new NTStateUpdateController<NTS_StateUpdateBuildComponentPowerSwitch>(nts => new NTMC_StateUpdateBuildComponentPowerSwitch() { NTS_StateUpdateBuildComponentPowerSwitch = nts });
    public NTStateUpdateController<NTS_StateUpdateBuildComponentTurret> NTStateUpdateContollerBuildComponentTurret = new NTStateUpdateController<NTS_StateUpdateBuildComponentTurret>(nts => new NTMC_StateUpdateBuildComponentTurret() { NTS_StateUpdateBuildComponentTurret = nts });
    public NTStateUpdateController<NTS_StateUpdateBuildComponentAnimalCage> NTStateUpdateContollerBuildComponentAnimalCage = new NTStateUpdateController<NTS_StateUpdateBuildComponentAnimalCage>(nts => new NTMC_StateUpdateBuildComponentAnimalCage() { NTS_StateUpdateBuildComponentAnimalCage = nts });
    public NTStateUpdateController<NTS_StateUpdateBuildComponentFeeder> NTStateUpdateContollerBuildComponentFeeder = new NTStateUpdateController<NTS_StateUpdateBuildComponentFeeder>(nts => new NTMC_StateUpdateBuildComponentFeeder() { NTS_StateUpdateBuildComponentFeeder = nts });
    public NTStateUpdateController<NTS_StateUpdateBuildFuelModule> NTStateUpdateContollerBuildFuelModule = new NTStateUpdateController<NTS_StateUpdateBuildFuelModule>(nts => new NTMC_StateUpdateBuildFuelModule() { NTS_StateUpdateBuildFuelModule = nts });
    public NTStateUpdateController<NTS_StateUpdateBuildFuelRodModule> NTStateUpdateContollerBuildFuelRodModule = new NTStateUpdateController<NTS_StateUpdateBuildFuelRodModule>(nts => new NTMC_StateUpdateBuildFuelRodModule() { NTS_StateUpdateBuildFuelRodModule = nts });
    /// <summary>
    /// Forbid updates may name a TerrainZone as well as a build component; ApplyBuildForbidModule
    /// decides which one by the object found.
    /// </summary>
    public NTStateUpdateController<NTS_StateUpdateBuildForbidModule> NTStateUpdateContollerBuildForbidModule = new NTStateUpdateController<NTS_StateUpdateBuildForbidModule>(nts => new NTMC_StateUpdateBuildForbidModule() { NTS_StateUpdateBuildForbidModule = nts });
    public NTStateUpdateController<NTS_StateUpdateBuildPowerModule> NTStateUpdateContollerBuildPowerModule = new NTStateUpdateController<NTS_StateUpdateBuildPowerModule>(nts => new NTMC_StateUpdateBuildPowerModule() { NTS_StateUpdateBuildPowerModule = nts });
    public NTStateUpdateController<NTS_StateUpdateBuildDoorTPNL> NTStateUpdateContollerBuildDoorTPNL = new NTStateUpdateController<NTS_StateUpdateBuildDoorTPNL>(nts => new NTMC_StateUpdateBuildDoorTPNL() { NTS_StateUpdateBuildDoorTPNL = nts });
    public NTStateUpdateController<NTS_StateUpdateBuildComponentLightningProtector> NTStateUpdateContollerBuildComponentLightningProtector = new NTStateUpdateController<NTS_StateUpdateBuildComponentLightningProtector>(nts => new NTMC_StateUpdateBuildComponentLightningProtector() { NTS_StateUpdateBuildComponentLightningProtector = nts });
    /// <summary>
    /// One queue serves every kind of BCMPriority owner; ApplyBCMPriority finds the controller from
    /// the identity.
    /// </summary>
    public NTStateUpdateController<NTS_StateUpdateBCMPriority> NTStateUpdateContollerBCMPriority = new NTStateUpdateController<NTS_StateUpdateBCMPriority>(nts => new NTMC_StateUpdateBCMPriority() { NTS_StateUpdateBCMPriority = nts });
    public NTStateUpdateController<NTS_StateUpdateBuildComponentSprinkler> NTStateUpdateContollerBuildComponentSprinkler = new NTStateUpdateController<NTS_StateUpdateBuildComponentSprinkler>(nts => new NTMC_StateUpdateBuildComponentSprinkler() { NTS_StateUpdateBuildComponentSprinkler = nts });
    public NTStateUpdateController<NTS_StateUpdateBuildComponentReactorComponent> NTStateUpdateContollerBuildComponentReactorComponent = new NTStateUpdateController<NTS_StateUpdateBuildComponentReactorComponent>(nts => new NTMC_StateUpdateBuildComponentReactorComponent() { NTS_StateUpdateBuildComponentReactorComponent = nts });
    public NTStateUpdateController<NTS_StateUpdateBuildComponentDisposal> NTStateUpdateContollerBuildComponentDisposal = new NTStateUpdateController<NTS_StateUpdateBuildComponentDisposal>(nts => new NTMC_StateUpdateBuildComponentDisposal() { NTS_StateUpdateBuildComponentDisposal = nts });
    public NTStateUpdateController<NTS_StateUpdateBuildComponentOnWall> NTStateUpdateContollerBuildComponentOnWall = new NTStateUpdateController<NTS_StateUpdateBuildComponentOnWall>(nts => new NTMC_StateUpdateBuildComponentOnWall() { NTS_StateUpdateBuildComponentOnWall = nts });
    public NTStateUpdateController<NTS_StateUpdateBuildComponentInteraction> NTStateUpdateContollerBuildComponentInteraction = new NTStateUpdateController<NTS_StateUpdateBuildComponentInteraction>(nts => new NTMC_StateUpdateBuildComponentInteraction() { NTS_StateUpdateBuildComponentInteraction = nts });
    public NTStateUpdateController<NTS_StateUpdateBuildComponentArtillery> NTStateUpdateContollerBuildComponentArtillery = new NTStateUpdateController<NTS_StateUpdateBuildComponentArtillery>(nts => new NTMC_StateUpdateBuildComponentArtillery() { NTS_StateUpdateBuildComponentArtillery = nts });
    public NTStateUpdateController<NTS_StateUpdateBuildComponentCraft> NTStateUpdateContollerBuildComponentCraft = new NTStateUpdateController<NTS_StateUpdateBuildComponentCraft>(nts => new NTMC_StateUpdateBuildComponentCraft() { NTS_StateUpdateBuildComponentCraft = nts });
    public NTStateUpdateController<NTS_StateUpdateBuildComponentSpaceProgram> NTStateUpdateContollerBuildComponentSpaceProgram = new NTStateUpdateController<NTS_StateUpdateBuildComponentSpaceProgram>(nts => new NTMC_StateUpdateBuildComponentSpaceProgram() { NTS_StateUpdateBuildComponentSpaceProgram = nts });

    /// <summary>
    /// Unlike the other queues, its host handler also runs a job check that the client handler
    /// leaves out.
    /// </summary>
    public NTStateUpdateController<NTS_StateUpdateItemContainerTransportType> NTStateUpdateContollerItemContainerTransportType = new NTStateUpdateController<NTS_StateUpdateItemContainerTransportType>(nts => new NTMC_StateUpdateItemContainerTransportType() { NTS_StateUpdateItemContainerTransportType = nts });
    public NTStateUpdateController<NTS_StateUpdateAIMedicalManagerDI> NTStateUpdateContollerAIMedicalManagerDI = new NTStateUpdateController<NTS_StateUpdateAIMedicalManagerDI>(nts => new NTMC_StateUpdateAIMedicalManagerDI() { NTS_StateUpdateAIMedicalManagerDI = nts });
    public NTStateUpdateController<NTS_StateUpdateAIPrisonManagerGU> NTStateUpdateContollerAIPrisonManagerGU = new NTStateUpdateController<NTS_StateUpdateAIPrisonManagerGU>(nts => new NTMC_StateUpdateAIPrisonManagerGU() { NTS_StateUpdateAIPrisonManagerGU = nts });
    public NTStateUpdateController<NTS_StateUpdateTerrainZonePlants> NTStateUpdateContollerTerrainZonePlants = new NTStateUpdateController<NTS_StateUpdateTerrainZonePlants>(nts => new NTMC_StateUpdateTerrainZonePlants() { NTS_StateUpdateTerrainZonePlants = nts });
    /// <summary>
    /// Carries NTS_NTCoopUpdate, which on every peer ends in NTCoop.UpdateEntriesServer.
    /// </summary>
    public NTStateUpdateController<NTS_NTCoopUpdate> NTStateUpdateContollerNTCoop = new NTStateUpdateController<NTS_NTCoopUpdate>(nts => new NTMC_StateUpdateNTCoop() { NTS_NTCoopUpdate = nts });
    public NTStateUpdateController<NTS_StateUpdateAIItemProductionController> NTStateUpdateContollerAIItemProductionController = new NTStateUpdateController<NTS_StateUpdateAIItemProductionController>(nts => new NTMC_StateUpdateAIItemProductionController() { NTS_StateUpdateAIItemProductionController = nts });

    /// <summary>
    /// Null until GetControllers first runs; after that it fixes the flush and reset order.
    /// </summary>
    private List<NTStateUpdateControllerBase> ntStateUpdateControllers;

    #endregion

    #region Init / Update / Reset

    public void Init(NetworkMsgManager networkMsgManager)
    {
        // The controllers already exist from their field initializers, so AddStateUpdate works
        // before Init, but a flush with anything queued needs this reference.
        NetworkMsgManager = networkMsgManager;
    }

    /// <summary>
    /// Called every frame by NetworkMainManager: sends what the queues collected since the last frame.
    /// </summary>
    public void UpdateNetworkStateUpdateManager()
    {
        foreach (NTStateUpdateControllerBase controller in GetControllers())
        {
            // An empty queue returns at once and the others send one message per key, so three
            // renames and one turret change queued in a frame leave as four messages, the renames
            // first because ChangeName heads the list.
            controller.SendStateUpdates(NetworkMsgManager);
        }
    }

    /// <summary>
    /// Drops every queued update that has not been sent yet.
    /// </summary>
    public void ResetToNull()
    {
        foreach (NTStateUpdateControllerBase controller in GetControllers())
        {
            // Clears only the queued keys and structs; the controller instances and the cached
            // list stay, so queuing works again right away.
            controller.ResetToNull();
        }
    }

    private List<NTStateUpdateControllerBase> GetControllers()
    {
        // Built once from the instances the fields hold at that moment, so a controller assigned
        // to a field later is neither flushed nor reset.
        if (ntStateUpdateControllers == null)
        {
            ntStateUpdateControllers = new List<NTStateUpdateControllerBase>()
            {
                NTStateUpdateContollerChangeName,
                NTStateUpdateContollerNpcOverviewInfo,
                NTStateUpdateContollerNpcJobSections,
                NTStateUpdateContollerNpcJobSectionType,
                NTStateUpdateControllerUITopPanelIndicesNpcs,
                NTStateUpdateControllerUITopPanelIndicesPets,
                NTStateUpdateContollerTerrainZoneItemsAllowed,
                NTStateUpdateContollerNpcClothesSet,
                NTStateUpdateContollerNpcStatusSettings,
                NTStateUpdateContollerNpcPrisonerSettings,
                NTStateUpdateContollerAISquads,
                NTStateUpdateContollerUpdateNpcCS,
                NTStateUpdateContollerNpcSchedule,
                NTStateUpdateContollerBuildComponentDeepDrilling,
                NTStateUpdateContollerBuildComponentResourceScanner,
                NTStateUpdateContollerBuildComponentPowerSwitch,
                NTStateUpdateContollerBuildComponentTurret,
                NTStateUpdateContollerBuildComponentAnimalCage,
                NTStateUpdateContollerBuildComponentFeeder,
                NTStateUpdateContollerBuildFuelModule,
                NTStateUpdateContollerBuildFuelRodModule,
                NTStateUpdateContollerBuildForbidModule,
                NTStateUpdateContollerBuildPowerModule,
                NTStateUpdateContollerBuildDoorTPNL,
                NTStateUpdateContollerBuildComponentLightningProtector,
                NTStateUpdateContollerBCMPriority,
                NTStateUpdateContollerBuildComponentSprinkler,
                NTStateUpdateContollerBuildComponentReactorComponent,
                NTStateUpdateContollerBuildComponentDisposal,
                NTStateUpdateContollerBuildComponentOnWall,
                NTStateUpdateContollerBuildComponentInteraction,
                NTStateUpdateContollerBuildComponentArtillery,
                NTStateUpdateContollerBuildComponentCraft,
                NTStateUpdateContollerBuildComponentSpaceProgram,
                NTStateUpdateContollerItemContainerTransportType,
                NTStateUpdateContollerAIMedicalManagerDI,
                NTStateUpdateContollerAIPrisonManagerGU,
                NTStateUpdateContollerTerrainZonePlants,
                NTStateUpdateContollerNTCoop,
                NTStateUpdateContollerAIItemProductionController,
            };
        }
        return ntStateUpdateControllers;
    }

    #endregion

    #region Relay

    /// <summary>
    /// Host side: the applied update goes on to every client but the main one, which already has it.
    /// </summary>
    private void SendToClients(NTMessageBase ntms)
    {
        // CHANNEL_RELIABLE_STATE_UPDATE is also the channel the queues use toward the host, so
        // relays travel on the same reliable state channel.
        NetworkMsgManager.SendMsgToAllClientsExceptMain(ntms, NTSettings.CHANNEL_RELIABLE_STATE_UPDATE);
    }

    /// <summary>
    /// Client side: the update is applied in the order the host numbered its messages.
    /// </summary>
    private void ExecuteInOrder(int sequenzID, NTMessageBase ntMsg, NTMsgInfo msgInfo, Action apply)
    {
        // The client is reached through MainManager.NetworkMainManager because this class holds no
        // client reference; the lambda ignores the message passed back and calls apply, which
        // already closes over the typed message, so no cast is needed.
        MainManager.NetworkMainManager.NetworkMainClient.NTSequenzedControllerGeneral.Execute(sequenzID, ntMsg, msgInfo, (msg, info) =>
        {
            // The log line is written when the sequenced controller runs the callback, together
            // with the apply.
            NetworkMsgManager.PrintMsgLogClient(info);
            apply();
        });
    }

    #endregion

    #region Names

    public void OnNTMC_StateUpdateChangeName(NTMC_StateUpdateChangeName ntMsg, NTMsgInfo msgInfo)
    {
        NetworkMsgManager.PrintMsgLogServer(msgInfo);
        // msgInfo.ID, the sender's id, is the owner here, which a colony rename needs; the same id
        // goes on as OwnerID.
        ApplyChangeName(ntMsg.NTS_StateUpdateChangeName, msgInfo.ID);
        // Apply runs before the relay, so an exception in it leaves the clients without the
        // message, while an apply that finds nothing still lets the relay go out.
        SendToClients(new NTMS_StateUpdateChangeName() { SequenzID = NTSequenzedControllerGeneral.CreateSequenzID(), OwnerID = msgInfo.ID, NTS_StateUpdateChangeName = ntMsg.NTS_StateUpdateChangeName });
    }
    public void OnNTMS_StateUpdateChangeName(NTMS_StateUpdateChangeName ntMsg, NTMsgInfo msgInfo)
    {
        // The host's OwnerID replaces msgInfo.ID, so a colony rename reaches the same player's
        // colony on every client.
        ExecuteInOrder(ntMsg.SequenzID, ntMsg, msgInfo, () => ApplyChangeName(ntMsg.NTS_StateUpdateChangeName, ntMsg.OwnerID));
    }
    /// <summary>
    /// COLONYNAME renames the owner's colony; else the zone or creature with that identity is renamed.
    /// </summary>
    private void ApplyChangeName(NTS_StateUpdateChangeName nts, int ownerID)
    {
        if (nts.Type == (byte)NTS_StateUpdateChangeName.TYPE.COLONYNAME)
        {
            AIPlayerManager.TrySetColonyNameFromNTS(nts, ownerID);
            return;
        }
        // Both setters get the same struct; nothing here checks which kind of object the identity
        // belongs to.
        MainManager.TerrainZoneManager.TrySetTerrainZoneNameFromNTS(nts);
        MainManager.NpcManager.TrySetCreaturecNameFromNTS(nts);
    }

    #endregion

    #region Npc

    public void OnNTMC_StateUpdateNpcOverviewInfo(NTMC_StateUpdateNpcOverviewInfo ntMsg, NTMsgInfo msgInfo)
    {
        NetworkMsgManager.PrintMsgLogServer(msgInfo);
        ApplyNpcOverviewInfo(ntMsg.NTS_StateUpdateNpcOverviewInfo);
        // OwnerID is set here too, although ApplyNpcOverviewInfo takes no owner.
        SendToClients(new NTMS_StateUpdateNpcOverviewInfo() { SequenzID = NTSequenzedControllerGeneral.CreateSequenzID(), OwnerID = msgInfo.ID, NTS_StateUpdateNpcOverviewInfo = ntMsg.NTS_StateUpdateNpcOverviewInfo });
    }
    public void OnNTMS_StateUpdateNpcOverviewInfo(NTMS_StateUpdateNpcOverviewInfo ntMsg, NTMsgInfo msgInfo)
    {
        ExecuteInOrder(ntMsg.SequenzID, ntMsg, msgInfo, () => ApplyNpcOverviewInfo(ntMsg.NTS_StateUpdateNpcOverviewInfo));
    }
    private void ApplyNpcOverviewInfo(NTS_StateUpdateNpcOverviewInfo nts)
    {
        // Looked up as Npc by nts.NpcID; when that gives null the marker is not set on this peer,
        // yet on the host the relay in the caller still runs.
        Npc npc = NTIdentityManager.GetObjectAs<Npc>(nts.NpcID);
        if (npc == null) return;
        npc.NpcOverviewInfo.NTSetMarker(nts);
    }

    public void OnNTMC_StateUpdateNpcJobSections(NTMC_StateUpdateNpcJobSections ntMsg, NTMsgInfo msgInfo)
    {
        NetworkMsgManager.PrintMsgLogServer(msgInfo);
        ApplyNpcJobSections(ntMsg.NTS_StateUpdateNpcJobSections);
        SendToClients(new NTMS_StateUpdateNpcJobSections() { SequenzID = NTSequenzedControllerGeneral.CreateSequenzID(), OwnerID = msgInfo.ID, NTS_StateUpdateNpcJobSections = ntMsg.NTS_StateUpdateNpcJobSections });
    }
    public void OnNTMS_StateUpdateNpcJobSections(NTMS_StateUpdateNpcJobSections ntMsg, NTMsgInfo msgInfo)
    {
        ExecuteInOrder(ntMsg.SequenzID, ntMsg, msgInfo, () => ApplyNpcJobSections(ntMsg.NTS_StateUpdateNpcJobSections));
    }
    private void ApplyNpcJobSections(NTS_StateUpdateNpcJobSections nts)
    {
        Npc npc = NTIdentityManager.GetObjectAs<Npc>(nts.NpcID);
        if (npc == null) return;
        // Sections change before the recheck, so the job buttons read the new sections.
        npc.NpcJobController.NTOnStateUpdateJobSections(nts);
        // Only an npc whose UITopNpcSectionMainPanelScript is set gets its buttons rechecked;
        // otherwise only the job data changes.
        if (npc.UITopNpcSectionMainPanelScript != null)
        {
            npc.UITopNpcSectionMainPanelScript.RecheckJobButtons();
        }
    }

    public void OnNTMC_StateUpdateNpcJobSectionType(NTMC_StateUpdateNpcJobSectionType ntMsg, NTMsgInfo msgInfo)
    {
        NetworkMsgManager.PrintMsgLogServer(msgInfo);
        // No lookup happens here: the static NpcJobController call gets the struct and the sender
        // id, and any identity lookup happens there.
        NpcJobController.NTChangeJobSelectionTypeStateUpdate(ntMsg.NTS_StateUpdateNpcJobSectionType, msgInfo.ID);
        SendToClients(new NTMS_StateUpdateNpcJobSectionType() { SequenzID = NTSequenzedControllerGeneral.CreateSequenzID(), OwnerID = msgInfo.ID, NTS_StateUpdateNpcJobSectionType = ntMsg.NTS_StateUpdateNpcJobSectionType });
    }
    public void OnNTMS_StateUpdateNpcJobSectionType(NTMS_StateUpdateNpcJobSectionType ntMsg, NTMsgInfo msgInfo)
    {
        // OwnerID takes the place of msgInfo.ID, so the call gets the same owner id as on the
        // host.
        ExecuteInOrder(ntMsg.SequenzID, ntMsg, msgInfo, () => NpcJobController.NTChangeJobSelectionTypeStateUpdate(ntMsg.NTS_StateUpdateNpcJobSectionType, ntMsg.OwnerID));
    }

    public void OnNTMC_StateUpdateNpcClothesSet(NTMC_StateUpdateNpcClothesSet ntMsg, NTMsgInfo msgInfo)
    {
        NetworkMsgManager.PrintMsgLogServer(msgInfo);
        ApplyNpcClothesSet(ntMsg.NTS_StateUpdateNpcClothesSet);
        SendToClients(new NTMS_StateUpdateNpcClothesSet() { SequenzID = NTSequenzedControllerGeneral.CreateSequenzID(), OwnerID = msgInfo.ID, NTS_StateUpdateNpcClothesSet = ntMsg.NTS_StateUpdateNpcClothesSet });
    }
    public void OnNTMS_StateUpdateNpcClothesSet(NTMS_StateUpdateNpcClothesSet ntMsg, NTMsgInfo msgInfo)
    {
        ExecuteInOrder(ntMsg.SequenzID, ntMsg, msgInfo, () => ApplyNpcClothesSet(ntMsg.NTS_StateUpdateNpcClothesSet));
    }
    private void ApplyNpcClothesSet(NTS_StateUpdateNpcClothesSet nts)
    {
        // Found by NTIdentityIDNpc; the whole struct is passed on to the npc's NpcLookController.
        Npc npc = NTIdentityManager.GetObjectAs<Npc>(nts.NTIdentityIDNpc);
        if (npc == null) return;
        npc.NpcLookController.NTStateUpdateFromNTS(nts);
    }

    public void OnNTMC_StateUpdateNpcStatusSettings(NTMC_StateUpdateNpcStatusSettings ntMsg, NTMsgInfo msgInfo)
    {
        NetworkMsgManager.PrintMsgLogServer(msgInfo);
        ApplyNpcStatusSettings(ntMsg.NTS_StateUpdateNpcStatusSettings);
        SendToClients(new NTMS_StateUpdateNpcStatusSettings() { SequenzID = NTSequenzedControllerGeneral.CreateSequenzID(), OwnerID = msgInfo.ID, NTS_StateUpdateNpcStatusSettings = ntMsg.NTS_StateUpdateNpcStatusSettings });
    }
    public void OnNTMS_StateUpdateNpcStatusSettings(NTMS_StateUpdateNpcStatusSettings ntMsg, NTMsgInfo msgInfo)
    {
        ExecuteInOrder(ntMsg.SequenzID, ntMsg, msgInfo, () => ApplyNpcStatusSettings(ntMsg.NTS_StateUpdateNpcStatusSettings));
    }
    /// <summary>
    /// Colonists and pets both carry these settings, so the identity is resolved as any creature.
    /// </summary>
    private void ApplyNpcStatusSettings(NTS_StateUpdateNpcStatusSettings nts)
    {
        Creature creature = NTIdentityManager.GetObjectAs<Creature>(nts.NTIdentityIDNpc);
        if (creature == null) return;
        Creature.TryGetStatusControllerOfCreature(creature).NTStateUpdateFromNTS(nts);
    }

    public void OnNTMC_StateUpdateNpcPrisonerSettings(NTMC_StateUpdateNpcPrisonerSettings ntMsg, NTMsgInfo msgInfo)
    {
        NetworkMsgManager.PrintMsgLogServer(msgInfo);
        ApplyNpcPrisonerSettings(ntMsg.NTS_StateUpdateNpcPrisonerSettings);
        SendToClients(new NTMS_StateUpdateNpcPrisonerSettings() { SequenzID = NTSequenzedControllerGeneral.CreateSequenzID(), OwnerID = msgInfo.ID, NTS_StateUpdateNpcPrisonerSettings = ntMsg.NTS_StateUpdateNpcPrisonerSettings });
    }
    public void OnNTMS_StateUpdateNpcPrisonerSettings(NTMS_StateUpdateNpcPrisonerSettings ntMsg, NTMsgInfo msgInfo)
    {
        ExecuteInOrder(ntMsg.SequenzID, ntMsg, msgInfo, () => ApplyNpcPrisonerSettings(ntMsg.NTS_StateUpdateNpcPrisonerSettings));
    }
    private void ApplyNpcPrisonerSettings(NTS_StateUpdateNpcPrisonerSettings nts)
    {
        // Looked up as Npc by NTIdentityIDNpc, as the clothes update is.
        Npc npc = NTIdentityManager.GetObjectAs<Npc>(nts.NTIdentityIDNpc);
        // An npc without an NpcPrisonerController ignores the settings, so for such an npc the
        // relayed message changes nothing.
        if (npc == null || npc.NpcPrisonerController == null) return;
        npc.NpcPrisonerController.NTStateUpdateFromNTS(nts);
    }

    public void OnNTMC_StateUpdateAISquad(NTMC_StateUpdateAISquad ntMsg, NTMsgInfo msgInfo)
    {
        NetworkMsgManager.PrintMsgLogServer(msgInfo);
        // AISquadManager gets the sender id here; OnNTMS_StateUpdateAISquad passes the relayed
        // OwnerID instead.
        AISquadManager.NTStateUpdateFromNTS(ntMsg.NTS_StateUpdateAISquad, msgInfo.ID);
        SendToClients(new NTMS_StateUpdateAISquad() { SequenzID = NTSequenzedControllerGeneral.CreateSequenzID(), OwnerID = msgInfo.ID, NTS_StateUpdateAISquad = ntMsg.NTS_StateUpdateAISquad });
    }
    public void OnNTMS_StateUpdateAISquad(NTMS_StateUpdateAISquad ntMsg, NTMsgInfo msgInfo)
    {
        ExecuteInOrder(ntMsg.SequenzID, ntMsg, msgInfo, () => AISquadManager.NTStateUpdateFromNTS(ntMsg.NTS_StateUpdateAISquad, ntMsg.OwnerID));
    }

    public void OnNTMC_StateUpdateNpcCS(NTMC_StateUpdateNpcCS ntMsg, NTMsgInfo msgInfo)
    {
        NetworkMsgManager.PrintMsgLogServer(msgInfo);
        ApplyNpcCS(ntMsg.NTS_StateUpdateNpcCS);
        SendToClients(new NTMS_StateUpdateNpcCS() { SequenzID = NTSequenzedControllerGeneral.CreateSequenzID(), OwnerID = msgInfo.ID, NTS_StateUpdateNpcCS = ntMsg.NTS_StateUpdateNpcCS });
    }
    public void OnNTMS_StateUpdateNpcCS(NTMS_StateUpdateNpcCS ntMsg, NTMsgInfo msgInfo)
    {
        ExecuteInOrder(ntMsg.SequenzID, ntMsg, msgInfo, () => ApplyNpcCS(ntMsg.NTS_StateUpdateNpcCS));
    }
    private void ApplyNpcCS(NTS_StateUpdateNpcCS nts)
    {
        // Resolved as Creature, as the status settings are; the combat controller's client-side
        // setter also runs on the host, from OnNTMC_StateUpdateNpcCS.
        Creature creature = NTIdentityManager.GetObjectAs<Creature>(nts.NTIdentityIDNpc);
        if (creature == null) return;
        Creature.TryGetCombatControllerOfCreature(creature).NTSetCSUpdateClient(nts);
    }

    public void OnNTMC_StateUpdateNpcSchedule(NTMC_StateUpdateNpcSchedule ntMsg, NTMsgInfo msgInfo)
    {
        NetworkMsgManager.PrintMsgLogServer(msgInfo);
        ApplyNpcSchedule(ntMsg.NTS_StateUpdateNpcSchedule);
        SendToClients(new NTMS_StateUpdateNpcSchedule() { SequenzID = NTSequenzedControllerGeneral.CreateSequenzID(), OwnerID = msgInfo.ID, NTS_StateUpdateNpcSchedule = ntMsg.NTS_StateUpdateNpcSchedule });
    }
    public void OnNTMS_StateUpdateNpcSchedule(NTMS_StateUpdateNpcSchedule ntMsg, NTMsgInfo msgInfo)
    {
        ExecuteInOrder(ntMsg.SequenzID, ntMsg, msgInfo, () => ApplyNpcSchedule(ntMsg.NTS_StateUpdateNpcSchedule));
    }
    private void ApplyNpcSchedule(NTS_StateUpdateNpcSchedule nts)
    {
        // Uses nts.NpcID, not an NTIdentityIDNpc field, and resolves it as a Creature.
        Creature creature = NTIdentityManager.GetObjectAs<Creature>(nts.NpcID);
        if (creature == null) return;
        // The schedule changes on the creature's status controller, the same controller the status
        // settings update.
        Creature.TryGetStatusControllerOfCreature(creature).NT_ChangeStatusScheduleControllerFromNTS(nts);
    }

    #endregion

    #region UI

    public void OnNTMC_StateUpdateUITopPanelIndices(NTMC_StateUpdateUITopPanelIndices ntMsg, NTMsgInfo msgInfo)
    {
        NetworkMsgManager.PrintMsgLogServer(msgInfo);
        ApplyUITopPanelIndices(ntMsg.NTS_StateUpdateUITopPanelIndices);
        SendToClients(new NTMS_StateUpdateUITopPanelIndices() { SequenzID = NTSequenzedControllerGeneral.CreateSequenzID(), OwnerID = msgInfo.ID, NTS_StateUpdateUITopPanelIndices = ntMsg.NTS_StateUpdateUITopPanelIndices });
    }
    public void OnNTMS_StateUpdateUITopPanelIndices(NTMS_StateUpdateUITopPanelIndices ntMsg, NTMsgInfo msgInfo)
    {
        ExecuteInOrder(ntMsg.SequenzID, ntMsg, msgInfo, () => ApplyUITopPanelIndices(ntMsg.NTS_StateUpdateUITopPanelIndices));
    }
    /// <summary>
    /// Type 0 (NetworkType.CLIENT_TO_SERVER) is sent by the colonist panel, type 1 by the pet panel.
    /// </summary>
    private void ApplyUITopPanelIndices(NTS_StateUpdateUITopPanelIndices nts)
    {
        if (nts.Type == (int)NetworkType.CLIENT_TO_SERVER)
        {
            // This writes to this peer's own top work panel rather than to a game object, so after
            // the relay every peer's panel holds the sender's indices.
            MainManager.UIManager.UITopMainPanelScript.UITopWorkPanelScript.NTStateUpdate(nts);
        }
        else
        {
            // Any Type other than CLIENT_TO_SERVER lands here, not only the value 1.
            MainManager.UIManager.UITopMainPanelScript.UITopPetPanelScript.NTStateUpdate(nts);
        }
    }

    #endregion

    #region Zones

    public void OnNTMC_StateUpdateTerrainZoneItemsAllowed(NTMC_StateUpdateTerrainZoneItemsAllowed ntMsg, NTMsgInfo msgInfo)
    {
        NetworkMsgManager.PrintMsgLogServer(msgInfo);
        ApplyTerrainZoneItemsAllowed(ntMsg.NTS_StateUpdateTerrainZoneItemsAllowed);
        SendToClients(new NTMS_StateUpdateTerrainZoneItemsAllowed() { SequenzID = NTSequenzedControllerGeneral.CreateSequenzID(), OwnerID = msgInfo.ID, NTS_StateUpdateTerrainZoneItemsAllowed = ntMsg.NTS_StateUpdateTerrainZoneItemsAllowed });
    }
    public void OnNTMS_StateUpdateTerrainZoneItemsAllowed(NTMS_StateUpdateTerrainZoneItemsAllowed ntMsg, NTMsgInfo msgInfo)
    {
        ExecuteInOrder(ntMsg.SequenzID, ntMsg, msgInfo, () => ApplyTerrainZoneItemsAllowed(ntMsg.NTS_StateUpdateTerrainZoneItemsAllowed));
    }
    private void ApplyTerrainZoneItemsAllowed(NTS_StateUpdateTerrainZoneItemsAllowed nts)
    {
        // Resolved as TerrainZoneItems by nts.NTIdentityID; a null result leaves the zone's
        // allowed items as they were on this peer.
        TerrainZoneItems terrainZoneItems = NTIdentityManager.GetObjectAs<TerrainZoneItems>(nts.NTIdentityID);
        if (terrainZoneItems == null) return;
        terrainZoneItems.NTStateUpdateFromNTS(nts);
    }

    public void OnNTMC_StateUpdateTerrainZonePlants(NTMC_StateUpdateTerrainZonePlants ntMsg, NTMsgInfo msgInfo)
    {
        NetworkMsgManager.PrintMsgLogServer(msgInfo);
        ApplyTerrainZonePlants(ntMsg.NTS_StateUpdateTerrainZonePlants);
        SendToClients(new NTMS_StateUpdateTerrainZonePlants() { SequenzID = NTSequenzedControllerGeneral.CreateSequenzID(), OwnerID = msgInfo.ID, NTS_StateUpdateTerrainZonePlants = ntMsg.NTS_StateUpdateTerrainZonePlants });
    }
    public void OnNTMS_StateUpdateTerrainZonePlants(NTMS_StateUpdateTerrainZonePlants ntMsg, NTMsgInfo msgInfo)
    {
        ExecuteInOrder(ntMsg.SequenzID, ntMsg, msgInfo, () => ApplyTerrainZonePlants(ntMsg.NTS_StateUpdateTerrainZonePlants));
    }
    private void ApplyTerrainZonePlants(NTS_StateUpdateTerrainZonePlants nts)
    {
        // The zone id field is NTItetityIDTerrainZone, resolved as TerrainZonePlants.
        TerrainZonePlants terrainZonePlants = NTIdentityManager.GetObjectAs<TerrainZonePlants>(nts.NTItetityIDTerrainZone);
        if (terrainZonePlants == null) return;
        terrainZonePlants.NTStateUpdateFromNTS(nts);
    }

    #endregion

    #region BuildComponents

    public void OnNTMC_StateUpdateBuildComponentDeepDrilling(NTMC_StateUpdateBuildComponentDeepDrilling ntMsg, NTMsgInfo msgInfo)
    {
        NetworkMsgManager.PrintMsgLogServer(msgInfo);
        ApplyBuildComponentDeepDrilling(ntMsg.NTS_StateUpdateBuildComponentDeepDrilling);
        SendToClients(new NTMS_StateUpdateBuildComponentDeepDrilling() { SequenzID = NTSequenzedControllerGeneral.CreateSequenzID(), OwnerID = msgInfo.ID, NTS_StateUpdateBuildComponentDeepDrilling = ntMsg.NTS_StateUpdateBuildComponentDeepDrilling });
    }
    public void OnNTMS_StateUpdateBuildComponentDeepDrilling(NTMS_StateUpdateBuildComponentDeepDrilling ntMsg, NTMsgInfo msgInfo)
    {
        ExecuteInOrder(ntMsg.SequenzID, ntMsg, msgInfo, () => ApplyBuildComponentDeepDrilling(ntMsg.NTS_StateUpdateBuildComponentDeepDrilling));
    }
    /// <summary>
    /// Most build component applies in this region share this shape: a typed lookup by
    /// NTIdentityIDBuildComponent, a return on null, then the component applies the struct itself;
    /// the bed, craft and door updates differ.
    /// </summary>
    private void ApplyBuildComponentDeepDrilling(NTS_StateUpdateBuildComponentDeepDrilling nts)
    {
        BuildComponentDeepDrilling buildComponent = NTIdentityManager.GetObjectAs<BuildComponentDeepDrilling>(nts.NTIdentityIDBuildComponent);
        if (buildComponent == null) return;
        buildComponent.StateUpdateFromNTS(nts);
    }

    public void OnNTMC_StateUpdateBuildComponentMineralResourceSensor(NTMC_StateUpdateBuildComponentMineralResourceSensor ntMsg, NTMsgInfo msgInfo)
    {
        NetworkMsgManager.PrintMsgLogServer(msgInfo);
        ApplyBuildComponentResourceScanner(ntMsg.NTS_StateUpdateBuildComponentResourceScanner);
        SendToClients(new NTMS_StateUpdateBuildComponentMineralResourceSensor() { SequenzID = NTSequenzedControllerGeneral.CreateSequenzID(), OwnerID = msgInfo.ID, NTS_StateUpdateBuildComponentResourceScanner = ntMsg.NTS_StateUpdateBuildComponentResourceScanner });
    }
    public void OnNTMS_StateUpdateBuildComponentMineralResourceSensor(NTMS_StateUpdateBuildComponentMineralResourceSensor ntMsg, NTMsgInfo msgInfo)
    {
        ExecuteInOrder(ntMsg.SequenzID, ntMsg, msgInfo, () => ApplyBuildComponentResourceScanner(ntMsg.NTS_StateUpdateBuildComponentResourceScanner));
    }
    private void ApplyBuildComponentResourceScanner(NTS_StateUpdateBuildComponentResourceScanner nts)
    {
        // Looked up as BuildComponentResourceScanner, matching the struct rather than the message
        // name.
        BuildComponentResourceScanner buildComponent = NTIdentityManager.GetObjectAs<BuildComponentResourceScanner>(nts.NTIdentityIDBuildComponent);
        if (buildComponent == null) return;
        buildComponent.NTStateUpdateFromNTS(nts);
    }

    public void OnNTMC_StateUpdateBuildComponentPowerSwitch(NTMC_StateUpdateBuildComponentPowerSwitch ntMsg, NTMsgInfo msgInfo)
    {
        NetworkMsgManager.PrintMsgLogServer(msgInfo);
        ApplyBuildComponentPowerSwitch(ntMsg.NTS_StateUpdateBuildComponentPowerSwitch);
        SendToClients(new NTMS_StateUpdateBuildComponentPowerSwitch() { SequenzID = NTSequenzedControllerGeneral.CreateSequenzID(), OwnerID = msgInfo.ID, NTS_StateUpdateBuildComponentPowerSwitch = ntMsg.NTS_StateUpdateBuildComponentPowerSwitch });
    }
    public void OnNTMS_StateUpdateBuildComponentPowerSwitch(NTMS_StateUpdateBuildComponentPowerSwitch ntMsg, NTMsgInfo msgInfo)
    {
        ExecuteInOrder(ntMsg.SequenzID, ntMsg, msgInfo, () => ApplyBuildComponentPowerSwitch(ntMsg.NTS_StateUpdateBuildComponentPowerSwitch));
    }
    private void ApplyBuildComponentPowerSwitch(NTS_StateUpdateBuildComponentPowerSwitch nts)
    {
        BuildComponentPowerSwitch buildComponent = NTIdentityManager.GetObjectAs<BuildComponentPowerSwitch>(nts.NTIdentityIDBuildComponent);
        if (buildComponent == null) return;
        buildComponent.StateUpateFromNTS(nts);
    }

    public void OnNTMC_StateUpdateBuildComponentTurret(NTMC_StateUpdateBuildComponentTurret ntMsg, NTMsgInfo msgInfo)
    {
        NetworkMsgManager.PrintMsgLogServer(msgInfo);
        ApplyBuildComponentTurret(ntMsg.NTS_StateUpdateBuildComponentTurret);
        SendToClients(new NTMS_StateUpdateBuildComponentTurret() { SequenzID = NTSequenzedControllerGeneral.CreateSequenzID(), OwnerID = msgInfo.ID, NTS_StateUpdateBuildComponentTurret = ntMsg.NTS_StateUpdateBuildComponentTurret });
    }
    public void OnNTMS_StateUpdateBuildComponentTurret(NTMS_StateUpdateBuildComponentTurret ntMsg, NTMsgInfo msgInfo)
    {
        ExecuteInOrder(ntMsg.SequenzID, ntMsg, msgInfo, () => ApplyBuildComponentTurret(ntMsg.NTS_StateUpdateBuildComponentTurret));
    }
    private void ApplyBuildComponentTurret(NTS_StateUpdateBuildComponentTurret nts)
    {
        BuildComponentTurret buildComponent = NTIdentityManager.GetObjectAs<BuildComponentTurret>(nts.NTIdentityIDBuildComponent);
        if (buildComponent == null) return;
        buildComponent.NTStateUpdateFromNTS(nts);
    }

    public void OnNTMC_StateUpdateBuildComponentAnimalCage(NTMC_StateUpdateBuildComponentAnimalCage ntMsg, NTMsgInfo msgInfo)
    {
        NetworkMsgManager.PrintMsgLogServer(msgInfo);
        ApplyBuildComponentAnimalCage(ntMsg.NTS_StateUpdateBuildComponentAnimalCage);
        SendToClients(new NTMS_StateUpdateBuildComponentAnimalCage() { SequenzID = NTSequenzedControllerGeneral.CreateSequenzID(), OwnerID = msgInfo.ID, NTS_StateUpdateBuildComponentAnimalCage = ntMsg.NTS_StateUpdateBuildComponentAnimalCage });
    }
    public void OnNTMS_StateUpdateBuildComponentAnimalCage(NTMS_StateUpdateBuildComponentAnimalCage ntMsg, NTMsgInfo msgInfo)
    {
        ExecuteInOrder(ntMsg.SequenzID, ntMsg, msgInfo, () => ApplyBuildComponentAnimalCage(ntMsg.NTS_StateUpdateBuildComponentAnimalCage));
    }
    private void ApplyBuildComponentAnimalCage(NTS_StateUpdateBuildComponentAnimalCage nts)
    {
        BuildComponentAnimalCage buildComponent = NTIdentityManager.GetObjectAs<BuildComponentAnimalCage>(nts.NTIdentityIDBuildComponent);
        if (buildComponent == null) return;
        buildComponent.NTStateUpdateFromNTS(nts);
    }

    /// <summary>
    /// Goes through the bed's own checked type change, which NetworkBuildComponentManager relays.
    /// </summary>
    public void OnNTMC_StateUpdateBuildComponentBed(NTMC_StateUpdateBuildComponentBed ntMsg, NTMsgInfo msgInfo)
    {
        NetworkMsgManager.PrintMsgLogServer(msgInfo);
        // The bed is found first, so an unknown id leaves nothing applied and the change never
        // reaches NT_ChangeTypeServer.
        BuildComponentBed buildComponentBed = NTIdentityManager.GetObjectAs<BuildComponentBed>(ntMsg.NTS_StateUpdateBuildComponentBed.NTIdentityIDBuildComponent);
        if (buildComponentBed == null) return;
        // Instead of a direct apply, the host builds an NTS_BuildComponentBedChangeType stamped
        // with its own game time and hands it to the bed.
        buildComponentBed.NT_ChangeTypeServer(CreateBedChangeType(ntMsg.NTS_StateUpdateBuildComponentBed));
    }
    public void OnNTMS_StateUpdateBuildComponentBed(NTMS_StateUpdateBuildComponentBed ntMsg, NTMsgInfo msgInfo)
    {
        ExecuteInOrder(ntMsg.SequenzID, ntMsg, msgInfo, () =>
        {
            BuildComponentBed buildComponentBed = NTIdentityManager.GetObjectAs<BuildComponentBed>(ntMsg.NTS_StateUpdateBuildComponentBed.NTIdentityIDBuildComponent);
            if (buildComponentBed == null) return;
            // Clients go through NT_ChangeTypeClient with a change struct built now, so its
            // TimeStamp is this client's NTTimeGame at replay, not the host's.
            buildComponentBed.NT_ChangeTypeClient(CreateBedChangeType(ntMsg.NTS_StateUpdateBuildComponentBed));
        });
    }
    private NTS_BuildComponentBedChangeType CreateBedChangeType(NTS_StateUpdateBuildComponentBed nts)
    {
        // Only the identity and Type are copied; TimeStamp is read from NTTimeManager.NTTimeGame
        // on whichever peer builds the struct.
        return new NTS_BuildComponentBedChangeType()
        {
            TimeStamp = NTTimeManager.NTTimeGame,
            NTIdentityIDBuildComponent = nts.NTIdentityIDBuildComponent,
            Type = nts.Type
        };
    }

    public void OnNTMC_StateUpdateBuildComponentFeeder(NTMC_StateUpdateBuildComponentFeeder ntMsg, NTMsgInfo msgInfo)
    {
        NetworkMsgManager.PrintMsgLogServer(msgInfo);
        ApplyBuildComponentFeeder(ntMsg.NTS_StateUpdateBuildComponentFeeder);
        SendToClients(new NTMS_StateUpdateBuildComponentFeeder() { SequenzID = NTSequenzedControllerGeneral.CreateSequenzID(), OwnerID = msgInfo.ID, NTS_StateUpdateBuildComponentFeeder = ntMsg.NTS_StateUpdateBuildComponentFeeder });
    }
    public void OnNTMS_StateUpdateBuildComponentFeeder(NTMS_StateUpdateBuildComponentFeeder ntMsg, NTMsgInfo msgInfo)
    {
        ExecuteInOrder(ntMsg.SequenzID, ntMsg, msgInfo, () => ApplyBuildComponentFeeder(ntMsg.NTS_StateUpdateBuildComponentFeeder));
    }
    private void ApplyBuildComponentFeeder(NTS_StateUpdateBuildComponentFeeder nts)
    {
        BuildComponentFeeder buildComponent = NTIdentityManager.GetObjectAs<BuildComponentFeeder>(nts.NTIdentityIDBuildComponent);
        if (buildComponent == null) return;
        buildComponent.NTStateUpdateFromNTS(nts);
    }

    public void OnNTMC_StateUpdateBuildComponentLightningProtector(NTMC_StateUpdateBuildComponentLightningProtector ntMsg, NTMsgInfo msgInfo)
    {
        NetworkMsgManager.PrintMsgLogServer(msgInfo);
        ApplyBuildComponentLightningProtector(ntMsg.NTS_StateUpdateBuildComponentLightningProtector);
        SendToClients(new NTMS_StateUpdateBuildComponentLightningProtector() { SequenzID = NTSequenzedControllerGeneral.CreateSequenzID(), OwnerID = msgInfo.ID, NTS_StateUpdateBuildComponentLightningProtector = ntMsg.NTS_StateUpdateBuildComponentLightningProtector });
    }
    public void OnNTMS_StateUpdateBuildComponentLightningProtector(NTMS_StateUpdateBuildComponentLightningProtector ntMsg, NTMsgInfo msgInfo)
    {
        ExecuteInOrder(ntMsg.SequenzID, ntMsg, msgInfo, () => ApplyBuildComponentLightningProtector(ntMsg.NTS_StateUpdateBuildComponentLightningProtector));
    }
    private void ApplyBuildComponentLightningProtector(NTS_StateUpdateBuildComponentLightningProtector nts)
    {
        BuildComponentLightningProtector buildComponent = NTIdentityManager.GetObjectAs<BuildComponentLightningProtector>(nts.NTIdentityIDBuildComponent);
        if (buildComponent == null) return;
        buildComponent.NTStateUpdateFromNTS(nts);
    }

    public void OnNTMC_StateUpdateBuildComponentSprinkler(NTMC_StateUpdateBuildComponentSprinkler ntMsg, NTMsgInfo msgInfo)
    {
        NetworkMsgManager.PrintMsgLogServer(msgInfo);
        ApplyBuildComponentSprinkler(ntMsg.NTS_StateUpdateBuildComponentSprinkler);
        SendToClients(new NTMS_StateUpdateBuildComponentSprinkler() { SequenzID = NTSequenzedControllerGeneral.CreateSequenzID(), OwnerID = msgInfo.ID, NTS_StateUpdateBuildComponentSprinkler = ntMsg.NTS_StateUpdateBuildComponentSprinkler });
    }
    public void OnNTMS_StateUpdateBuildComponentSprinkler(NTMS_StateUpdateBuildComponentSprinkler ntMsg, NTMsgInfo msgInfo)
    {
        ExecuteInOrder(ntMsg.SequenzID, ntMsg, msgInfo, () => ApplyBuildComponentSprinkler(ntMsg.NTS_StateUpdateBuildComponentSprinkler));
    }
    private void ApplyBuildComponentSprinkler(NTS_StateUpdateBuildComponentSprinkler nts)
    {
        BuildComponentSprinkler buildComponent = NTIdentityManager.GetObjectAs<BuildComponentSprinkler>(nts.NTIdentityIDBuildComponent);
        if (buildComponent == null) return;
        buildComponent.NTStateUpdateFromNTS(nts);
    }

    public void OnNTMC_StateUpdateBuildComponentReactorComponent(NTMC_StateUpdateBuildComponentReactorComponent ntMsg, NTMsgInfo msgInfo)
    {
        NetworkMsgManager.PrintMsgLogServer(msgInfo);
        ApplyBuildComponentReactorComponent(ntMsg.NTS_StateUpdateBuildComponentReactorComponent);
        SendToClients(new NTMS_StateUpdateBuildComponentReactorComponent() { SequenzID = NTSequenzedControllerGeneral.CreateSequenzID(), OwnerID = msgInfo.ID, NTS_StateUpdateBuildComponentReactorComponent = ntMsg.NTS_StateUpdateBuildComponentReactorComponent });
    }
    public void OnNTMS_StateUpdateBuildComponentReactorComponent(NTMS_StateUpdateBuildComponentReactorComponent ntMsg, NTMsgInfo msgInfo)
    {
        ExecuteInOrder(ntMsg.SequenzID, ntMsg, msgInfo, () => ApplyBuildComponentReactorComponent(ntMsg.NTS_StateUpdateBuildComponentReactorComponent));
    }
    private void ApplyBuildComponentReactorComponent(NTS_StateUpdateBuildComponentReactorComponent nts)
    {
        BuildComponentReactorComponent buildComponent = NTIdentityManager.GetObjectAs<BuildComponentReactorComponent>(nts.NTIdentityIDBuildComponent);
        if (buildComponent == null) return;
        buildComponent.NTStateUpdateFromNTS(nts);
    }

    public void OnNTMC_StateUpdateBuildComponentDisposal(NTMC_StateUpdateBuildComponentDisposal ntMsg, NTMsgInfo msgInfo)
    {
        NetworkMsgManager.PrintMsgLogServer(msgInfo);
        ApplyBuildComponentDisposal(ntMsg.NTS_StateUpdateBuildComponentDisposal);
        SendToClients(new NTMS_StateUpdateBuildComponentDisposal() { SequenzID = NTSequenzedControllerGeneral.CreateSequenzID(), OwnerID = msgInfo.ID, NTS_StateUpdateBuildComponentDisposal = ntMsg.NTS_StateUpdateBuildComponentDisposal });
    }
    public void OnNTMS_StateUpdateBuildComponentDisposal(NTMS_StateUpdateBuildComponentDisposal ntMsg, NTMsgInfo msgInfo)
    {
        ExecuteInOrder(ntMsg.SequenzID, ntMsg, msgInfo, () => ApplyBuildComponentDisposal(ntMsg.NTS_StateUpdateBuildComponentDisposal));
    }
    private void ApplyBuildComponentDisposal(NTS_StateUpdateBuildComponentDisposal nts)
    {
        BuildComponentDisposal buildComponent = NTIdentityManager.GetObjectAs<BuildComponentDisposal>(nts.NTIdentityIDBuildComponent);
        if (buildComponent == null) return;
        buildComponent.NTStateUpdateFromNTS(nts);
    }

    public void OnNTMC_StateUpdateBuildComponentOnWall(NTMC_StateUpdateBuildComponentOnWall ntMsg, NTMsgInfo msgInfo)
    {
        NetworkMsgManager.PrintMsgLogServer(msgInfo);
        ApplyBuildComponentOnWall(ntMsg.NTS_StateUpdateBuildComponentOnWall);
        SendToClients(new NTMS_StateUpdateBuildComponentOnWall() { SequenzID = NTSequenzedControllerGeneral.CreateSequenzID(), OwnerID = msgInfo.ID, NTS_StateUpdateBuildComponentOnWall = ntMsg.NTS_StateUpdateBuildComponentOnWall });
    }
    public void OnNTMS_StateUpdateBuildComponentOnWall(NTMS_StateUpdateBuildComponentOnWall ntMsg, NTMsgInfo msgInfo)
    {
        ExecuteInOrder(ntMsg.SequenzID, ntMsg, msgInfo, () => ApplyBuildComponentOnWall(ntMsg.NTS_StateUpdateBuildComponentOnWall));
    }
    private void ApplyBuildComponentOnWall(NTS_StateUpdateBuildComponentOnWall nts)
    {
        BuildComponentOnWall buildComponent = NTIdentityManager.GetObjectAs<BuildComponentOnWall>(nts.NTIdentityIDBuildComponent);
        if (buildComponent == null) return;
        buildComponent.NTStateUpdateFromNTS(nts);
    }

    public void OnNTMC_StateUpdateBuildComponentInteraction(NTMC_StateUpdateBuildComponentInteraction ntMsg, NTMsgInfo msgInfo)
    {
        NetworkMsgManager.PrintMsgLogServer(msgInfo);
        ApplyBuildComponentInteraction(ntMsg.NTS_StateUpdateBuildComponentInteraction);
        SendToClients(new NTMS_StateUpdateBuildComponentInteraction() { SequenzID = NTSequenzedControllerGeneral.CreateSequenzID(), OwnerID = msgInfo.ID, NTS_StateUpdateBuildComponentInteraction = ntMsg.NTS_StateUpdateBuildComponentInteraction });
    }
    public void OnNTMS_StateUpdateBuildComponentInteraction(NTMS_StateUpdateBuildComponentInteraction ntMsg, NTMsgInfo msgInfo)
    {
        ExecuteInOrder(ntMsg.SequenzID, ntMsg, msgInfo, () => ApplyBuildComponentInteraction(ntMsg.NTS_StateUpdateBuildComponentInteraction));
    }
    private void ApplyBuildComponentInteraction(NTS_StateUpdateBuildComponentInteraction nts)
    {
        BuildComponentInteraction buildComponent = NTIdentityManager.GetObjectAs<BuildComponentInteraction>(nts.NTIdentityIDBuildComponent);
        if (buildComponent == null) return;
        buildComponent.NTStateUpdateFromNTS(nts);
    }

    public void OnNTMC_StateUpdateBuildComponentArtillery(NTMC_StateUpdateBuildComponentArtillery ntMsg, NTMsgInfo msgInfo)
    {
        NetworkMsgManager.PrintMsgLogServer(msgInfo);
        ApplyBuildComponentArtillery(ntMsg.NTS_StateUpdateBuildComponentArtillery);
        SendToClients(new NTMS_StateUpdateBuildComponentArtillery() { SequenzID = NTSequenzedControllerGeneral.CreateSequenzID(), OwnerID = msgInfo.ID, NTS_StateUpdateBuildComponentArtillery = ntMsg.NTS_StateUpdateBuildComponentArtillery });
    }
    public void OnNTMS_StateUpdateBuildComponentArtillery(NTMS_StateUpdateBuildComponentArtillery ntMsg, NTMsgInfo msgInfo)
    {
        ExecuteInOrder(ntMsg.SequenzID, ntMsg, msgInfo, () => ApplyBuildComponentArtillery(ntMsg.NTS_StateUpdateBuildComponentArtillery));
    }
    private void ApplyBuildComponentArtillery(NTS_StateUpdateBuildComponentArtillery nts)
    {
        BuildComponentArtillery buildComponent = NTIdentityManager.GetObjectAs<BuildComponentArtillery>(nts.NTIdentityIDBuildComponent);
        if (buildComponent == null) return;
        buildComponent.NTStateUpdateFromNTS(nts);
    }

    public void OnNTMC_StateUpdateBuildComponentCraft(NTMC_StateUpdateBuildComponentCraft ntMsg, NTMsgInfo msgInfo)
    {
        NetworkMsgManager.PrintMsgLogServer(msgInfo);
        ApplyBuildComponentCraft(ntMsg.NTS_StateUpdateBuildComponentCraft);
        SendToClients(new NTMS_StateUpdateBuildComponentCraft() { SequenzID = NTSequenzedControllerGeneral.CreateSequenzID(), OwnerID = msgInfo.ID, NTS_StateUpdateBuildComponentCraft = ntMsg.NTS_StateUpdateBuildComponentCraft });
    }
    public void OnNTMS_StateUpdateBuildComponentCraft(NTMS_StateUpdateBuildComponentCraft ntMsg, NTMsgInfo msgInfo)
    {
        ExecuteInOrder(ntMsg.SequenzID, ntMsg, msgInfo, () => ApplyBuildComponentCraft(ntMsg.NTS_StateUpdateBuildComponentCraft));
    }
    /// <summary>
    /// Crafting stations and resource burners share this auto-switch update.
    /// </summary>
    private void ApplyBuildComponentCraft(NTS_StateUpdateBuildComponentCraft nts)
    {
        BuildComponentCraft buildComponentCraft = NTIdentityManager.GetObjectAs<BuildComponentCraft>(nts.NTIdentityIDBuildComponent);
        // A craft component comes first; the burner lookup runs only when the craft lookup gives
        // null.
        if (buildComponentCraft != null)
        {
            buildComponentCraft.NTStateUpdateFromNTS(nts);
            return;
        }
        BuildComponentResourceBurner buildComponentResourceBurner = NTIdentityManager.GetObjectAs<BuildComponentResourceBurner>(nts.NTIdentityIDBuildComponent);
        // If neither lookup succeeds, the update does nothing on this peer.
        if (buildComponentResourceBurner != null)
        {
            buildComponentResourceBurner.NTStateUpdateFromNTS(nts);
        }
    }

    public void OnNTMC_StateUpdateBuildComponentSpaceProgram(NTMC_StateUpdateBuildComponentSpaceProgram ntMsg, NTMsgInfo msgInfo)
    {
        NetworkMsgManager.PrintMsgLogServer(msgInfo);
        ApplyBuildComponentSpaceProgram(ntMsg.NTS_StateUpdateBuildComponentSpaceProgram);
        SendToClients(new NTMS_StateUpdateBuildComponentSpaceProgram() { SequenzID = NTSequenzedControllerGeneral.CreateSequenzID(), OwnerID = msgInfo.ID, NTS_StateUpdateBuildComponentSpaceProgram = ntMsg.NTS_StateUpdateBuildComponentSpaceProgram });
    }
    public void OnNTMS_StateUpdateBuildComponentSpaceProgram(NTMS_StateUpdateBuildComponentSpaceProgram ntMsg, NTMsgInfo msgInfo)
    {
        ExecuteInOrder(ntMsg.SequenzID, ntMsg, msgInfo, () => ApplyBuildComponentSpaceProgram(ntMsg.NTS_StateUpdateBuildComponentSpaceProgram));
    }
    private void ApplyBuildComponentSpaceProgram(NTS_StateUpdateBuildComponentSpaceProgram nts)
    {
        BuildComponentSpaceProgram buildComponent = NTIdentityManager.GetObjectAs<BuildComponentSpaceProgram>(nts.NTIdentityIDBuildComponent);
        if (buildComponent == null) return;
        buildComponent.NTStateUpdateFromNTS(nts);
    }

    public void OnNTMC_StateUpdateBuildDoorTPNL(NTMC_StateUpdateBuildDoorTPNL ntMsg, NTMsgInfo msgInfo)
    {
        NetworkMsgManager.PrintMsgLogServer(msgInfo);
        ApplyBuildDoorTPNL(ntMsg.NTS_StateUpdateBuildDoorTPNL);
        SendToClients(new NTMS_StateUpdateBuildDoorTPNL() { SequenzID = NTSequenzedControllerGeneral.CreateSequenzID(), OwnerID = msgInfo.ID, NTS_StateUpdateBuildDoorTPNL = ntMsg.NTS_StateUpdateBuildDoorTPNL });
    }
    public void OnNTMS_StateUpdateBuildDoorTPNL(NTMS_StateUpdateBuildDoorTPNL ntMsg, NTMsgInfo msgInfo)
    {
        ExecuteInOrder(ntMsg.SequenzID, ntMsg, msgInfo, () => ApplyBuildDoorTPNL(ntMsg.NTS_StateUpdateBuildDoorTPNL));
    }
    private void ApplyBuildDoorTPNL(NTS_StateUpdateBuildDoorTPNL nts)
    {
        BuildComponentDoor buildComponentDoor = NTIdentityManager.GetObjectAs<BuildComponentDoor>(nts.NTIdentityIDBuildComponent);
        if (buildComponentDoor == null) return;
        // Only nts.TPNL reaches the door; the identity field serves just the lookup.
        buildComponentDoor.NTStateUpdateTPNL(nts.TPNL);
    }

    #endregion

    #region BCM modules

    public void OnNTMC_StateUpdateBuildFuelModule(NTMC_StateUpdateBuildFuelModule ntMsg, NTMsgInfo msgInfo)
    {
        NetworkMsgManager.PrintMsgLogServer(msgInfo);
        ApplyBuildFuelModule(ntMsg.NTS_StateUpdateBuildFuelModule);
        SendToClients(new NTMS_StateUpdateBuildFuelModule() { SequenzID = NTSequenzedControllerGeneral.CreateSequenzID(), OwnerID = msgInfo.ID, NTS_StateUpdateBuildFuelModule = ntMsg.NTS_StateUpdateBuildFuelModule });
    }
    public void OnNTMS_StateUpdateBuildFuelModule(NTMS_StateUpdateBuildFuelModule ntMsg, NTMsgInfo msgInfo)
    {
        ExecuteInOrder(ntMsg.SequenzID, ntMsg, msgInfo, () => ApplyBuildFuelModule(ntMsg.NTS_StateUpdateBuildFuelModule));
    }
    private void ApplyBuildFuelModule(NTS_StateUpdateBuildFuelModule nts)
    {
        // Fuel, fuel rod and power modules are resolved as the base BuildComponent and applied
        // through its BCM.
        BuildComponent buildComponent = NTIdentityManager.GetObjectAs<BuildComponent>(nts.NTIdentityIDBuildComponent);
        if (buildComponent == null) return;
        buildComponent.BCM.NTUpdateStateBuildFuelModule(nts);
    }

    public void OnNTMC_StateUpdateBuildFuelRodModule(NTMC_StateUpdateBuildFuelRodModule ntMsg, NTMsgInfo msgInfo)
    {
        NetworkMsgManager.PrintMsgLogServer(msgInfo);
        ApplyBuildFuelRodModule(ntMsg.NTS_StateUpdateBuildFuelRodModule);
        SendToClients(new NTMS_StateUpdateBuildFuelRodModule() { SequenzID = NTSequenzedControllerGeneral.CreateSequenzID(), OwnerID = msgInfo.ID, NTS_StateUpdateBuildFuelRodModule = ntMsg.NTS_StateUpdateBuildFuelRodModule });
    }
    public void OnNTMS_StateUpdateBuildFuelRodModule(NTMS_StateUpdateBuildFuelRodModule ntMsg, NTMsgInfo msgInfo)
    {
        ExecuteInOrder(ntMsg.SequenzID, ntMsg, msgInfo, () => ApplyBuildFuelRodModule(ntMsg.NTS_StateUpdateBuildFuelRodModule));
    }
    private void ApplyBuildFuelRodModule(NTS_StateUpdateBuildFuelRodModule nts)
    {
        BuildComponent buildComponent = NTIdentityManager.GetObjectAs<BuildComponent>(nts.NTIdentityIDBuildComponent);
        if (buildComponent == null) return;
        buildComponent.BCM.NTUpdateStateBuildFuelRodModule(nts);
    }

    public void OnNTMC_StateUpdateBuildForbidModule(NTMC_StateUpdateBuildForbidModule ntMsg, NTMsgInfo msgInfo)
    {
        NetworkMsgManager.PrintMsgLogServer(msgInfo);
        ApplyBuildForbidModule(ntMsg.NTS_StateUpdateBuildForbidModule);
        SendToClients(new NTMS_StateUpdateBuildForbidModule() { SequenzID = NTSequenzedControllerGeneral.CreateSequenzID(), OwnerID = msgInfo.ID, NTS_StateUpdateBuildForbidModule = ntMsg.NTS_StateUpdateBuildForbidModule });
    }
    public void OnNTMS_StateUpdateBuildForbidModule(NTMS_StateUpdateBuildForbidModule ntMsg, NTMsgInfo msgInfo)
    {
        ExecuteInOrder(ntMsg.SequenzID, ntMsg, msgInfo, () => ApplyBuildForbidModule(ntMsg.NTS_StateUpdateBuildForbidModule));
    }
    private void ApplyBuildForbidModule(NTS_StateUpdateBuildForbidModule nts)
    {
        // The forbid id may name a TerrainZone or a BuildComponent, so it is fetched as object and
        // tested.
        object referencedObject = NTIdentityManager.GetObjectAs<object>(nts.NTIdentityIDBuildComponent);
        // Zones take the update directly and return before the build component cast.
        if (referencedObject is TerrainZone) { ((TerrainZone)referencedObject).NTUpdateStateBuildForbidModule(nts); return; }
        BuildComponent buildComponent = referencedObject as BuildComponent;
        // Objects that are neither a zone nor a build component are ignored.
        if (buildComponent == null) return;
        buildComponent.BCM.NTUpdateStateBuildForbidModule(nts);
    }

    public void OnNTMC_StateUpdateBuildPowerModule(NTMC_StateUpdateBuildPowerModule ntMsg, NTMsgInfo msgInfo)
    {
        NetworkMsgManager.PrintMsgLogServer(msgInfo);
        ApplyBuildPowerModule(ntMsg.NTS_StateUpdateBuildPowerModule);
        SendToClients(new NTMS_StateUpdateBuildPowerModule() { SequenzID = NTSequenzedControllerGeneral.CreateSequenzID(), OwnerID = msgInfo.ID, NTS_StateUpdateBuildPowerModule = ntMsg.NTS_StateUpdateBuildPowerModule });
    }
    public void OnNTMS_StateUpdateBuildPowerModule(NTMS_StateUpdateBuildPowerModule ntMsg, NTMsgInfo msgInfo)
    {
        ExecuteInOrder(ntMsg.SequenzID, ntMsg, msgInfo, () => ApplyBuildPowerModule(ntMsg.NTS_StateUpdateBuildPowerModule));
    }
    private void ApplyBuildPowerModule(NTS_StateUpdateBuildPowerModule nts)
    {
        BuildComponent buildComponent = NTIdentityManager.GetObjectAs<BuildComponent>(nts.NTIdentityIDBuildComponent);
        if (buildComponent == null) return;
        buildComponent.BCM.NTUpdateStateBuildPowerModule(nts);
    }

    public void OnNTMC_StateUpdateBCMPriority(NTMC_StateUpdateBCMPriority ntMsg, NTMsgInfo msgInfo)
    {
        NetworkMsgManager.PrintMsgLogServer(msgInfo);
        ApplyBCMPriority(ntMsg.NTS_StateUpdateBCMPriority);
        SendToClients(new NTMS_StateUpdateBCMPriority() { SequenzID = NTSequenzedControllerGeneral.CreateSequenzID(), OwnerID = msgInfo.ID, NTS_StateUpdateBCMPriority = ntMsg.NTS_StateUpdateBCMPriority });
    }
    public void OnNTMS_StateUpdateBCMPriority(NTMS_StateUpdateBCMPriority ntMsg, NTMsgInfo msgInfo)
    {
        ExecuteInOrder(ntMsg.SequenzID, ntMsg, msgInfo, () => ApplyBCMPriority(ntMsg.NTS_StateUpdateBCMPriority));
    }
    /// <summary>
    /// Build components, pre-builds, zones and replace jobs each keep their own BCMPriorityController.
    /// </summary>
    private void ApplyBCMPriority(NTS_StateUpdateBCMPriority nts)
    {
        object referencedObject = NTIdentityManager.GetObjectAs<object>(nts.NTIdentityIDBuildComponent);
        // Stays null unless one of the four type tests matches; the tests run in order and the
        // first match supplies the controller, so a BuildComponentPre id fails the first test and
        // takes the pre-build's own controller.
        BCMPriorityController bcmPriorityController = null;
        if (referencedObject is BuildComponent)
        {
            bcmPriorityController = ((BuildComponent)referencedObject).BCM.BCMPriorityController;
        }
        else if (referencedObject is BuildComponentPre)
        {
            bcmPriorityController = ((BuildComponentPre)referencedObject).BCMPriorityController;
        }
        else if (referencedObject is TerrainZone)
        {
            bcmPriorityController = ((TerrainZone)referencedObject).BCMPriorityController;
        }
        else if (referencedObject is TerrainJobReplaceBuildComponent)
        {
            bcmPriorityController = ((TerrainJobReplaceBuildComponent)referencedObject).BCMPriorityController;
        }
        // An unmatched or unknown identity stops here and no priority changes.
        if (bcmPriorityController == null) return;
        bcmPriorityController.NTSetBCMPriorityClient(nts);
    }

    #endregion

    #region Items

    public void OnNTMC_StateUpdateItemContainerTransportType(NTMC_StateUpdateItemContainerTransportType ntMsg, NTMsgInfo msgInfo)
    {
        NetworkMsgManager.PrintMsgLogServer(msgInfo);
        // On the host the forbid flag changes first, and then the job check runs against the
        // changed container.
        ItemFunctions.NTChangeItemContainerTransportTypeForbid(ntMsg.NTS_StateUpdateItemContainerTransportType);
        // Jobs that use a container that is now forbidden or no longer quest-marked are ended here.
        ItemFunctions.NTChangeItemContainerJobCheckServer(ntMsg.NTS_StateUpdateItemContainerTransportType);
        SendToClients(new NTMS_StateUpdateItemContainerTransportType() { SequenzID = NTSequenzedControllerGeneral.CreateSequenzID(), OwnerID = msgInfo.ID, NTS_StateUpdateItemContainerTransportType = ntMsg.NTS_StateUpdateItemContainerTransportType });
    }
    public void OnNTMS_StateUpdateItemContainerTransportType(NTMS_StateUpdateItemContainerTransportType ntMsg, NTMsgInfo msgInfo)
    {
        // Clients apply only the forbid change; the job check runs on the host alone.
        ExecuteInOrder(ntMsg.SequenzID, ntMsg, msgInfo, () => ItemFunctions.NTChangeItemContainerTransportTypeForbid(ntMsg.NTS_StateUpdateItemContainerTransportType));
    }

    public void OnNTMC_StateUpdateAIItemProductionController(NTMC_StateUpdateAIItemProductionController ntMsg, NTMsgInfo msgInfo)
    {
        NetworkMsgManager.PrintMsgLogServer(msgInfo);
        // No identity or owner is involved; AIItemProductionManager takes the struct as it
        // arrived.
        AIItemProductionManager.NTStateUpdateFromNTS(ntMsg.NTS_StateUpdateAIItemProductionController);
        SendToClients(new NTMS_StateUpdateAIItemProductionController() { SequenzID = NTSequenzedControllerGeneral.CreateSequenzID(), OwnerID = msgInfo.ID, NTS_StateUpdateAIItemProductionController = ntMsg.NTS_StateUpdateAIItemProductionController });
    }
    public void OnNTMS_StateUpdateAIItemProductionController(NTMS_StateUpdateAIItemProductionController ntMsg, NTMsgInfo msgInfo)
    {
        ExecuteInOrder(ntMsg.SequenzID, ntMsg, msgInfo, () => AIItemProductionManager.NTStateUpdateFromNTS(ntMsg.NTS_StateUpdateAIItemProductionController));
    }

    #endregion

    #region AIPlayer

    public void OnNTMC_StateUpdateAIMedicalManagerDI(NTMC_StateUpdateAIMedicalManagerDI ntMsg, NTMsgInfo msgInfo)
    {
        NetworkMsgManager.PrintMsgLogServer(msgInfo);
        // The sender id is passed as owner, and clients later pass the relayed OwnerID in its
        // place.
        AIMedicalManager.NTStateUpdateFromNTSDI(ntMsg.NTS_StateUpdateAIMedicalManagerDI, msgInfo.ID);
        SendToClients(new NTMS_StateUpdateAIMedicalManagerDI() { SequenzID = NTSequenzedControllerGeneral.CreateSequenzID(), OwnerID = msgInfo.ID, NTS_StateUpdateAIMedicalManagerDI = ntMsg.NTS_StateUpdateAIMedicalManagerDI });
    }
    public void OnNTMS_StateUpdateAIMedicalManagerDI(NTMS_StateUpdateAIMedicalManagerDI ntMsg, NTMsgInfo msgInfo)
    {
        ExecuteInOrder(ntMsg.SequenzID, ntMsg, msgInfo, () => AIMedicalManager.NTStateUpdateFromNTSDI(ntMsg.NTS_StateUpdateAIMedicalManagerDI, ntMsg.OwnerID));
    }

    public void OnNTMC_StateUpdateAIPrisonManagerGU(NTMC_StateUpdateAIPrisonManagerGU ntMsg, NTMsgInfo msgInfo)
    {
        NetworkMsgManager.PrintMsgLogServer(msgInfo);
        // Same owner handling as the medical update: msgInfo.ID here, OwnerID on clients.
        AIPrisonManager.NTStateUpdateFromNTSGU(ntMsg.NTS_StateUpdateAIPrisonManagerGU, msgInfo.ID);
        SendToClients(new NTMS_StateUpdateAIPrisonManagerGU() { SequenzID = NTSequenzedControllerGeneral.CreateSequenzID(), OwnerID = msgInfo.ID, NTS_StateUpdateAIPrisonManagerGU = ntMsg.NTS_StateUpdateAIPrisonManagerGU });
    }
    public void OnNTMS_StateUpdateAIPrisonManagerGU(NTMS_StateUpdateAIPrisonManagerGU ntMsg, NTMsgInfo msgInfo)
    {
        ExecuteInOrder(ntMsg.SequenzID, ntMsg, msgInfo, () => AIPrisonManager.NTStateUpdateFromNTSGU(ntMsg.NTS_StateUpdateAIPrisonManagerGU, ntMsg.OwnerID));
    }

    public void OnNTMC_StateUpdateNTCoop(NTMC_StateUpdateNTCoop ntMsg, NTMsgInfo msgInfo)
    {
        NetworkMsgManager.PrintMsgLogServer(msgInfo);
        NTCoop.UpdateEntriesServer(ntMsg.NTS_NTCoopUpdate);
        SendToClients(new NTMS_StateUpdateNTCoop() { SequenzID = NTSequenzedControllerGeneral.CreateSequenzID(), OwnerID = msgInfo.ID, NTS_NTCoopUpdate = ntMsg.NTS_NTCoopUpdate });
    }
    public void OnNTMS_StateUpdateNTCoop(NTMS_StateUpdateNTCoop ntMsg, NTMsgInfo msgInfo)
    {
        // Clients call the same UpdateEntriesServer as the host, in sequence order.
        ExecuteInOrder(ntMsg.SequenzID, ntMsg, msgInfo, () => NTCoop.UpdateEntriesServer(ntMsg.NTS_NTCoopUpdate));
    }

    /// <summary>
    /// The host keeps each player's view settings on that player's AIPlayer; they are not relayed.
    /// </summary>
    public void OnNTMC_PlayerSettingsUpdate(NTMC_PlayerSettingsUpdate ntMsg, NTMsgInfo msgInfo)
    {
        NetworkMsgManager.PrintMsgLogServer(msgInfo);
        // The sender's AIPlayer is looked up by msgInfo.ID; for an unknown sender the settings
        // stay as they were.
        AIPlayer aiPlayer = AIPlayerManager.GetAIPlayer(msgInfo.ID);
        if (aiPlayer == null) return;
        aiPlayer.AIPlayerSettings.UpdateFromNTS(ntMsg.NTS_PlayerSettingsUpdate);
    }

    #endregion
}
