/*
 * Acts as the server-side message hub: it holds the manager objects that handle client requests,
 * binds each client-to-server message type to a handler, and handles a few messages itself. Init
 * stores the managers, and AddRegisterHandlers then registers the handlers through
 * NetworkMsgManager, so Init has to run first for the handlers taken from these fields to reach
 * the intended objects. Most incoming traffic goes straight to a manager. This class directly
 * handles large-data acknowledgements, a test message, player movement and chat, relaying the last
 * two to the other clients. SendLoadDataData and the acknowledgement handler work as a pair during
 * loading, and both log a shared running index.
 */
using UnityEngine;
using UnityEngine.Networking;

public class NetworkMainServer : MonoBehaviour
{
    /// <summary>
    /// Created when the component is created, unlike the managers below, which only get values
    /// through Init. ResetToNull passes its reset on to this pool, and nothing else in this class
    /// touches it.
    /// </summary>
    public NTClientPool NTClientPool = new NTClientPool();
    /// <summary>
    /// Central send and registration service. Every handler registration in AddRegisterHandlers and
    /// every outgoing message in this class goes through this reference, so nothing here works
    /// until Init has set it.
    /// </summary>
    public NetworkMsgManager NetworkMsgManager;
    /// <summary>
    /// These manager fields are public. Unity can also fill them from the inspector, but Init
    /// overwrites all seventeen with whatever it is passed, including null.
    /// </summary>
    public NetworkConnectionManager NetworkConnectionManager;
    public NetworkClientManager NetworkClientManager;
    public NetworkMainLoadManager NetworkMainLoadManager;
    public NetworkNpcJobManager NetworkNpcJobManager;
    public NetworkStateUpdateManager NetworkStateUpdateManager;
    public NetworkBuildComponentManager NetworkBuildComponentManager;
    public NetworkTerrainZoneManager NetworkTerrainZoneManager;
    public NetworkTerrainMineralResourceManager NetworkTerrainMineralResourceManager;
    public NetworkBuildingManager NetworkBuildingManager;
    public NetworkTerrainJobManager NetworkTerrainJobManager;
    public NetworkDestroyManager NetworkDestroyManager;
    public NetworkPowerSystemManager NetworkPowerSystemManager;
    public NetworkCombatManager NetworkCombatManager;
    public NetworkStatusManager NetworkStatusManager;
    public NetworkNpcManager NetworkNpcManager;
    public NetworkNpcAttributeManager NetworkNpcAttributeManager;

    /// <summary>
    /// Running number attached to each large-data message sent by SendLoadDataData and logged on
    /// both send and receive. One counter serves all connections, so two clients loading at the
    /// same time get interleaved values. Neither ResetToNull nor ResetGame sets it back to zero.
    /// For example, after three chunks to client A and one to client B, B's chunk carries index 3.
    /// </summary>
    private int testIndex = 0;

    /// <summary>
    /// Copies each of the seventeen manager references into the matching public field, one to one,
    /// with no null checks. Calling it again replaces the stored references. Handler delegates that
    /// AddRegisterHandlers has already created from the old objects are not rebuilt by this.
    /// </summary>
    public void Init(NetworkMsgManager networkMsgManager,
                     NetworkConnectionManager networkConnectionManager,
                     NetworkClientManager networkClientManager,
                     NetworkMainLoadManager networkMainLoadManager,
                     NetworkNpcJobManager networkNpcJobManager,
                     NetworkStateUpdateManager networkStateUpdateManager,
                     NetworkBuildComponentManager networkBuildComponentManager,
                     NetworkTerrainZoneManager networkTerrainZoneManager,
                     NetworkTerrainMineralResourceManager networkTerrainMineralResourceManager,
                     NetworkBuildingManager networkBuildingManager,
                     NetworkTerrainJobManager networkTerrainJobManager,
                     NetworkDestroyManager networkDestroyManager,
                     NetworkPowerSystemManager networkPowerSystemManager,
                     NetworkCombatManager networkCombatManager,
                     NetworkStatusManager networkStatusManager,
                     NetworkNpcManager networkNpcManager,
                     NetworkNpcAttributeManager networkNpcAttributeManager)
    {
        this.NetworkMsgManager = networkMsgManager;
        this.NetworkConnectionManager = networkConnectionManager;
        this.NetworkClientManager = networkClientManager;
        this.NetworkMainLoadManager = networkMainLoadManager;
        this.NetworkNpcJobManager = networkNpcJobManager;
        this.NetworkStateUpdateManager = networkStateUpdateManager;
        this.NetworkBuildComponentManager = networkBuildComponentManager;
        this.NetworkTerrainZoneManager = networkTerrainZoneManager;
        this.NetworkTerrainMineralResourceManager = networkTerrainMineralResourceManager;
        this.NetworkBuildingManager = networkBuildingManager;
        this.NetworkTerrainJobManager = networkTerrainJobManager;
        this.NetworkDestroyManager = networkDestroyManager;
        this.NetworkPowerSystemManager = networkPowerSystemManager;
        this.NetworkCombatManager = networkCombatManager;
        this.NetworkStatusManager = networkStatusManager;
        this.NetworkNpcManager = networkNpcManager;
        this.NetworkNpcAttributeManager = networkNpcAttributeManager;
    }

    /// <summary>
    /// Registers one server-side handler per client-to-server message type with NetworkMsgManager.
    /// Each AddNTMsgServer call pairs a message type parameter with a method taking that message
    /// and an NTMsgInfo. Handlers read from this object's fields are bound to the objects those
    /// fields hold at this moment. Others come from types such as NTTimeManager or
    /// NetworkAIEventManager that are not stored here. Four message types are routed back to
    /// methods of this class: the test, large-data acknowledgement, movement and chat messages.
    /// </summary>
    public void AddRegisterHandlers()
    {
        // Connection-level traffic comes first: ping, registration of a client with the main
        // server, and changes to a client's ready status.
        NetworkMsgManager.AddNTMsgServer<NTMC_NTPing>(NetworkConnectionManager.OnNTMC_NTPing);
        NetworkMsgManager.AddNTMsgServer<NTMC_NTClientRegisterMain>(NetworkClientManager.OnNTMC_NTClientRegisterMain);
        NetworkMsgManager.AddNTMsgServer<NTMC_NTClientStatusReadyChange>(NetworkClientManager.OnNTMC_NTClientStatusReadyChange);
        NetworkMsgManager.AddNTMsgServer<NTMC_Test>(OnNTMC_Test);
        // Four time-synchronisation messages all go to NTTimeManager, which this class does not
        // hold as a field.
        NetworkMsgManager.AddNTMsgServer<NTMC_SyncTime>(NTTimeManager.OnNTMC_SyncTime);
        NetworkMsgManager.AddNTMsgServer<NTMC_SyncTimeAlways>(NTTimeManager.OnNTMC_SyncTimeAlways);
        NetworkMsgManager.AddNTMsgServer<NTMC_SyncTimeNotify>(NTTimeManager.OnNTMC_SyncTimeNotify);
        NetworkMsgManager.AddNTMsgServer<NTMC_SyncTimeVerification>(NTTimeManager.OnNTMC_SyncTimeVerification);
        // Loading and game-start messages go to the load manager. The data-next acknowledgement in
        // this group is caught here first, so it can be logged before being passed on.
        NetworkMsgManager.AddNTMsgServer<NTMC_NTMLMClientCreateStateChange>(NetworkMainLoadManager.OnNTMC_NTMLMClientCreateStateChange);
        NetworkMsgManager.AddNTMsgServer<NTMC_NTMLMClientLoadStateChange>(NetworkMainLoadManager.OnNTMC_NTMLMClientLoadStateChange);
        NetworkMsgManager.AddNTMsgServer<NTMC_NTMLMClientLoadDataNext>(OnNTMC_NTMC_NTMLMClientLoadDataNext);
        NetworkMsgManager.AddNTMsgServer<NTMC_LoadSendStartInfos>(NetworkMainLoadManager.OnNTMC_LoadSendStartInfos);
        NetworkMsgManager.AddNTMsgServer<NTMC_NewGameStartPositionsUpdate>(NetworkMainLoadManager.OnNTMC_NewGameStartPositionsUpdate);
        NetworkMsgManager.AddNTMsgServer<NTMC_NTPlayerUpdateMovement>(OnNTMC_NTPlayerUpdateMovement);
        NetworkMsgManager.AddNTMsgServer<NTMC_ChatMsg>(OnNTMC_ChatMsg);
        // Every AI event message, covering sighting, trade, quests and end-of-event updates, goes
        // to NetworkAIEventManager. Like NTTimeManager, it is reached without a field on this
        // class.
        NetworkMsgManager.AddNTMsgServer<NTMC_AIEventOwnerSeenAction>(NetworkAIEventManager.OnNTMC_AIOwnerSeenEventAction);
        NetworkMsgManager.AddNTMsgServer<NTMC_AIEventOwnerTypeAction>(NetworkAIEventManager.OnNTMC_AIOwnerTypeEventAction);
        NetworkMsgManager.AddNTMsgServer<NTMC_AIEventInteractionAction>(NetworkAIEventManager.OnNTMC_AIEventInteractionAction);
        NetworkMsgManager.AddNTMsgServer<NTMC_AIEventTradeActionFromClient>(NetworkAIEventManager.OnNTMC_AIEventTradeActionFromClient);
        NetworkMsgManager.AddNTMsgServer<NTMC_AIEventPlayerTradeActionFromClient>(NetworkAIEventManager.OnNTMC_AIEventPlayerTradeActionFromClient);
        NetworkMsgManager.AddNTMsgServer<NTMC_AIEventQuestSelect>(NetworkAIEventManager.OnNTMC_AIEventQuestSelect);
        NetworkMsgManager.AddNTMsgServer<NTMC_AIEventQuestComplete>(NetworkAIEventManager.OnNTMC_AIEventQuestComplete);
        NetworkMsgManager.AddNTMsgServer<NTMC_AIEventEndEventUpdate>(NetworkAIEventManager.OnNTMC_AIEventEndEventUpdate);
        NetworkMsgManager.AddNTMsgServer<NTMC_AIEventDemoEndEventUpdate>(NetworkAIEventManager.OnNTMC_AIEventDemoEndEventUpdate);

        // Each kind of building piece has its own placement message type, and all of them feed the
        // building manager, together with the request to move an existing component.
        NetworkMsgManager.AddNTMsgServer<NTMC_BuildBuildComponentPresFoundation>(NetworkBuildingManager.OnNTMC_BuildBuildComponentPresFoundation);
        NetworkMsgManager.AddNTMsgServer<NTMC_BuildBuildComponentPresWall>(NetworkBuildingManager.OnNTMC_BuildBuildComponentPresWall);
        NetworkMsgManager.AddNTMsgServer<NTMC_BuildBuildComponentPresPowerCable>(NetworkBuildingManager.OnNTMC_BuildBuildComponentPresPowerCable);
        NetworkMsgManager.AddNTMsgServer<NTMC_BuildBuildComponentPresFurniture>(NetworkBuildingManager.OnNTMC_BuildBuildComponentPresFurniture);
        NetworkMsgManager.AddNTMsgServer<NTMC_BuildBuildComponentPresRoof>(NetworkBuildingManager.OnNTMC_BuildBuildComponentPresRoof);
        NetworkMsgManager.AddNTMsgServer<NTMC_BuildBuildComponentPresFence>(NetworkBuildingManager.OnNTMC_BuildBuildComponentPresFence);
        NetworkMsgManager.AddNTMsgServer<NTMC_BuildBuildComponentPresBattlement>(NetworkBuildingManager.OnNTMC_BuildBuildComponentPresBattlement);
        NetworkMsgManager.AddNTMsgServer<NTMC_MoveBuildComponentAction>(NetworkBuildingManager.OnNTMC_MoveBuildComponentAction);

        // Terrain jobs come in create/remove pairs for trees, plants, animals, mined blocks and
        // build-component destruction. Each pair goes to the terrain job manager, so adding a new
        // job kind means registering both halves.
        NetworkMsgManager.AddNTMsgServer<NTMC_TerrainJobCutTreeCreate>(NetworkTerrainJobManager.OnNTMC_TerrainJobsCutTreeCreate);
        NetworkMsgManager.AddNTMsgServer<NTMC_TerrainJobCutTreeRemove>(NetworkTerrainJobManager.OnNTMC_TerrainJobCutTreeRemove);

        NetworkMsgManager.AddNTMsgServer<NTMC_TerrainJobCutPlantCreate>(NetworkTerrainJobManager.OnNTMC_TerrainJobsCutPlantCreate);
        NetworkMsgManager.AddNTMsgServer<NTMC_TerrainJobCutPlantRemove>(NetworkTerrainJobManager.OnNTMC_TerrainJobCutPlantRemove);

        NetworkMsgManager.AddNTMsgServer<NTMC_TerrainJobHuntAnimalCreate>(NetworkTerrainJobManager.OnNTMC_TerrainJobsHuntAnimalCreate);
        NetworkMsgManager.AddNTMsgServer<NTMC_TerrainJobHuntAnimalRemove>(NetworkTerrainJobManager.OnNTMC_TerrainJobHuntAnimalRemove);

        NetworkMsgManager.AddNTMsgServer<NTMC_TerrainJobMineBlocksCreate>(NetworkTerrainJobManager.OnNTMC_TerrainJobMineBlocksCreate);
        NetworkMsgManager.AddNTMsgServer<NTMC_TerrainJobMineBlocksRemove>(NetworkTerrainJobManager.OnNTMC_TerrainJobMineBlocksRemove);

        // The message types use the short BCB form, while the handlers they map to spell out
        // DestroyBuildComponent; the pairing here is what links them.
        NetworkMsgManager.AddNTMsgServer<NTMC_TerrainJobDestroyBCBCreate>(NetworkTerrainJobManager.OnNTMC_TerrainJobDestroyBuildComponentCreate);
        NetworkMsgManager.AddNTMsgServer<NTMC_TerrainJobDestroyBCBRemove>(NetworkTerrainJobManager.OnNTMC_TerrainJobDestroyBuildComponentRemove);

        // Job initialisation requests for creatures and NPCs all go to the NPC job manager. This
        // includes the pre-init steps for transporting items and building components.
        NetworkMsgManager.AddNTMsgServer<NTMC_CreatureJobGoToTerrainBlockInit>(NetworkNpcJobManager.OnNTMC_CreatureJobGoToTerrainBlockInit);
        NetworkMsgManager.AddNTMsgServer<NTMC_CreatureJobConsumeInit>(NetworkNpcJobManager.OnNTMC_CreatureJobConsumeInit);
        NetworkMsgManager.AddNTMsgServer<NTMC_CreatureJobInteractInit>(NetworkNpcJobManager.OnNTMC_CreatureJobInteractInit);

        NetworkMsgManager.AddNTMsgServer<NTMC_NpcJobMakeScienceInit>(NetworkNpcJobManager.OnNTMC_NpcJobMakeScienceInit);
        NetworkMsgManager.AddNTMsgServer<NTMC_NpcJobEquipInit>(NetworkNpcJobManager.OnNTMC_NpcJobEquipInit);
        NetworkMsgManager.AddNTMsgServer<NTMC_NpcJobTransportItemToZoneInit>(NetworkNpcJobManager.OnNTMC_NpcJobTransportItemToZoneInit);
        NetworkMsgManager.AddNTMsgServer<NTMC_NpcJobTransportFuelToBuildComponentInit>(NetworkNpcJobManager.OnNTMC_NpcJobTransportFuelToBuildComponentInit);
        NetworkMsgManager.AddNTMsgServer<NTMC_NpcJobTransportItemToBuildComponentInit>(NetworkNpcJobManager.OnNTMC_NpcJobTransportItemToBuildComponentInit);
        NetworkMsgManager.AddNTMsgServer<NTMC_NpcJobCraftInit>(NetworkNpcJobManager.OnNTMC_NpcJobCraftInit);
        NetworkMsgManager.AddNTMsgServer<NTMC_NpcJobMedicateInit>(NetworkNpcJobManager.OnNTMC_NpcJobMedicateInit);
        NetworkMsgManager.AddNTMsgServer<NTMC_NpcJobTransportItemFromBuildComponentInit>(NetworkNpcJobManager.OnNTMC_NpcJobTransportItemFromBuildComponentInit);
        NetworkMsgManager.AddNTMsgServer<NTMC_NpcJobTerrainPlantPrepareInit>(NetworkNpcJobManager.OnNTMC_NpcJobTerrainPlantPrepareInit);
        NetworkMsgManager.AddNTMsgServer<NTMC_NpcJobTerrainPlantHarvestInit>(NetworkNpcJobManager.OnNTMC_NpcJobTerrainPlantHarvestInit);
        NetworkMsgManager.AddNTMsgServer<NTMC_NpcJobTransportItemToBuildComponentPreInit>(NetworkNpcJobManager.OnNTMC_NpcJobTransportItemToBuildComponentPreInit);
        NetworkMsgManager.AddNTMsgServer<NTMC_NpcJobBuildClearItemsInit>(NetworkNpcJobManager.OnNTMC_NpcJobBuildClearItemsInit);
        NetworkMsgManager.AddNTMsgServer<NTMC_NpcJobBuildBuildComponentPreInit>(NetworkNpcJobManager.OnNTMC_NpcJobBuildBuildComponentPreInit);
        NetworkMsgManager.AddNTMsgServer<NTMC_NpcJobUseArtilleryInit>(NetworkNpcJobManager.OnNTMC_NpcJobUseArtilleryInit);

        NetworkMsgManager.AddNTMsgServer<NTMC_CreatureJobStayInit>(NetworkNpcJobManager.OnNTMC_CreatureJobStayInit);

        // Combat job setup, range-target updates and the combat state toggle also go to the NPC
        // job manager, not the combat manager held in this class.
        NetworkMsgManager.AddNTMsgServer<NTMC_NpcJobCombatRangeInit>(NetworkNpcJobManager.OnNTMC_NpcJobCombatRangeInit);
        NetworkMsgManager.AddNTMsgServer<NTMC_NpcJobCombatRangeTargetUpdate>(NetworkNpcJobManager.OnNTMC_NpcJobCombatRangeTargetUpdate);
        NetworkMsgManager.AddNTMsgServer<NTMC_CreatureJobCombatMeleeInit>(NetworkNpcJobManager.OnNTMC_CreatureJobCombatMeleeInit);
        NetworkMsgManager.AddNTMsgServer<NTMC_NpcJobBurningInit>(NetworkNpcJobManager.OnNTMC_NpcJobBurningInit);
        NetworkMsgManager.AddNTMsgServer<NTMC_NpcSetCombatState>(NetworkNpcJobManager.OnNTMC_NpcSetCombatState);

        // Skill attribute changes are the only message routed to the attribute manager.
        // Unequipping is the only one sent to the NPC manager.
        NetworkMsgManager.AddNTMsgServer<NTMC_NpcSkillAttributeSet>(NetworkNpcAttributeManager.OnNTMC_NpcSkillAttributeSet);

        NetworkMsgManager.AddNTMsgServer<NTMC_CreatureUnequipItem>(NetworkNpcManager.OnNTMC_CreatureUnequipItem);

        // Science progress and item container takeover go to managers reached without a field
        // here, in the same way as the time and AI event handlers.
        NetworkMsgManager.AddNTMsgServer<NTMC_ScienceSetProgressInfo>(NetworkScienceManager.OnNTMC_ScienceSetProgressInfo);
        NetworkMsgManager.AddNTMsgServer<NTMC_ItemContainerOverTake>(NetworkItemManager.OnNTMC_ItemContainerOverTake);

        // Zone creation, destruction and plant assignment go to the terrain zone manager. The
        // clear-plant message maps to a handler named OnNTMC_TerrainZonePlantsClear.
        NetworkMsgManager.AddNTMsgServer<NTMC_BuildTerrainZone>(NetworkTerrainZoneManager.OnNTMC_BuildTerrainZone);
        NetworkMsgManager.AddNTMsgServer<NTMC_DestroyTerrainZone>(NetworkTerrainZoneManager.OnNTMC_DestroyTerrainZone);
        NetworkMsgManager.AddNTMsgServer<NTMC_TerrainZonePlantsSetPlant>(NetworkTerrainZoneManager.OnNTMC_TerrainZonePlantsSetPlant);
        NetworkMsgManager.AddNTMsgServer<NTMC_TerrainZonePlantsClearPlant>(NetworkTerrainZoneManager.OnNTMC_TerrainZonePlantsClear);

        // Settings-style updates from the client UI, covering NPCs, build components, modules,
        // zones, AI managers, co-op state and player settings, all go to the state update manager.
        NetworkMsgManager.AddNTMsgServer<NTMC_StateUpdateChangeName>(NetworkStateUpdateManager.OnNTMC_StateUpdateChangeName);
        NetworkMsgManager.AddNTMsgServer<NTMC_StateUpdateNpcOverviewInfo>(NetworkStateUpdateManager.OnNTMC_StateUpdateNpcOverviewInfo);
        NetworkMsgManager.AddNTMsgServer<NTMC_StateUpdateNpcJobSections>(NetworkStateUpdateManager.OnNTMC_StateUpdateNpcJobSections);
        NetworkMsgManager.AddNTMsgServer<NTMC_StateUpdateNpcJobSectionType>(NetworkStateUpdateManager.OnNTMC_StateUpdateNpcJobSectionType);
        NetworkMsgManager.AddNTMsgServer<NTMC_StateUpdateUITopPanelIndices>(NetworkStateUpdateManager.OnNTMC_StateUpdateUITopPanelIndices);
        NetworkMsgManager.AddNTMsgServer<NTMC_StateUpdateTerrainZoneItemsAllowed>(NetworkStateUpdateManager.OnNTMC_StateUpdateTerrainZoneItemsAllowed);
        NetworkMsgManager.AddNTMsgServer<NTMC_StateUpdateNpcClothesSet>(NetworkStateUpdateManager.OnNTMC_StateUpdateNpcClothesSet);
        NetworkMsgManager.AddNTMsgServer<NTMC_StateUpdateNpcStatusSettings>(NetworkStateUpdateManager.OnNTMC_StateUpdateNpcStatusSettings);
        NetworkMsgManager.AddNTMsgServer<NTMC_StateUpdateNpcPrisonerSettings>(NetworkStateUpdateManager.OnNTMC_StateUpdateNpcPrisonerSettings);
        NetworkMsgManager.AddNTMsgServer<NTMC_StateUpdateAISquad>(NetworkStateUpdateManager.OnNTMC_StateUpdateAISquad);
        NetworkMsgManager.AddNTMsgServer<NTMC_StateUpdateNpcCS>(NetworkStateUpdateManager.OnNTMC_StateUpdateNpcCS);
        NetworkMsgManager.AddNTMsgServer<NTMC_StateUpdateNpcSchedule>(NetworkStateUpdateManager.OnNTMC_StateUpdateNpcSchedule);
        NetworkMsgManager.AddNTMsgServer<NTMC_StateUpdateBuildComponentDeepDrilling>(NetworkStateUpdateManager.OnNTMC_StateUpdateBuildComponentDeepDrilling);
        NetworkMsgManager.AddNTMsgServer<NTMC_StateUpdateBuildComponentMineralResourceSensor>(NetworkStateUpdateManager.OnNTMC_StateUpdateBuildComponentMineralResourceSensor);
        NetworkMsgManager.AddNTMsgServer<NTMC_StateUpdateBuildComponentPowerSwitch>(NetworkStateUpdateManager.OnNTMC_StateUpdateBuildComponentPowerSwitch);
        NetworkMsgManager.AddNTMsgServer<NTMC_StateUpdateBuildComponentTurret>(NetworkStateUpdateManager.OnNTMC_StateUpdateBuildComponentTurret);
        NetworkMsgManager.AddNTMsgServer<NTMC_StateUpdateBuildComponentAnimalCage>(NetworkStateUpdateManager.OnNTMC_StateUpdateBuildComponentAnimalCage);
        NetworkMsgManager.AddNTMsgServer<NTMC_StateUpdateBuildComponentBed>(NetworkStateUpdateManager.OnNTMC_StateUpdateBuildComponentBed);
        NetworkMsgManager.AddNTMsgServer<NTMC_StateUpdateBuildComponentFeeder>(NetworkStateUpdateManager.OnNTMC_StateUpdateBuildComponentFeeder);
        NetworkMsgManager.AddNTMsgServer<NTMC_StateUpdateBuildFuelModule>(NetworkStateUpdateManager.OnNTMC_StateUpdateBuildFuelModule);
        NetworkMsgManager.AddNTMsgServer<NTMC_StateUpdateBuildFuelRodModule>(NetworkStateUpdateManager.OnNTMC_StateUpdateBuildFuelRodModule);
        NetworkMsgManager.AddNTMsgServer<NTMC_StateUpdateBuildForbidModule>(NetworkStateUpdateManager.OnNTMC_StateUpdateBuildForbidModule);
        NetworkMsgManager.AddNTMsgServer<NTMC_StateUpdateBuildPowerModule>(NetworkStateUpdateManager.OnNTMC_StateUpdateBuildPowerModule);
        NetworkMsgManager.AddNTMsgServer<NTMC_StateUpdateBuildDoorTPNL>(NetworkStateUpdateManager.OnNTMC_StateUpdateBuildDoorTPNL);
        NetworkMsgManager.AddNTMsgServer<NTMC_StateUpdateBuildComponentLightningProtector>(NetworkStateUpdateManager.OnNTMC_StateUpdateBuildComponentLightningProtector);
        NetworkMsgManager.AddNTMsgServer<NTMC_StateUpdateBCMPriority>(NetworkStateUpdateManager.OnNTMC_StateUpdateBCMPriority);
        NetworkMsgManager.AddNTMsgServer<NTMC_StateUpdateBuildComponentSprinkler>(NetworkStateUpdateManager.OnNTMC_StateUpdateBuildComponentSprinkler);
        NetworkMsgManager.AddNTMsgServer<NTMC_StateUpdateBuildComponentReactorComponent>(NetworkStateUpdateManager.OnNTMC_StateUpdateBuildComponentReactorComponent);
        NetworkMsgManager.AddNTMsgServer<NTMC_StateUpdateBuildComponentDisposal>(NetworkStateUpdateManager.OnNTMC_StateUpdateBuildComponentDisposal);
        NetworkMsgManager.AddNTMsgServer<NTMC_StateUpdateBuildComponentOnWall>(NetworkStateUpdateManager.OnNTMC_StateUpdateBuildComponentOnWall);
        NetworkMsgManager.AddNTMsgServer<NTMC_StateUpdateBuildComponentInteraction>(NetworkStateUpdateManager.OnNTMC_StateUpdateBuildComponentInteraction);
        NetworkMsgManager.AddNTMsgServer<NTMC_StateUpdateBuildComponentArtillery>(NetworkStateUpdateManager.OnNTMC_StateUpdateBuildComponentArtillery);
        NetworkMsgManager.AddNTMsgServer<NTMC_StateUpdateBuildComponentCraft>(NetworkStateUpdateManager.OnNTMC_StateUpdateBuildComponentCraft);
        NetworkMsgManager.AddNTMsgServer<NTMC_StateUpdateBuildComponentSpaceProgram>(NetworkStateUpdateManager.OnNTMC_StateUpdateBuildComponentSpaceProgram);
        NetworkMsgManager.AddNTMsgServer<NTMC_StateUpdateItemContainerTransportType>(NetworkStateUpdateManager.OnNTMC_StateUpdateItemContainerTransportType);
        NetworkMsgManager.AddNTMsgServer<NTMC_StateUpdateAIMedicalManagerDI>(NetworkStateUpdateManager.OnNTMC_StateUpdateAIMedicalManagerDI);
        NetworkMsgManager.AddNTMsgServer<NTMC_StateUpdateAIPrisonManagerGU>(NetworkStateUpdateManager.OnNTMC_StateUpdateAIPrisonManagerGU);
        NetworkMsgManager.AddNTMsgServer<NTMC_StateUpdateTerrainZonePlants>(NetworkStateUpdateManager.OnNTMC_StateUpdateTerrainZonePlants);
        NetworkMsgManager.AddNTMsgServer<NTMC_StateUpdateNTCoop>(NetworkStateUpdateManager.OnNTMC_StateUpdateNTCoop);
        NetworkMsgManager.AddNTMsgServer<NTMC_StateUpdateAIItemProductionController>(NetworkStateUpdateManager.OnNTMC_StateUpdateAIItemProductionController);
        NetworkMsgManager.AddNTMsgServer<NTMC_PlayerSettingsUpdate>(NetworkStateUpdateManager.OnNTMC_PlayerSettingsUpdate);

        // Craft and resource-burn job queues each get add, delete, edit, swap and cancel messages,
        // alongside other per-component actions. All of them go to the build component manager.
        NetworkMsgManager.AddNTMsgServer<NTMC_BuildComponentCraftAddCraftJob>(NetworkBuildComponentManager.OnNTMC_BuildComponentCraftAddCraftJob);
        NetworkMsgManager.AddNTMsgServer<NTMC_BuildComponentCraftDeleteCraftJob>(NetworkBuildComponentManager.OnNTMC_BuildComponentCraftDeleteCraftJob);
        NetworkMsgManager.AddNTMsgServer<NTMC_BuildComponentCraftEditCraftJob>(NetworkBuildComponentManager.OnNTMC_BuildComponentCraftEditCraftJob);
        NetworkMsgManager.AddNTMsgServer<NTMC_BuildComponentCraftSwapCraftJob>(NetworkBuildComponentManager.OnNTMC_BuildComponentCraftSwapCraftJob);
        NetworkMsgManager.AddNTMsgServer<NTMC_BuildComponentCraftCancelCraftJob>(NetworkBuildComponentManager.OnNTMC_BuildComponentCraftCancelCraftJob);
        NetworkMsgManager.AddNTMsgServer<NTMC_BuildComponentLinkNpc>(NetworkBuildComponentManager.OnNTMC_BuildComponentLinkNpc);
        NetworkMsgManager.AddNTMsgServer<NTMC_BuildComponentBedChangeType>(NetworkBuildComponentManager.OnNTMC_BuildComponentBedChangeType);
        NetworkMsgManager.AddNTMsgServer<NTMC_BuildComponentArtillerySetSettings>(NetworkBuildComponentManager.OnNTMC_BuildComponentArtillerySetSettings);
        NetworkMsgManager.AddNTMsgServer<NTMC_BuildComponentArtilleryChangeAmmo>(NetworkBuildComponentManager.OnNTMC_BuildComponentArtilleryChangeAmmo);
        NetworkMsgManager.AddNTMsgServer<NTMC_BuildComponentAnimalCageUpdate>(NetworkBuildComponentManager.OnNTMC_BuildComponentAnimalCageUpdate);
        NetworkMsgManager.AddNTMsgServer<NTMC_BuildComponentRecouceBurnAddRBJob>(NetworkBuildComponentManager.OnNTMC_BuildComponentRecouceBurnAddRBJob);
        NetworkMsgManager.AddNTMsgServer<NTMC_BuildComponentRecouceBurnDeleteRBJob>(NetworkBuildComponentManager.OnNTMC_BuildComponentRecouceBurnDeleteRBJob);
        NetworkMsgManager.AddNTMsgServer<NTMC_BuildComponentRecouceBurnEditRBJob>(NetworkBuildComponentManager.OnNTMC_BuildComponentRecouceBurnEditRBJob);
        NetworkMsgManager.AddNTMsgServer<NTMC_BuildComponentRecouceBurnSwapRBJob>(NetworkBuildComponentManager.OnNTMC_BuildComponentRecouceBurnSwapRBJob);
        NetworkMsgManager.AddNTMsgServer<NTMC_BuildComponentRecouceBurnCancelRBJob>(NetworkBuildComponentManager.OnNTMC_BuildComponentRecouceBurnCancelRBJob);
        NetworkMsgManager.AddNTMsgServer<NTMC_BuildComponentReactorComponentConnect>(NetworkBuildComponentManager.OnNTMC_BuildComponentReactorComponentConnect);
        NetworkMsgManager.AddNTMsgServer<NTMC_BuildComponentEntertainmentUpdateAny>(NetworkBuildComponentManager.OnNTMC_BuildComponentEntertainmentUpdateAny);
        NetworkMsgManager.AddNTMsgServer<NTMC_BuildComponentTestTargetChangeMaterial>(NetworkBuildComponentManager.OnNTMC_BuildComponentTestTargetChangeMaterial);

        // Spawn completion, radio messages and taming links go to NetworkAISpawnManager. The
        // control ping goes to NetworkSettingsManager. This is the last registration, and the
        // method keeps no record of what it has registered.
        NetworkMsgManager.AddNTMsgServer<NTMC_AISpawnCreaturesFinished>(NetworkAISpawnManager.OnNTMC_AISpawnCreaturesFinished);
        NetworkMsgManager.AddNTMsgServer<NTMC_AIRadioMessageUpdate>(NetworkAISpawnManager.OnNTMC_AIRadioMessageUpdate);

        NetworkMsgManager.AddNTMsgServer<NTMC_AITameLinkOwner>(NetworkAISpawnManager.OnNTMC_AITameLinkOwner);
        NetworkMsgManager.AddNTMsgServer<NTMC_AIMPControlPing>(NetworkSettingsManager.OnNTMC_AIMPControlPing);
    }
    /// <summary>
    /// Only clears the client pool. The manager references and testIndex keep their values, so a
    /// later Init or AddRegisterHandlers call is not needed to restore them.
    /// </summary>
    public void ResetToNull()
    {
        NTClientPool.ResetToNull();
    }

    public void ResetGame()
    {
    }

    /// <summary>
    /// Wraps one large-data payload together with the current testIndex and sends it to a single
    /// connection. The counter is logged, then sent, then incremented, so the message and the log
    /// line carry the same number, and the next call uses one more. The last argument is 0 here and
    /// for chat, but 1 for movement relays; it is passed through to SendMsgToClient unchanged.
    /// </summary>
    public void SendLoadDataData(NTS_LargeDataData nts, NetworkConnection networkConnection)
    {
        Log.Writeln("Send data to client: " + testIndex);

        NetworkMsgManager.SendMsgToClient(networkConnection, new NTMS_LargeDataData() { NTS_LargeDataData = nts, TestIndex = testIndex }, 0);

        testIndex++;
    }

    #region NTMsgHandlers

    /// <summary>
    /// Receives the client's acknowledgement of a large-data message. It logs the message info and
    /// the TestIndex the client reports, then hands the client's ID to OnNextLoadData. The reported
    /// index is only logged and is not compared with testIndex.
    /// </summary>
    public void OnNTMC_NTMC_NTMLMClientLoadDataNext(NTMC_NTMLMClientLoadDataNext ntMsg, NTMsgInfo msgInfo)
    {
        NetworkMsgManager.PrintMsgLogServer(msgInfo);
        Log.Writeln("Got data from client: " + ntMsg.TestIndex);

        // Reaches the load manager through MainManager.NetworkMainManager rather than through this
        // object's NetworkMainLoadManager field. Changing one of those references does not change
        // which object receives this call.
        MainManager.NetworkMainManager.NetworkMainLoadManager.OnNextLoadData(msgInfo.ID);
    }
    /// <summary>
    /// Only logs the message info; the message body is ignored.
    /// </summary>
    public void OnNTMC_Test(NTMC_Test ntMsg, NTMsgInfo msgInfo)
    {
        NetworkMsgManager.PrintMsgLogServer(msgInfo);
    }
    /// <summary>
    /// Relays the sender's movement data unchanged to every other client, not back to the sender.
    /// Unlike the other handlers here, it writes no log entry and passes 1 as the final send
    /// argument instead of 0.
    /// </summary>
    public void OnNTMC_NTPlayerUpdateMovement(NTMC_NTPlayerUpdateMovement ntMsg, NTMsgInfo msgInfo)
    {
        NetworkMsgManager.SendMsgToAllClientsExcept(msgInfo.NetworkConnection, new NTMS_NTPlayerUpdateMovement()
        {
            NTS_NTPlayerMovement = ntMsg.NTS_NTPlayerMovement,
        }, 1);
    }
    /// <summary>
    /// Logs the message, then forwards the chat text to every client except the sender. It stamps
    /// ClientID with the sender's ID from msgInfo so receivers can tell who wrote it. The text is
    /// copied as received, without any change in this method.
    /// </summary>
    public void OnNTMC_ChatMsg(NTMC_ChatMsg ntMsg, NTMsgInfo msgInfo)
    {
        NetworkMsgManager.PrintMsgLogServer(msgInfo);

        NetworkMsgManager.SendMsgToAllClientsExcept(msgInfo.NetworkConnection, new NTMS_ChatMsg()
        {
            ClientID = msgInfo.ID,
            Msg = ntMsg.Msg
        }, 0);
    }
    #endregion
}
