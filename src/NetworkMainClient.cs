/*
 * Wires up and drives the client side of the game's networking. Init stores one reference to each
 * per-area manager and clears the sequenced controller. AddRegisterHandlers then binds every
 * server-to-client message type to a handler: a method on one of those managers, a member reached
 * by type name, or one of this class's own methods. The rest of the class sends client requests to
 * the host (ready toggles, load-data pulls, chat, player movement) and handles the few messages it
 * keeps for itself. Init must run before AddRegisterHandlers and before any send, because both go
 * through the stored references. Shared state is the pool's main client, with its pending-ready
 * flag, and the testIndex counter.
 */
using UnityEngine;
using static NetworkMsgManager;
using static SaveAndLoadManager;

/// <summary>
/// Unity creates and owns this component as a MonoBehaviour. The manager fields are public and stay
/// null until Init assigns them; nothing in the class checks them for null.
/// </summary>
public class NetworkMainClient : MonoBehaviour
{
    /// <summary>
    /// Created together with the component and never replaced. ResetToNull resets its contents in
    /// place. Its MainNTClient is the local client that the ready toggles, chat and state-change
    /// handlers read and write.
    /// </summary>
    public NTClientPool NTClientPool = new NTClientPool();

    /// <summary>
    /// Reset at the end of Init, in ResetToNull and in ResetGame, so every new session and every
    /// game reset starts from a cleared controller.
    /// </summary>
    public NTSequenzedControllerGeneral NTSequenzedControllerGeneral = new NTSequenzedControllerGeneral();

    /// <summary>
    /// Only ever cleared in this class, by ResetToNull. Nothing here assigns it or reads it.
    /// </summary>
    public UnityEngine.Networking.NetworkClient NetworkClient;

    /// <summary>
    /// The channel for all sending and all handler registration in this class. Every send and every
    /// AddNTMsgClient call dereferences it, so it must be set by Init first.
    /// </summary>
    public NetworkMsgManager NetworkMsgManager;

    /// <summary>
    /// The manager fields below are filled only by Init, one per parameter. The handlers that
    /// AddRegisterHandlers binds are taken from these instances.
    /// </summary>
    public NetworkConnectionManager NetworkConnectionManager;
    public NetworkClientManager NetworkClientManager;
    public NetworkMainLoadManager NetworkMainLoadManager;

    /// <summary>
    /// The NPC job manager handles both NPC and creature job messages, and NTMS_NpcSetCombatState
    /// as well, not the NPC manager.
    /// </summary>
    public NetworkNpcJobManager NetworkNpcJobManager;
    public NetworkStateUpdateManager NetworkStateUpdateManager;

    /// <summary>
    /// Build, terrain and destroy managers. They receive the construction, zone, mineral,
    /// terrain-job and removal messages.
    /// </summary>
    public NetworkBuildComponentManager NetworkBuildComponentManager;
    public NetworkTerrainZoneManager NetworkTerrainZoneManager;
    public NetworkTerrainMineralResourceManager NetworkTerrainMineralResourceManager;
    public NetworkBuildingManager NetworkBuildingManager;
    public NetworkTerrainJobManager NetworkTerrainJobManager;
    public NetworkDestroyManager NetworkDestroyManager;

    /// <summary>
    /// The power and combat managers handle the battery/state messages and the projectile/explosion
    /// spawn messages.
    /// </summary>
    public NetworkPowerSystemManager NetworkPowerSystemManager;
    public NetworkCombatManager NetworkCombatManager;

    /// <summary>
    /// The status manager takes every status-effect and mood message. The NPC and attribute
    /// managers take item, equipment and skill messages.
    /// </summary>
    public NetworkStatusManager NetworkStatusManager;
    public NetworkNpcManager NetworkNpcManager;
    public NetworkNpcAttributeManager NetworkNpcAttributeManager;

    #region RegisterMessages

    /// <summary>
    /// Copies each argument into the field of the same type, with no null checks, then resets the
    /// sequenced controller. It does not register handlers; AddRegisterHandlers must be called
    /// afterwards. A later Init swaps the references, but delegates that were already registered
    /// still point at the manager instances they were created from.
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
         NetworkNpcAttributeManager networkNpcAttributeManager
        )
    {
        // Assigned first because every send and every registration in this class goes through this
        // reference.
        NetworkMsgManager = networkMsgManager;
        
        NetworkConnectionManager = networkConnectionManager;
        NetworkClientManager = networkClientManager;
        NetworkMainLoadManager = networkMainLoadManager;
        NetworkNpcJobManager = networkNpcJobManager;
        NetworkStateUpdateManager = networkStateUpdateManager;
        NetworkBuildComponentManager = networkBuildComponentManager;
        NetworkTerrainZoneManager = networkTerrainZoneManager;
        NetworkTerrainMineralResourceManager = networkTerrainMineralResourceManager;
        NetworkBuildingManager = networkBuildingManager;
        NetworkTerrainJobManager = networkTerrainJobManager;
        NetworkDestroyManager = networkDestroyManager;
        NetworkPowerSystemManager = networkPowerSystemManager;
        NetworkCombatManager = networkCombatManager;
        NetworkStatusManager = networkStatusManager;
        NetworkNpcManager = networkNpcManager;
        NetworkNpcAttributeManager = networkNpcAttributeManager;

        // Runs after all references are stored, so the sequenced state is cleared every time the
        // client is re-initialised.
        NTSequenzedControllerGeneral.ResetToNull();
    }

    /// <summary>
    /// Each AddNTMsgClient&lt;T&gt; call ties one message type T to a handler that takes (T,
    /// NTMsgInfo). The generic argument alone decides which incoming message reaches which method.
    /// For handlers on instance fields, the target is captured when the delegate is created here.
    /// If one of those fields is still null, C# throws NullReferenceException at that line and the
    /// remaining registrations never run. Some handler names differ from their message type names,
    /// so trace a message through this list rather than by name.
    /// </summary>
    public void AddRegisterHandlers()
    {
        // Ping replies go to the connection manager.
        NetworkMsgManager.AddNTMsgClient<NTMS_NTPing>(NetworkConnectionManager.OnNTMS_NTPing);

        // The client registration handshake comes first: the main registration, its completion, or
        // its rejection as invalid. The add, remove, update, avatar and ready-status messages
        // after it maintain the list of the other connected clients.
        NetworkMsgManager.AddNTMsgClient<NTMS_NTClientRegisterMain>(NetworkClientManager.OnNTMS_NTClientRegisterMain);
        NetworkMsgManager.AddNTMsgClient<NTMS_NTClientRegisterFinished>(NetworkClientManager.OnNTMS_NTClientRegisterFinished);
        NetworkMsgManager.AddNTMsgClient<NTMS_NTClientRegisterInvalid>(NetworkClientManager.OnNTMS_NTClientRegisterInvalid);
        NetworkMsgManager.AddNTMsgClient<NTMS_NTClientAdd>(NetworkClientManager.OnNTMS_NTClientAdd);
        NetworkMsgManager.AddNTMsgClient<NTMS_NTClientRemove>(NetworkClientManager.OnNTMS_NTClientRemove);
        NetworkMsgManager.AddNTMsgClient<NTMS_NTClientUpdate>(NetworkClientManager.OnNTMS_NTClientUpdate);
        NetworkMsgManager.AddNTMsgClient<NTMS_NTClientUpdateAvatar>(NetworkClientManager.OnNTMS_NTClientUpdateAvatar);
        // Ready-status changes reach the client manager here. The ready toggles in this class only
        // send requests and set a pending flag; they never apply the new status locally.
        NetworkMsgManager.AddNTMsgClient<NTMS_NTClientStatusReadyChange>(NetworkClientManager.OnNTMS_NTClientStatusReadyChange);
        NetworkMsgManager.AddNTMsgClient<NTMS_NTClientConnectionMenuFinished>(NetworkClientManager.OnNTMS_NTClientConnectionMenuFinished);

        // The test message is handled by this class itself (OnNTMS_Test below) and pairs with
        // SendTest.
        NetworkMsgManager.AddNTMsgClient<NTMS_Test>(OnNTMS_Test);

        // Time synchronisation handlers are reached through the NTTimeManager name. This class has
        // no field for it, so Init does not supply it.
        NetworkMsgManager.AddNTMsgClient<NTMS_SyncTime>(NTTimeManager.OnNTMS_SyncTime);
        NetworkMsgManager.AddNTMsgClient<NTMS_SyncTimeRegistered>(NTTimeManager.OnNTMS_SyncTimeRegistered);
        NetworkMsgManager.AddNTMsgClient<NTMS_SyncTimeNotify>(NTTimeManager.OnNTMS_SyncTimeNotify);
        NetworkMsgManager.AddNTMsgClient<NTMS_SyncTimeAlways>(NTTimeManager.OnNTMS_SyncTimeAlways);
        NetworkMsgManager.AddNTMsgClient<NTMS_SpeedInterruptUpdate>(NTTimeManager.OnNTMS_SpeedInterruptUpdate);

        // The load manager receives the terrain map and the start information that the host sends
        // while a game is being set up.
        NetworkMsgManager.AddNTMsgClient<NTMS_LoadSendTerrainMap>(NetworkMainLoadManager.OnNTMS_LoadSendTerrainMap);
        NetworkMsgManager.AddNTMsgClient<NTMS_LoadSendStartInfos>(NetworkMainLoadManager.OnNTMS_LoadSendStartInfos);

        // The world create/load protocol messages are handled by this class's own methods. The
        // large-data chunk message NTMS_LargeDataData is bound to OnNTMS_LoadDataData.
        NetworkMsgManager.AddNTMsgClient<NTMS_NTMLMClientCreateStart>(OnNTMS_NTMLMClientCreateStart);
        NetworkMsgManager.AddNTMsgClient<NTMS_NTMLMClientCreateStateChange>(OnNTMS_NTMLMClientCreateStateChange);
        NetworkMsgManager.AddNTMsgClient<NTMS_NTMLMClientLoadStart>(OnNTMS_NTMLMClientLoadStart);
        NetworkMsgManager.AddNTMsgClient<NTMS_LargeDataData>(OnNTMS_LoadDataData);
        NetworkMsgManager.AddNTMsgClient<NTMS_NTMLMClientLoadStateChange>(OnNTMS_NTMLMClientLoadStateChange);

        // New-game terrain and start-position updates also go to the load manager, outside this
        // class.
        NetworkMsgManager.AddNTMsgClient<NTMS_NewGameTerrainMapUpdate>(NetworkMainLoadManager.OnNTMS_NewGameTerrainMapUpdate);
        NetworkMsgManager.AddNTMsgClient<NTMS_NewGameStartPositionsUpdate>(NetworkMainLoadManager.OnNTMS_NewGameStartPositionsUpdate);

        // Player movement and chat from the host are handled by methods further down in this
        // class.
        NetworkMsgManager.AddNTMsgClient<NTMS_NTPlayerUpdateMovement>(OnNTMS_NTPlayerUpdateMovement);
        NetworkMsgManager.AddNTMsgClient<NTMS_ChatMsg>(OnNTMS_ChatMsg);

        // Item container messages go through the NetworkItemManager name, which has no field here.
        NetworkMsgManager.AddNTMsgClient<NTMS_ItemContainerSpawn>(NetworkItemManager.OnNTMS_ItemContainerSpawn);
        NetworkMsgManager.AddNTMsgClient<NTMS_ItemContainerRespawn>(NetworkItemManager.OnNTMS_ItemContainerRespawn);
        NetworkMsgManager.AddNTMsgClient<NTMS_ItemContainerDestroy>(NetworkItemManager.OnNTMS_ItemContainerDestroy);
        NetworkMsgManager.AddNTMsgClient<NTMS_ItemContainerChange>(NetworkItemManager.OnNTMS_ItemContainerChange);
        NetworkMsgManager.AddNTMsgClient<NTMS_ItemContainerRemove>(NetworkItemManager.OnNTMS_ItemContainerRemove);
        NetworkMsgManager.AddNTMsgClient<NTMS_ItemContainerOverTake>(NetworkItemManager.OnNTMS_ItemContainerOverTake);

        // Each kind of build component (foundation, wall, power cable, furniture, roof, fence,
        // battlement) has its own message type, but all of them go to the building manager.
        NetworkMsgManager.AddNTMsgClient<NTMS_BuildBuildComponentPresFoundation>(NetworkBuildingManager.OnNTMS_BuildBuildComponentPresFoundation);
        NetworkMsgManager.AddNTMsgClient<NTMS_BuildBuildComponentPresWall>(NetworkBuildingManager.OnNTMS_BuildBuildComponentPresWall);
        NetworkMsgManager.AddNTMsgClient<NTMS_BuildBuildComponentPresPowerCable>(NetworkBuildingManager.OnNTMS_BuildBuildComponentPresPowerCable);
        NetworkMsgManager.AddNTMsgClient<NTMS_BuildBuildComponentPresFurniture>(NetworkBuildingManager.OnNTMS_BuildBuildComponentPresFurniture);
        NetworkMsgManager.AddNTMsgClient<NTMS_BuildBuildComponentPresRoof>(NetworkBuildingManager.OnNTMS_BuildBuildComponentPresRoof);
        NetworkMsgManager.AddNTMsgClient<NTMS_BuildBuildComponentPresFence>(NetworkBuildingManager.OnNTMS_BuildBuildComponentPresFence);
        NetworkMsgManager.AddNTMsgClient<NTMS_BuildBuildComponentPresBattlement>(NetworkBuildingManager.OnNTMS_BuildBuildComponentPresBattlement);

        // Terrain job creation. The destroy variant's message type is
        // NTMS_TerrainJobDestroyBCBCreate, but its handler is named
        // OnNTMS_TerrainJobDestroyBuildComponentCreate.
        NetworkMsgManager.AddNTMsgClient<NTMS_TerrainJobCutTreeCreate>(NetworkTerrainJobManager.OnNTMS_TerrainJobCutTreeCreate);
        NetworkMsgManager.AddNTMsgClient<NTMS_TerrainJobCutPlantCreate>(NetworkTerrainJobManager.OnNTMS_TerrainJobCutPlantCreate);
        NetworkMsgManager.AddNTMsgClient<NTMS_TerrainJobHuntAnimalCreate>(NetworkTerrainJobManager.OnNTMS_TerrainJobHuntAnimalCreate);
        NetworkMsgManager.AddNTMsgClient<NTMS_TerrainJobMineBlocksCreate>(NetworkTerrainJobManager.OnNTMS_TerrainJobMineBlocksCreate);
        NetworkMsgManager.AddNTMsgClient<NTMS_TerrainJobDestroyBCBCreate>(NetworkTerrainJobManager.OnNTMS_TerrainJobDestroyBuildComponentCreate);

        // Faction relation messages use the NetworkAIFactionManager name, with no field in this
        // class.
        NetworkMsgManager.AddNTMsgClient<NTMS_AddFRExpire>(NetworkAIFactionManager.OnNTMS_AddFRExpire);
        NetworkMsgManager.AddNTMsgClient<NTMS_RemoveFR>(NetworkAIFactionManager.OnNTMS_RemoveFR);
        NetworkMsgManager.AddNTMsgClient<NTMS_AddFRCExpire>(NetworkAIFactionManager.OnNTMS_AddFRCExpire);

        // A single invalid-job message tells the NPC job manager that a requested job was
        // rejected.
        NetworkMsgManager.AddNTMsgClient<NTMS_NpcJobInvalid>(NetworkNpcJobManager.OnNTMS_NpcJobInvalid);

        // Go-to-terrain-block messages: instant init, the jump start/finish/stay steps, and the
        // normal init.
        NetworkMsgManager.AddNTMsgClient<NTMS_JobGoToTerrainBlockInstantInit>(NetworkNpcJobManager.OnNTMS_JobGoToTerrainBlockInstantInit);
        NetworkMsgManager.AddNTMsgClient<NTMS_JobGoToTerrainBlockJumpStart>(NetworkNpcJobManager.OnNTMS_JobGoToTerrainBlockJumpStart);
        NetworkMsgManager.AddNTMsgClient<NTMS_JobGoToTerrainBlockJumpFinish>(NetworkNpcJobManager.OnNTMS_JobGoToTerrainBlockJumpFinish);
        NetworkMsgManager.AddNTMsgClient<NTMS_JobGoToTerrainBlockJumpStay>(NetworkNpcJobManager.OnNTMS_JobGoToTerrainBlockJumpStay);
        NetworkMsgManager.AddNTMsgClient<NTMS_JobGoToTerrainBlockInit>(NetworkNpcJobManager.OnNTMS_JobGoToTerrainBlockInit);

        // Creature job initialisations, plus a position change. All go to the NPC job manager.
        NetworkMsgManager.AddNTMsgClient<NTMS_CreatureJobGoToTerrainBlockAnimalTotalInit>(NetworkNpcJobManager.OnNTMS_CreatureJobGoToTerrainBlockAnimalTotalInit);
        NetworkMsgManager.AddNTMsgClient<NTMS_CreatureJobStayAnimalConvertTotalInit>(NetworkNpcJobManager.OnNTMS_CreatureJobStayAnimalConvertTotalInit);

        NetworkMsgManager.AddNTMsgClient<NTMS_CreatureJobBreakUpAndPathInit>(NetworkNpcJobManager.OnNTMS_CreatureJobBreakUpAndPathInit);
        NetworkMsgManager.AddNTMsgClient<NTMS_CreatureJobStayInit>(NetworkNpcJobManager.OnNTMS_CreatureJobStayInit);
        NetworkMsgManager.AddNTMsgClient<NTMS_CreatureJobConsumeInit>(NetworkNpcJobManager.OnNTMS_CreatureJobConsumeInit);
        NetworkMsgManager.AddNTMsgClient<NTMS_CreatureJobInteractInit>(NetworkNpcJobManager.OnNTMS_CreatureJobInteractInit);
        NetworkMsgManager.AddNTMsgClient<NTMS_CreatureJobOffStateInit>(NetworkNpcJobManager.OnNTMS_CreatureJobOffStateInit);
        NetworkMsgManager.AddNTMsgClient<NTMS_CreatureChangePosition>(NetworkNpcJobManager.OnNTMS_CreatureChangePosition);

        // NPC job initialisations for science, equipping, transport, crafting, medicating,
        // planting, building and artillery use.
        NetworkMsgManager.AddNTMsgClient<NTMS_NpcJobMakeScienceInit>(NetworkNpcJobManager.OnNTMS_NpcJobMakeScienceInit);
        NetworkMsgManager.AddNTMsgClient<NTMS_NpcJobEquipInit>(NetworkNpcJobManager.OnNTMS_NpcJobEquipInit);
        NetworkMsgManager.AddNTMsgClient<NTMS_NpcJobTransportItemToZoneInit>(NetworkNpcJobManager.OnNTMS_NpcJobTransportItemToZoneInit);
        NetworkMsgManager.AddNTMsgClient<NTMS_NpcJobTransportFuelToBuildComponentInit>(NetworkNpcJobManager.OnNTMS_NpcJobTransportFuelToBuildComponentInit);
        NetworkMsgManager.AddNTMsgClient<NTMS_NpcJobTransportItemToBuildComponentInit>(NetworkNpcJobManager.OnNTMS_NpcJobTransportItemToBuildComponentInit);
        NetworkMsgManager.AddNTMsgClient<NTMS_NpcJobCraftInit>(NetworkNpcJobManager.OnNTMS_NpcJobCraftInit);
        NetworkMsgManager.AddNTMsgClient<NTMS_NpcJobMedicateInit>(NetworkNpcJobManager.OnNTMS_NpcJobMedicateInit);
        NetworkMsgManager.AddNTMsgClient<NTMS_NpcJobTransportItemFromBuildComponentInit>(NetworkNpcJobManager.OnNTMS_NpcJobTransportItemFromBuildComponentInit);

        NetworkMsgManager.AddNTMsgClient<NTMS_NpcJobTerrainPlantPrepareInit>(NetworkNpcJobManager.OnNTMS_NpcJobTerrainPlantPrepareInit);
        NetworkMsgManager.AddNTMsgClient<NTMS_NpcJobTerrainPlantHarvestInit>(NetworkNpcJobManager.OnNTMS_NpcJobTerrainPlantHarvestInit);

        NetworkMsgManager.AddNTMsgClient<NTMS_NpcJobTransportItemToBuildComponentPreInit>(NetworkNpcJobManager.OnNTMS_NpcJobTransportItemToBuildComponentPreInit);
        NetworkMsgManager.AddNTMsgClient<NTMS_NpcJobBuildClearItemsInit>(NetworkNpcJobManager.OnNTMS_NpcJobBuildClearItemsInit);
        NetworkMsgManager.AddNTMsgClient<NTMS_NpcJobBuildBuildComponentPreInit>(NetworkNpcJobManager.OnNTMS_NpcJobBuildBuildComponentPreInit);
        NetworkMsgManager.AddNTMsgClient<NTMS_NpcJobUseArtilleryInit>(NetworkNpcJobManager.OnNTMS_NpcJobUseArtilleryInit);
        NetworkMsgManager.AddNTMsgClient<NTMS_NpcJobUseArtilleryChangePosition>(NetworkNpcJobManager.OnNTMS_NpcJobUseArtilleryChangePosition);

        // Ranged combat sends one init and then separate path, target and aiming updates, each as
        // its own message type.
        NetworkMsgManager.AddNTMsgClient<NTMS_NpcJobCombatRangeInit>(NetworkNpcJobManager.OnNTMS_NpcJobCombatRangeInit);
        NetworkMsgManager.AddNTMsgClient<NTMS_NpcJobCombatRangePathUpdate>(NetworkNpcJobManager.OnNTMS_NpcJobCombatRangePathUpdate);
        NetworkMsgManager.AddNTMsgClient<NTMS_NpcJobCombatRangeTargetUpdate>(NetworkNpcJobManager.OnNTMS_NpcJobCombatRangeTargetUpdate);
        NetworkMsgManager.AddNTMsgClient<NTMS_NpcJobCombatRangeAimingUpdate>(NetworkNpcJobManager.OnNTMS_NpcJobCombatRangeAimingUpdate);

        // Melee combat. NTMS_CreatureJobCombatMeleePathUpdate is bound to
        // OnNTMS_NpcJobCombatMeleePathUpdate, so the prefix of the handler name differs from the
        // message's.
        NetworkMsgManager.AddNTMsgClient<NTMS_CreatureJobCombatMeleeInit>(NetworkNpcJobManager.OnNTMS_CreatureJobCombatMeleeInit);
        NetworkMsgManager.AddNTMsgClient<NTMS_CreatureJobCombatMeleeControllerSync>(NetworkNpcJobManager.OnNTMS_CreatureJobCombatMeleeControllerSync);
        NetworkMsgManager.AddNTMsgClient<NTMS_CreatureJobCombatMeleePathUpdate>(NetworkNpcJobManager.OnNTMS_NpcJobCombatMeleePathUpdate);

        // The burning job init is handled by the NPC job manager as well.
        NetworkMsgManager.AddNTMsgClient<NTMS_NpcJobBurningInit>(NetworkNpcJobManager.OnNTMS_NpcJobBurningInit);

        // Item pickup, clothes, equipment, ammo and main-status messages go to the NPC manager,
        // not the NPC job manager.
        NetworkMsgManager.AddNTMsgClient<NTMS_CreaturePickUpItemContainer>(NetworkNpcManager.OnNTMS_CreaturePickUpItemContainer);
        NetworkMsgManager.AddNTMsgClient<NTMS_CreaturePickUpItemUnit>(NetworkNpcManager.OnNTMS_CreaturePickUpItemUnit);
        NetworkMsgManager.AddNTMsgClient<NTMS_NpcClothesSetSetState>(NetworkNpcManager.OnNTMS_NpcClothesSetSetState);
        NetworkMsgManager.AddNTMsgClient<NTMS_CreatureEquipItem>(NetworkNpcManager.OnNTMS_CreatureEquipItem);
        NetworkMsgManager.AddNTMsgClient<NTMS_CreatureUnequipItem>(NetworkNpcManager.OnNTMS_CreatureUnequipItem);
        NetworkMsgManager.AddNTMsgClient<NTMS_CreatureUnequipItemInvalid>(NetworkNpcManager.OnNTMS_CreatureUnequipItemInvalid);
        NetworkMsgManager.AddNTMsgClient<NTMS_CreatureAmmoServerSyncUpdate>(NetworkNpcManager.OnNTMS_CreatureAmmoServerSyncUpdate);

        NetworkMsgManager.AddNTMsgClient<NTMS_CreatureMainStatusUpdate>(NetworkNpcManager.OnNTMS_CreatureMainStatusUpdate);

        // The combat-state setting is grouped with NPC messages, but it is handled by the NPC job
        // manager.
        NetworkMsgManager.AddNTMsgClient<NTMS_NpcSetCombatState>(NetworkNpcJobManager.OnNTMS_NpcSetCombatState);

        // Status effect (SE), mood/morale (SM), expiry (SR) and relationship messages. Every one
        // of them is handled by the status manager.
        NetworkMsgManager.AddNTMsgClient<NTMS_DamageStatusControllerServer>(NetworkStatusManager.OnNTMS_DamageStatusControllerServer);
        NetworkMsgManager.AddNTMsgClient<NTMS_SECreatureAttributesUpdate>(NetworkStatusManager.OnNTMS_SECreatureAttributesUpdate);
        NetworkMsgManager.AddNTMsgClient<NTMS_SECreatureComponentsAttributesUpdate>(NetworkStatusManager.OnNTMS_SECreatureComponentsAttributesUpdate);
        NetworkMsgManager.AddNTMsgClient<NTMS_SEConsumeControllerUpdate>(NetworkStatusManager.OnNTMS_SEConsumeControllerUpdate);
        NetworkMsgManager.AddNTMsgClient<NTMS_SECorpseControllerUpdate>(NetworkStatusManager.OnNTMS_SECorpseControllerUpdate);
        NetworkMsgManager.AddNTMsgClient<NTMS_SEFireControllerUpdate>(NetworkStatusManager.OnNTMS_SEFireControllerUpdate);
        NetworkMsgManager.AddNTMsgClient<NTMS_SEPermanent>(NetworkStatusManager.OnNTMS_SEPermanent);
        NetworkMsgManager.AddNTMsgClient<NTMS_SEInjuryAdd>(NetworkStatusManager.OnNTMS_SEInjuryAdd);
        NetworkMsgManager.AddNTMsgClient<NTMS_SEPoisoningsAdd>(NetworkStatusManager.OnNTMS_SEPoisoningsAdd);
        NetworkMsgManager.AddNTMsgClient<NTMS_SEPoisoningWithdrawalUpdate>(NetworkStatusManager.OnNTMS_SEPoisoningWithdrawalUpdate);
        NetworkMsgManager.AddNTMsgClient<NTMS_SEPoisoningsMassAdd>(NetworkStatusManager.OnNTMS_SEPoisoningsMassAdd);
        NetworkMsgManager.AddNTMsgClient<NTMS_SEBurningsAdd>(NetworkStatusManager.OnNTMS_SEBurningsAdd);
        NetworkMsgManager.AddNTMsgClient<NTMS_SEVirusAdd>(NetworkStatusManager.OnNTMS_SEVirusAdd);
        NetworkMsgManager.AddNTMsgClient<NTMS_SEVirusChangeState>(NetworkStatusManager.OnNTMS_SEVirusChangeState);
        NetworkMsgManager.AddNTMsgClient<NTMS_SEVirusSetRecover>(NetworkStatusManager.OnNTMS_SEVirusSetRecover);
        NetworkMsgManager.AddNTMsgClient<NTMS_SESetRecover>(NetworkStatusManager.OnNTMS_SESetRecover);
        NetworkMsgManager.AddNTMsgClient<NTMS_SEMedicate>(NetworkStatusManager.OnNTMS_SEMedicate);
        NetworkMsgManager.AddNTMsgClient<NTMS_SERestControllerUpdate>(NetworkStatusManager.OnNTMS_SERestControllerUpdate);
        NetworkMsgManager.AddNTMsgClient<NTMS_SERestControllerAnimalGroupsUpdate>(NetworkStatusManager.OnNTMS_SERestControllerAnimalGroupsUpdate);
        NetworkMsgManager.AddNTMsgClient<NTMS_SERemove>(NetworkStatusManager.OnNTMS_SERemove);
        NetworkMsgManager.AddNTMsgClient<NTMS_SEDecayUpdate>(NetworkStatusManager.OnNTMS_SEDecayUpdate);
        NetworkMsgManager.AddNTMsgClient<NTMS_SMPermanent>(NetworkStatusManager.OnNTMS_SMPermanent);
        NetworkMsgManager.AddNTMsgClient<NTMS_SMExpire>(NetworkStatusManager.OnNTMS_SMExpire);
        NetworkMsgManager.AddNTMsgClient<NTMS_SMRemove>(NetworkStatusManager.OnNTMS_SMRemove);
        NetworkMsgManager.AddNTMsgClient<NTMS_SMSyncMoods>(NetworkStatusManager.OnNTMS_SMSyncMoods);
        NetworkMsgManager.AddNTMsgClient<NTMS_SMSyncMorales>(NetworkStatusManager.OnNTMS_SMSyncMorales);
        NetworkMsgManager.AddNTMsgClient<NTMS_SRExpire>(NetworkStatusManager.OnNTMS_SRExpire);
        NetworkMsgManager.AddNTMsgClient<NTMS_AIRSManagerNpcRelationShipPartner>(NetworkStatusManager.OnNTMS_AIRSManagerNpcRelationShipPartner);

        // Skill levels, skill attributes and progress controllers are synchronised through the
        // attribute manager, one message per item or many in one multi-sync.
        NetworkMsgManager.AddNTMsgClient<NTMS_NpcSkillLevelSync>(NetworkNpcAttributeManager.OnNTMS_NpcSkillLevelSync);
        NetworkMsgManager.AddNTMsgClient<NTMS_NpcSkillAttributeSet>(NetworkNpcAttributeManager.OnNTMS_NpcSkillAttributeSet);
        NetworkMsgManager.AddNTMsgClient<NTMS_NpcAttributesInvalid>(NetworkNpcAttributeManager.OnNTMS_NpcAttributesInvalid);
        NetworkMsgManager.AddNTMsgClient<NTMS_NTProgressControllerSync>(NetworkNpcAttributeManager.OnNTMS_NTProgressControllerSync);
        NetworkMsgManager.AddNTMsgClient<NTMS_NTProgressControllerMultiSync>(NetworkNpcAttributeManager.OnNTMS_NTProgressControllerMultiSync);

        // Science progress messages go through the NetworkScienceManager name, which has no field
        // here.
        NetworkMsgManager.AddNTMsgClient<NTMS_ScienceSetProgressInfo>(NetworkScienceManager.OnNTMS_ScienceSetProgressInfo);
        NetworkMsgManager.AddNTMsgClient<NTMS_ScienceAddSciencePoint>(NetworkScienceManager.OnNTMS_ScienceAddSciencePoint);
        NetworkMsgManager.AddNTMsgClient<NTMS_ScienceSetNpcWorkingOnPoint>(NetworkScienceManager.OnNTMS_ScienceSetNpcWorkingOnPoint);
        NetworkMsgManager.AddNTMsgClient<NTMS_ScienceActionInvalid>(NetworkScienceManager.OnNTMS_ScienceActionInvalid);
        NetworkMsgManager.AddNTMsgClient<NTMS_RecheckAITechKeys>(NetworkScienceManager.OnNTMS_RecheckAITechKeys);

        // Terrain zone creation and plant settings. NTMS_TerrainZonePlantsClearPlant is bound to
        // OnNTMS_TerrainZonePlantsClear.
        NetworkMsgManager.AddNTMsgClient<NTMS_BuildTerrainZone>(NetworkTerrainZoneManager.OnNTMS_BuildTerrainZone);
        NetworkMsgManager.AddNTMsgClient<NTMS_TerrainZonePlantsSetPlant>(NetworkTerrainZoneManager.OnNTMS_TerrainZonePlantsSetPlant);
        NetworkMsgManager.AddNTMsgClient<NTMS_TerrainZonePlantsClearPlant>(NetworkTerrainZoneManager.OnNTMS_TerrainZonePlantsClear);

        // Every state-update message type goes to the state update manager, one handler per kind
        // of state: names, NPC settings, build component settings, zones and AI controllers.
        NetworkMsgManager.AddNTMsgClient<NTMS_StateUpdateChangeName>(NetworkStateUpdateManager.OnNTMS_StateUpdateChangeName);
        NetworkMsgManager.AddNTMsgClient<NTMS_StateUpdateNpcOverviewInfo>(NetworkStateUpdateManager.OnNTMS_StateUpdateNpcOverviewInfo);
        NetworkMsgManager.AddNTMsgClient<NTMS_StateUpdateNpcJobSections>(NetworkStateUpdateManager.OnNTMS_StateUpdateNpcJobSections);
        NetworkMsgManager.AddNTMsgClient<NTMS_StateUpdateNpcJobSectionType>(NetworkStateUpdateManager.OnNTMS_StateUpdateNpcJobSectionType);
        NetworkMsgManager.AddNTMsgClient<NTMS_StateUpdateUITopPanelIndices>(NetworkStateUpdateManager.OnNTMS_StateUpdateUITopPanelIndices);
        NetworkMsgManager.AddNTMsgClient<NTMS_StateUpdateTerrainZoneItemsAllowed>(NetworkStateUpdateManager.OnNTMS_StateUpdateTerrainZoneItemsAllowed);
        NetworkMsgManager.AddNTMsgClient<NTMS_StateUpdateNpcClothesSet>(NetworkStateUpdateManager.OnNTMS_StateUpdateNpcClothesSet);
        NetworkMsgManager.AddNTMsgClient<NTMS_StateUpdateNpcStatusSettings>(NetworkStateUpdateManager.OnNTMS_StateUpdateNpcStatusSettings);
        NetworkMsgManager.AddNTMsgClient<NTMS_StateUpdateNpcPrisonerSettings>(NetworkStateUpdateManager.OnNTMS_StateUpdateNpcPrisonerSettings);
        NetworkMsgManager.AddNTMsgClient<NTMS_StateUpdateAISquad>(NetworkStateUpdateManager.OnNTMS_StateUpdateAISquad);
        NetworkMsgManager.AddNTMsgClient<NTMS_StateUpdateNpcCS>(NetworkStateUpdateManager.OnNTMS_StateUpdateNpcCS);
        NetworkMsgManager.AddNTMsgClient<NTMS_StateUpdateNpcSchedule>(NetworkStateUpdateManager.OnNTMS_StateUpdateNpcSchedule);
        NetworkMsgManager.AddNTMsgClient<NTMS_StateUpdateBuildComponentDeepDrilling>(NetworkStateUpdateManager.OnNTMS_StateUpdateBuildComponentDeepDrilling);
        NetworkMsgManager.AddNTMsgClient<NTMS_StateUpdateBuildComponentMineralResourceSensor>(NetworkStateUpdateManager.OnNTMS_StateUpdateBuildComponentMineralResourceSensor);
        NetworkMsgManager.AddNTMsgClient<NTMS_StateUpdateBuildComponentPowerSwitch>(NetworkStateUpdateManager.OnNTMS_StateUpdateBuildComponentPowerSwitch);
        NetworkMsgManager.AddNTMsgClient<NTMS_StateUpdateBuildComponentTurret>(NetworkStateUpdateManager.OnNTMS_StateUpdateBuildComponentTurret);
        NetworkMsgManager.AddNTMsgClient<NTMS_StateUpdateBuildComponentAnimalCage>(NetworkStateUpdateManager.OnNTMS_StateUpdateBuildComponentAnimalCage);
        NetworkMsgManager.AddNTMsgClient<NTMS_StateUpdateBuildComponentBed>(NetworkStateUpdateManager.OnNTMS_StateUpdateBuildComponentBed);
        NetworkMsgManager.AddNTMsgClient<NTMS_StateUpdateBuildComponentFeeder>(NetworkStateUpdateManager.OnNTMS_StateUpdateBuildComponentFeeder);
        NetworkMsgManager.AddNTMsgClient<NTMS_StateUpdateBuildFuelModule>(NetworkStateUpdateManager.OnNTMS_StateUpdateBuildFuelModule);
        NetworkMsgManager.AddNTMsgClient<NTMS_StateUpdateBuildFuelRodModule>(NetworkStateUpdateManager.OnNTMS_StateUpdateBuildFuelRodModule);
        NetworkMsgManager.AddNTMsgClient<NTMS_StateUpdateBuildForbidModule>(NetworkStateUpdateManager.OnNTMS_StateUpdateBuildForbidModule);
        NetworkMsgManager.AddNTMsgClient<NTMS_StateUpdateBuildPowerModule>(NetworkStateUpdateManager.OnNTMS_StateUpdateBuildPowerModule);
        NetworkMsgManager.AddNTMsgClient<NTMS_StateUpdateBuildDoorTPNL>(NetworkStateUpdateManager.OnNTMS_StateUpdateBuildDoorTPNL);
        NetworkMsgManager.AddNTMsgClient<NTMS_StateUpdateBuildComponentLightningProtector>(NetworkStateUpdateManager.OnNTMS_StateUpdateBuildComponentLightningProtector);
        NetworkMsgManager.AddNTMsgClient<NTMS_StateUpdateBCMPriority>(NetworkStateUpdateManager.OnNTMS_StateUpdateBCMPriority);
        NetworkMsgManager.AddNTMsgClient<NTMS_StateUpdateBuildComponentSprinkler>(NetworkStateUpdateManager.OnNTMS_StateUpdateBuildComponentSprinkler);
        NetworkMsgManager.AddNTMsgClient<NTMS_StateUpdateBuildComponentReactorComponent>(NetworkStateUpdateManager.OnNTMS_StateUpdateBuildComponentReactorComponent);
        NetworkMsgManager.AddNTMsgClient<NTMS_StateUpdateBuildComponentDisposal>(NetworkStateUpdateManager.OnNTMS_StateUpdateBuildComponentDisposal);
        NetworkMsgManager.AddNTMsgClient<NTMS_StateUpdateBuildComponentOnWall>(NetworkStateUpdateManager.OnNTMS_StateUpdateBuildComponentOnWall);
        NetworkMsgManager.AddNTMsgClient<NTMS_StateUpdateBuildComponentInteraction>(NetworkStateUpdateManager.OnNTMS_StateUpdateBuildComponentInteraction);
        NetworkMsgManager.AddNTMsgClient<NTMS_StateUpdateBuildComponentArtillery>(NetworkStateUpdateManager.OnNTMS_StateUpdateBuildComponentArtillery);
        NetworkMsgManager.AddNTMsgClient<NTMS_StateUpdateBuildComponentCraft>(NetworkStateUpdateManager.OnNTMS_StateUpdateBuildComponentCraft);
        NetworkMsgManager.AddNTMsgClient<NTMS_StateUpdateBuildComponentSpaceProgram>(NetworkStateUpdateManager.OnNTMS_StateUpdateBuildComponentSpaceProgram);
        NetworkMsgManager.AddNTMsgClient<NTMS_StateUpdateItemContainerTransportType>(NetworkStateUpdateManager.OnNTMS_StateUpdateItemContainerTransportType);
        NetworkMsgManager.AddNTMsgClient<NTMS_StateUpdateAIMedicalManagerDI>(NetworkStateUpdateManager.OnNTMS_StateUpdateAIMedicalManagerDI);
        NetworkMsgManager.AddNTMsgClient<NTMS_StateUpdateAIPrisonManagerGU>(NetworkStateUpdateManager.OnNTMS_StateUpdateAIPrisonManagerGU);
        NetworkMsgManager.AddNTMsgClient<NTMS_StateUpdateTerrainZonePlants>(NetworkStateUpdateManager.OnNTMS_StateUpdateTerrainZonePlants);
        NetworkMsgManager.AddNTMsgClient<NTMS_StateUpdateNTCoop>(NetworkStateUpdateManager.OnNTMS_StateUpdateNTCoop);
        NetworkMsgManager.AddNTMsgClient<NTMS_StateUpdateAIItemProductionController>(NetworkStateUpdateManager.OnNTMS_StateUpdateAIItemProductionController);

        // Build results: success and failure of building a component, then repair and clean.
        NetworkMsgManager.AddNTMsgClient<NTMS_BuildBuildComponent>(NetworkBuildComponentManager.OnNTMS_BuildBuildComponent);
        NetworkMsgManager.AddNTMsgClient<NTMS_BuildBuildComponentFail>(NetworkBuildComponentManager.OnNTMS_BuildBuildComponentFail);

        NetworkMsgManager.AddNTMsgClient<NTMS_RepairBuildComponent>(NetworkBuildComponentManager.OnNTMS_RepairBuildComponent);
        NetworkMsgManager.AddNTMsgClient<NTMS_CleanBuildComponent>(NetworkBuildComponentManager.OnNTMS_CleanBuildComponent);

        // Item additions to build components come in both a batch form (BCIBAddItems) and a single
        // form (BCIBAddItem), each with its own handler.
        NetworkMsgManager.AddNTMsgClient<NTMS_BuildComponentBCIBAddItems>(NetworkBuildComponentManager.OnNTMS_BuildComponentBCIBAddItems);
        NetworkMsgManager.AddNTMsgClient<NTMS_BuildComponentBCIBAddItem>(NetworkBuildComponentManager.OnNTMS_BuildComponentBCIBAddItem);

        // Refuel, fuel rod, power on/off, overpowered state and loot production for build
        // components.
        NetworkMsgManager.AddNTMsgClient<NTMS_BuildComponentRefuel>(NetworkBuildComponentManager.OnNTMS_BuildComponentRefuel);
        NetworkMsgManager.AddNTMsgClient<NTMS_BuildComponentFuelRod>(NetworkBuildComponentManager.OnNTMS_BuildComponentFuelRod);
        NetworkMsgManager.AddNTMsgClient<NTMS_BuildComponentSetPowerOnOff>(NetworkBuildComponentManager.OnNTMS_BuildComponentSetPowerOnOff);
        NetworkMsgManager.AddNTMsgClient<NTMS_BuildComponentBCMSetOverPowered>(NetworkBuildComponentManager.OnNTMS_BuildComponentBCMSetOverPowered);
        NetworkMsgManager.AddNTMsgClient<NTMS_BuildComponentBCMProduceLoot>(NetworkBuildComponentManager.OnNTMS_BuildComponentBCMProduceLoot);

        // Craft job list operations (add, delete, edit, swap, switch current, switch upgrade,
        // cancel), an invalid-action reply, item add/remove, and job finish.
        NetworkMsgManager.AddNTMsgClient<NTMS_BuildComponentCraftAddCraftJob>(NetworkBuildComponentManager.OnNTMS_BuildComponentCraftAddCraftJob);
        NetworkMsgManager.AddNTMsgClient<NTMS_BuildComponentCraftDeleteCraftJob>(NetworkBuildComponentManager.OnNTMS_BuildComponentCraftDeleteCraftJob);
        NetworkMsgManager.AddNTMsgClient<NTMS_BuildComponentCraftEditCraftJob>(NetworkBuildComponentManager.OnNTMS_BuildComponentCraftEditCraftJob);
        NetworkMsgManager.AddNTMsgClient<NTMS_BuildComponentCraftSwapCraftJob>(NetworkBuildComponentManager.OnNTMS_BuildComponentCraftSwapCraftJob);
        NetworkMsgManager.AddNTMsgClient<NTMS_BuildComponentCraftSwitchCurrentJob>(NetworkBuildComponentManager.OnNTMS_BuildComponentCraftSwitchCurrentJob);
        NetworkMsgManager.AddNTMsgClient<NTMS_BuildComponentCraftSwitchUpgradeJob>(NetworkBuildComponentManager.OnNTMS_BuildComponentCraftSwitchUpgradeJob);
        NetworkMsgManager.AddNTMsgClient<NTMS_BuildComponentCraftCancelCraftJob>(NetworkBuildComponentManager.OnNTMS_BuildComponentCraftCancelCraftJob);
        NetworkMsgManager.AddNTMsgClient<NTMS_BuildComponentCraftJobActionInvalid>(NetworkBuildComponentManager.OnNTMS_BuildComponentCraftJobActionInvalid);
        NetworkMsgManager.AddNTMsgClient<NTMS_BuildComponentAddItem>(NetworkBuildComponentManager.OnNTMS_BuildComponentAddItem);
        NetworkMsgManager.AddNTMsgClient<NTMS_BuildComponentRemoveItem>(NetworkBuildComponentManager.OnNTMS_BuildComponentRemoveItem);
        NetworkMsgManager.AddNTMsgClient<NTMS_BuildComponentCraftFinishCraftJob>(NetworkBuildComponentManager.OnNTMS_BuildComponentCraftFinishCraftJob);

        // The resource-burn job list messages mirror the craft job messages above: add, delete,
        // edit, swap, cancel, switch current, invalid action, finish.
        NetworkMsgManager.AddNTMsgClient<NTMS_BuildComponentRecouceBurnAddRBJob>(NetworkBuildComponentManager.OnNTMS_BuildComponentRecouceBurnAddRBJob);
        NetworkMsgManager.AddNTMsgClient<NTMS_BuildComponentRecouceBurnDeleteRBJob>(NetworkBuildComponentManager.OnNTMS_BuildComponentRecouceBurnDeleteRBJob);
        NetworkMsgManager.AddNTMsgClient<NTMS_BuildComponentRecouceBurnEditRBJob>(NetworkBuildComponentManager.OnNTMS_BuildComponentRecouceBurnEditRBJob);
        NetworkMsgManager.AddNTMsgClient<NTMS_BuildComponentRecouceBurnSwapRBJob>(NetworkBuildComponentManager.OnNTMS_BuildComponentRecouceBurnSwapRBJob);
        NetworkMsgManager.AddNTMsgClient<NTMS_BuildComponentRecouceBurnCancelRBJob>(NetworkBuildComponentManager.OnNTMS_BuildComponentRecouceBurnCancelRBJob);
        NetworkMsgManager.AddNTMsgClient<NTMS_BuildComponentRecouceBurnSwitchCurrentJob>(NetworkBuildComponentManager.OnNTMS_BuildComponentRecouceBurnSwitchCurrentJob);
        NetworkMsgManager.AddNTMsgClient<NTMS_BuildComponentRecourceBurnJobActionInvalid>(NetworkBuildComponentManager.OnNTMS_BuildComponentRecourceBurnJobActionInvalid);
        NetworkMsgManager.AddNTMsgClient<NTMS_BuildComponentRecouceBurnFinishRBJob>(NetworkBuildComponentManager.OnNTMS_BuildComponentRecouceBurnFinishRBJob);

        // Linking NPCs to build components, link rejection, and bed slot/type changes.
        NetworkMsgManager.AddNTMsgClient<NTMS_BuildComponentLinkNpc>(NetworkBuildComponentManager.OnNTMS_BuildComponentLinkNpc);
        NetworkMsgManager.AddNTMsgClient<NTMS_BuildComponentLinkInvalid>(NetworkBuildComponentManager.OnNTMS_BuildComponentLinkInvalid);
        NetworkMsgManager.AddNTMsgClient<NTMS_BuildComponentBedUnlinkNpcOnSlot>(NetworkBuildComponentManager.OnNTMS_BuildComponentBedUnlinkNpcOnSlot);
        NetworkMsgManager.AddNTMsgClient<NTMS_BuildComponentBedChangeType>(NetworkBuildComponentManager.OnNTMS_BuildComponentBedChangeType);

        // NTMS_BuildComponentPowerSwitchSetUpdateState is bound to
        // OnNTMS_BuildComponentPowerSwitchUpdateState.
        NetworkMsgManager.AddNTMsgClient<NTMS_BuildComponentPowerSwitchSetUpdateState>(NetworkBuildComponentManager.OnNTMS_BuildComponentPowerSwitchUpdateState);

        // Resource scanner messages. The set-state message is bound to
        // OnNTMS_BuildComponentMineralResourceSensorSetStateUpdate, not to a handler with
        // ResourceScanner in its name.
        NetworkMsgManager.AddNTMsgClient<NTMS_BuildComponentResourceScannerUpdate>(NetworkBuildComponentManager.OnNTMS_BuildComponentResourceScannerUpdate);
        NetworkMsgManager.AddNTMsgClient<NTMS_BuildComponentResourceScannerSetStateUpdate>(NetworkBuildComponentManager.OnNTMS_BuildComponentMineralResourceSensorSetStateUpdate);

        NetworkMsgManager.AddNTMsgClient<NTMS_BuildComponentDeepDrillingChangeItemCount>(NetworkBuildComponentManager.OnNTMS_BuildComponentDeepDrillingChangeItemCount);

        // NTMS_BuildComponentArtillerySetSettingsServer is bound to
        // OnNTMS_BuildComponentArtillerySetSettings. The other artillery messages keep matching
        // names.
        NetworkMsgManager.AddNTMsgClient<NTMS_BuildComponentArtillerySetSettingsServer>(NetworkBuildComponentManager.OnNTMS_BuildComponentArtillerySetSettings);
        NetworkMsgManager.AddNTMsgClient<NTMS_BuildComponentArtilleryChangeOrientation>(NetworkBuildComponentManager.OnNTMS_BuildComponentArtilleryChangeOrientation);
        NetworkMsgManager.AddNTMsgClient<NTMS_BuildComponentArtilleryStartUsing>(NetworkBuildComponentManager.OnNTMS_BuildComponentArtilleryStartUsing);
        NetworkMsgManager.AddNTMsgClient<NTMS_BuildComponentArtilleryChangeAmmo>(NetworkBuildComponentManager.OnNTMS_BuildComponentArtilleryChangeAmmo);

        // Turret target and state changes from the host.
        NetworkMsgManager.AddNTMsgClient<NTMS_BuildComponentTurretSetTarget>(NetworkBuildComponentManager.OnNTMS_BuildComponentTurretSetTarget);
        NetworkMsgManager.AddNTMsgClient<NTMS_BuildComponentTurretSetState>(NetworkBuildComponentManager.OnNTMS_BuildComponentTurretSetState);

        // NTMS_BuildComponentAnimalCageUpdate is bound to OnNTMS_BuildComponentAnimalUpdate.
        NetworkMsgManager.AddNTMsgClient<NTMS_BuildComponentAnimalCageUpdate>(NetworkBuildComponentManager.OnNTMS_BuildComponentAnimalUpdate);

        NetworkMsgManager.AddNTMsgClient<NTMS_BuildComponentGraveBuryCreature>(NetworkBuildComponentManager.OnNTMS_BuildComponentGraveBuryCreature);

        NetworkMsgManager.AddNTMsgClient<NTMS_BuildComponentDoorTPNL>(NetworkBuildComponentManager.OnNTMS_BuildComponentDoorTPNL);

        NetworkMsgManager.AddNTMsgClient<NTMS_BuildComponentLightningProtectorSetState>(NetworkBuildComponentManager.OnNTMS_BuildComponentLightningProtectorSetState);

        NetworkMsgManager.AddNTMsgClient<NTMS_BuildComponentTestTargetChangeMaterial>(NetworkBuildComponentManager.OnNTMS_BuildComponentTestTargetChangeMaterial);

        NetworkMsgManager.AddNTMsgClient<NTMS_BuildComponentSprinklerUpdate>(NetworkBuildComponentManager.OnNTMS_BuildComponentSprinklerUpdate);

        // Reactor messages cover component connection, reactor state, fuel rods, sync, core and
        // per-component state, each as its own type.
        NetworkMsgManager.AddNTMsgClient<NTMS_BuildComponentReactorComponentConnect>(NetworkBuildComponentManager.OnNTMS_BuildComponentReactorComponentConnect);
        NetworkMsgManager.AddNTMsgClient<NTMS_BuildComponentReactorReactorStateUpdate>(NetworkBuildComponentManager.OnNTMS_BuildComponentReactorReactorStateUpdate);
        NetworkMsgManager.AddNTMsgClient<NTMS_BuildComponentReactorFuelRodUpdate>(NetworkBuildComponentManager.OnNTMS_BuildComponentReactorFuelRodUpdate);
        NetworkMsgManager.AddNTMsgClient<NTMS_BuildComponentReactorSyncUpdate>(NetworkBuildComponentManager.OnNTMS_BuildComponentReactorSyncUpdate);
        NetworkMsgManager.AddNTMsgClient<NTMS_BuildComponentReactorCoreUpdate>(NetworkBuildComponentManager.OnNTMS_BuildComponentReactorCoreUpdate);
        NetworkMsgManager.AddNTMsgClient<NTMS_BuildComponentReactorComponentSetStateUpdate>(NetworkBuildComponentManager.OnNTMS_BuildComponentReactorComponentSetStateUpdate);

        NetworkMsgManager.AddNTMsgClient<NTMS_BuildComponentDisposalDestroyItem>(NetworkBuildComponentManager.OnNTMS_BuildComponentDisposalDestroyItem);

        // Entertainment updates, NPC linking and blocking, followed by the space program update.
        NetworkMsgManager.AddNTMsgClient<NTMS_BuildComponentEntertainmentUpdateAny>(NetworkBuildComponentManager.OnNTMS_BuildComponentEntertainmentUpdateAny);
        NetworkMsgManager.AddNTMsgClient<NTMS_BuildComponentEntertainmentLinkNpc>(NetworkBuildComponentManager.OnNTMS_BuildComponentEntertainmentLinkNpc);
        NetworkMsgManager.AddNTMsgClient<NTMS_BuildComponentEntertainmentSetBlocked>(NetworkBuildComponentManager.OnNTMS_BuildComponentEntertainmentSetBlocked);
        NetworkMsgManager.AddNTMsgClient<NTMS_BuildComponentSpaceProgramUpdate>(NetworkBuildComponentManager.OnNTMS_BuildComponentSpaceProgramUpdate);

        // A general invalid-action reply for build component requests. It is separate from the
        // craft and resource-burn invalid messages above.
        NetworkMsgManager.AddNTMsgClient<NTMS_BuildComponentActionInValid>(NetworkBuildComponentManager.OnNTMS_BuildComponentActionInValid);

        // Vegetation, fire and volcano messages use the NetworkTerrainVegetationManager name.
        // NTMS_TerrainPlantSpawn is bound to OnNTMS_TerrainSpawnPlant.
        NetworkMsgManager.AddNTMsgClient<NTMS_TerrainPlantSpawn>(NetworkTerrainVegetationManager.OnNTMS_TerrainSpawnPlant);
        NetworkMsgManager.AddNTMsgClient<NTMS_TerrainPlantsBurnedSpawn>(NetworkTerrainVegetationManager.OnNTMS_TerrainPlantsBurnedSpawn);
        NetworkMsgManager.AddNTMsgClient<NTMS_TerrainPlantsRecover>(NetworkTerrainVegetationManager.OnNTMS_TerrainPlantsRecover);
        NetworkMsgManager.AddNTMsgClient<NTMS_TerrainTreeSpawn>(NetworkTerrainVegetationManager.OnNTMS_TerrainTreeSpawn);
        NetworkMsgManager.AddNTMsgClient<NTMS_TerrainRockSpawn>(NetworkTerrainVegetationManager.OnNTMS_TerrainRockSpawn);
        NetworkMsgManager.AddNTMsgClient<NTMS_FireBlocksUpdate>(NetworkTerrainVegetationManager.OnNTMS_FireBlocksUpdate);
        NetworkMsgManager.AddNTMsgClient<NTMS_FireBlockRemove>(NetworkTerrainVegetationManager.OnNTMS_FireBlockRemove);
        NetworkMsgManager.AddNTMsgClient<NTMS_FireBlockExtinguish>(NetworkTerrainVegetationManager.OnNTMS_FireBlockExtinguish);
        NetworkMsgManager.AddNTMsgClient<NTMS_EnvironmentSpawnVolcanoChunk>(NetworkTerrainVegetationManager.OnNTMS_EnvironmentSpawnVolcanoChunk);
        // Mineral resource count changes go to the terrain mineral resource manager field.
        NetworkMsgManager.AddNTMsgClient<NTMS_TerrainMineralResourceChangeCount>(NetworkTerrainMineralResourceManager.OnNTMS_TerrainMineralResourceChangeCount);
        // Destroy messages: NTMS_BUILDSTRUCTURE_Destroy goes to ...DestroyByNTIdentidyIDs and the
        // S variant goes to ...WithSkill. The E variant and the two identity-ID messages keep
        // handler names that match their types.
        NetworkMsgManager.AddNTMsgClient<NTMS_BUILDSTRUCTURE_Destroy>(NetworkDestroyManager.OnNTMS_BUILDSTRUCTURE_DestroyByNTIdentidyIDs);
        NetworkMsgManager.AddNTMsgClient<NTMS_BUILDSTRUCTURE_DestroyS>(NetworkDestroyManager.OnNTMS_BUILDSTRUCTURE_DestroyByNTIdentidyIDsWithSkill);
        NetworkMsgManager.AddNTMsgClient<NTMS_BUILDSTRUCTURE_DestroyE>(NetworkDestroyManager.OnNTMS_BUILDSTRUCTURE_DestroyE);
        NetworkMsgManager.AddNTMsgClient<NTMS_DestroyByNTIdentidyIDs>(NetworkDestroyManager.OnNTMS_DestroyByNTIdentidyIDs);
        NetworkMsgManager.AddNTMsgClient<NTMS_DestroyByNTIdendtityIDNpcSkill>(NetworkDestroyManager.OnNTMS_DestroyByNTIdendtityIDNpcSkill);

        // Power system battery and state updates.
        NetworkMsgManager.AddNTMsgClient<NTMS_PowerSystemBatteriesUpdate>(NetworkPowerSystemManager.OnNTMS_PowerSystemBatteriesUpdate);
        NetworkMsgManager.AddNTMsgClient<NTMS_PowerSystemStateChanges>(NetworkPowerSystemManager.OnNTMS_PowerSystemStateChanges);

        // Weather messages use the NetworkWeatherManager name, with no field in this class.
        NetworkMsgManager.AddNTMsgClient<NTMS_WeatherUpdateWeatherChangeEntries>(NetworkWeatherManager.OnNTMS_WeatherUpdateWeatherChangeEntries);
        NetworkMsgManager.AddNTMsgClient<NTMS_WeatherChange>(NetworkWeatherManager.OnNTMS_WeatherChange);
        NetworkMsgManager.AddNTMsgClient<NTMS_WeatherUpdate>(NetworkWeatherManager.OnNTMS_WeatherUpdate);

        // Combat spawns: artillery projectiles, rockets, throws and explosions, plus flamethrower
        // stop, radiation shock and projectile stay.
        NetworkMsgManager.AddNTMsgClient<NTMS_CombatSpawnArtilleryProjectile>(NetworkCombatManager.OnNTMS_CombatSpawnArtilleryProjectile);
        NetworkMsgManager.AddNTMsgClient<NTMS_CombatSpawnRocket>(NetworkCombatManager.OnNTMS_CombatSpawnRocket);
        NetworkMsgManager.AddNTMsgClient<NTMS_CombatSpawnThrow>(NetworkCombatManager.OnNTMS_CombatSpawnThrow);
        NetworkMsgManager.AddNTMsgClient<NTMS_CombatSpawnExplosion>(NetworkCombatManager.OnNTMS_CombatSpawnExplosion);
        NetworkMsgManager.AddNTMsgClient<NTMS_CombatStopFlamethrower>(NetworkCombatManager.OnNTMS_CombatStopFlamethrower);
        NetworkMsgManager.AddNTMsgClient<NTMS_RadiationShock>(NetworkCombatManager.OnNTMS_RadiationShock);
        NetworkMsgManager.AddNTMsgClient<NTMS_CombatPOProjectileStay>(NetworkCombatManager.OnNTMS_CombatPOProjectileStay);

        // Animal herd spawning and herd sleep/state updates go through the NetworkAISpawnManager
        // name.
        NetworkMsgManager.AddNTMsgClient<NTMS_AIAnimalHerdSpawn>(NetworkAISpawnManager.OnNTMS_AIAnimalHerdSpawn);
        NetworkMsgManager.AddNTMsgClient<NTMS_AIAnimalHerdUpdateSleepMode>(NetworkAISpawnManager.OnNTMS_AIAnimalHerdUpdateSleepMode);
        NetworkMsgManager.AddNTMsgClient<NTMS_AIAnimalHerdUpdateState>(NetworkAISpawnManager.OnNTMS_AIAnimalHerdUpdateState);

        // Single-animal, nest, defend, quest, attack, carrion and pet spawns or updates.
        NetworkMsgManager.AddNTMsgClient<NTMS_AISpawnAnimal>(NetworkAISpawnManager.OnNTMS_AISpawnAnimal);
        NetworkMsgManager.AddNTMsgClient<NTMS_AIDismantelAnimalStatic>(NetworkAISpawnManager.OnNTMS_AIDismantelAnimalStatic);
        NetworkMsgManager.AddNTMsgClient<NTMS_AISpawnAnimalNest>(NetworkAISpawnManager.OnNTMS_AISpawnAnimalNest);
        NetworkMsgManager.AddNTMsgClient<NTMS_AISpawnAnimalForNest>(NetworkAISpawnManager.OnNTMS_AISpawnAnimalForNest);
        NetworkMsgManager.AddNTMsgClient<NTMS_AISpawnAnimalDefend>(NetworkAISpawnManager.OnNTMS_AISpawnAnimalDefend);
        NetworkMsgManager.AddNTMsgClient<NTMS_AISpawnAnimalQuest>(NetworkAISpawnManager.OnNTMS_AISpawnAnimalQuest);
        NetworkMsgManager.AddNTMsgClient<NTMS_AISpawnAnimalAttack>(NetworkAISpawnManager.OnNTMS_AISpawnAnimalAttack);
        NetworkMsgManager.AddNTMsgClient<NTMS_AISpawnAnimalCarrion>(NetworkAISpawnManager.OnNTMS_AISpawnAnimalCarrion);
        NetworkMsgManager.AddNTMsgClient<NTMS_AIUpdateAnimalCarrion>(NetworkAISpawnManager.OnNTMS_AIUpdateAnimalCarrion);
        NetworkMsgManager.AddNTMsgClient<NTMS_AIUpdateAnimalPet>(NetworkAISpawnManager.OnNTMS_AIUpdateAnimalPet);

        // Animal group lifecycle: spawn, update and destroy.
        NetworkMsgManager.AddNTMsgClient<NTMS_AISpawnAnimalGroup>(NetworkAISpawnManager.OnNTMS_AISpawnAnimalGroup);
        NetworkMsgManager.AddNTMsgClient<NTMS_AIUpdateAnimalGroup>(NetworkAISpawnManager.OnNTMS_AIUpdateAnimalGroup);
        NetworkMsgManager.AddNTMsgClient<NTMS_AIDestroyGroup>(NetworkAISpawnManager.OnNTMS_AIDestroyGroup);

        // NPC spawning, groups turning hostile, attacks, ownership changes, buying and selling,
        // and prisons.
        NetworkMsgManager.AddNTMsgClient<NTMS_AISpawnNpc>(NetworkAISpawnManager.OnNTMS_AISpawnNpc);
        NetworkMsgManager.AddNTMsgClient<NTMS_AISpawnNpcGroup>(NetworkAISpawnManager.OnNTMS_AISpawnNpcGroup);
        NetworkMsgManager.AddNTMsgClient<NTMS_AINpcGroupTurnHostile>(NetworkAISpawnManager.OnNTMS_AINpcGroupTurnHostile);
        NetworkMsgManager.AddNTMsgClient<NTMS_AISpawnNpcAttack>(NetworkAISpawnManager.OnNTMS_AISpawnNpcAttack);
        NetworkMsgManager.AddNTMsgClient<NTMS_AINpcAttackUpdate>(NetworkAISpawnManager.OnNTMS_AINpcAttackUpdate);
        NetworkMsgManager.AddNTMsgClient<NTMS_AIConvertNpcGroupToNpcAttack>(NetworkAISpawnManager.OnNTMS_AIConvertNpcGroupToNpcAttack);
        NetworkMsgManager.AddNTMsgClient<NTMS_AIReAssignNpcsOwner>(NetworkAISpawnManager.OnNTMS_AIReAssignNpcsOwner);
        NetworkMsgManager.AddNTMsgClient<NTMS_AIBuyNpcs>(NetworkAISpawnManager.OnNTMS_AIBuyNpcs);
        NetworkMsgManager.AddNTMsgClient<NTMS_AISellNpcs>(NetworkAISpawnManager.OnNTMS_AISellNpcs);
        NetworkMsgManager.AddNTMsgClient<NTMS_AIPrisonNpc>(NetworkAISpawnManager.OnNTMS_AIPrisonNpc);
        NetworkMsgManager.AddNTMsgClient<NTMS_AIPrisonEvent>(NetworkAISpawnManager.OnNTMS_AIPrisonEvent);
        NetworkMsgManager.AddNTMsgClient<NTMS_AIPrisonInteraction>(NetworkAISpawnManager.OnNTMS_AIPrisonInteraction);
        NetworkMsgManager.AddNTMsgClient<NTMS_AIPrisonNpcPrisonerControllerUpdate>(NetworkAISpawnManager.OnNTMS_AIPrisonNpcPrisonerControllerUpdate);

        // Taming: the tamed creature, owner link, interaction, cage, commands and lure
        // notifications.
        NetworkMsgManager.AddNTMsgClient<NTMS_AITameCreature>(NetworkAISpawnManager.OnNTMS_AITameCreature);
        NetworkMsgManager.AddNTMsgClient<NTMS_AITameCreatureUpdate>(NetworkAISpawnManager.OnNTMS_AITameCreatureUpdate);
        NetworkMsgManager.AddNTMsgClient<NTMS_AITameLinkOwner>(NetworkAISpawnManager.OnNTMS_AITameLinkOwner);
        NetworkMsgManager.AddNTMsgClient<NTMS_AITameInteraction>(NetworkAISpawnManager.OnNTMS_AITameInteraction);
        NetworkMsgManager.AddNTMsgClient<NTMS_AITameCageUpdate>(NetworkAISpawnManager.OnNTMS_AITameCageUpdate);
        NetworkMsgManager.AddNTMsgClient<NTMS_AITameAnimalCommand>(NetworkAISpawnManager.OnNTMS_AITameAnimalCommand);
        NetworkMsgManager.AddNTMsgClient<NTMS_AITameLureNotification>(NetworkAISpawnManager.OnNTMS_AITameLureNotification);

        // Creature despawn, attack-state, evolve and radio updates are handled by the spawn
        // manager as well.
        NetworkMsgManager.AddNTMsgClient<NTMS_AIDespawnCreatures>(NetworkAISpawnManager.OnNTMS_AIDespawnCreatures);

        NetworkMsgManager.AddNTMsgClient<NTMS_AINpcGroupAttackStateUpdate>(NetworkAISpawnManager.OnNTMS_AINpcGroupAttackStateUpdate);
        NetworkMsgManager.AddNTMsgClient<NTMS_AIControllersEvolveUpdate>(NetworkAISpawnManager.OnNTMS_AIControllersEvolveUpdate);
        NetworkMsgManager.AddNTMsgClient<NTMS_AIRadioMessageUpdate>(NetworkAISpawnManager.OnNTMS_AIRadioMessageUpdate);

        // Every AI event message, from lightning strikes through quests to game over and the end
        // events, goes to the NetworkAIEventManager name.
        NetworkMsgManager.AddNTMsgClient<NTMS_AIEventRemove>(NetworkAIEventManager.OnNTMS_AIEventRemove);
        NetworkMsgManager.AddNTMsgClient<NTMS_AIEventLightingStrike>(NetworkAIEventManager.OnNTMS_AIEventLightingStrike);
        NetworkMsgManager.AddNTMsgClient<NTMS_AIEventEnvironment>(NetworkAIEventManager.OnNTMS_AIEventEnvironment);
        NetworkMsgManager.AddNTMsgClient<NTMS_AIEventColonistRequest>(NetworkAIEventManager.OnNTMS_AIEventColonistRequest);
        NetworkMsgManager.AddNTMsgClient<NTMS_AIEventColonistBreakDown>(NetworkAIEventManager.OnNTMS_AIEventColonistBreakDown);
        NetworkMsgManager.AddNTMsgClient<NTMS_AIEventNpcPlayerGroup>(NetworkAIEventManager.OnNTMS_AIEventNpcPlayerGroup);
        NetworkMsgManager.AddNTMsgClient<NTMS_AIEventAnimalHerdAttack>(NetworkAIEventManager.OnNTMS_AIEventAnimalHerdAttack);
        NetworkMsgManager.AddNTMsgClient<NTMS_AIEventAnimalCarrionAttack>(NetworkAIEventManager.OnNTMS_AIEventAnimalCarrionAttack);
        NetworkMsgManager.AddNTMsgClient<NTMS_AIEventAnimalGroup>(NetworkAIEventManager.OnNTMS_AIEventAnimalGroup);
        NetworkMsgManager.AddNTMsgClient<NTMS_AIEventAnimalCage>(NetworkAIEventManager.OnNTMS_AIEventAnimalCage);
        NetworkMsgManager.AddNTMsgClient<NTMS_AIEventAnimalAttack>(NetworkAIEventManager.OnNTMS_AIEventAnimalAttack);
        NetworkMsgManager.AddNTMsgClient<NTMS_AIEventAnimalDefend>(NetworkAIEventManager.OnNTMS_AIEventAnimalDefend);
        NetworkMsgManager.AddNTMsgClient<NTMS_AIEventEnemyAttackPrepare>(NetworkAIEventManager.OnNTMS_AIEventEnemyAttackPrepare);
        NetworkMsgManager.AddNTMsgClient<NTMS_AIEventEnemyAttack>(NetworkAIEventManager.OnNTMS_AIEventEnemyAttack);
        NetworkMsgManager.AddNTMsgClient<NTMS_AIEventAnimalNest>(NetworkAIEventManager.OnNTMS_AIEventAnimalNest);
        NetworkMsgManager.AddNTMsgClient<NTMS_AIEventAnimalNestAttack>(NetworkAIEventManager.OnNTMS_AIEventAnimalNestAttack);
        NetworkMsgManager.AddNTMsgClient<NTMS_AIEventAnimalNestDefend>(NetworkAIEventManager.OnNTMS_AIEventAnimalNestDefend);
        NetworkMsgManager.AddNTMsgClient<NTMS_AIEventAnimalNestAttackFinal>(NetworkAIEventManager.OnNTMS_AIEventAnimalNestAttackFinal);
        NetworkMsgManager.AddNTMsgClient<NTMS_AIEventGameOver>(NetworkAIEventManager.OnNTMS_AIEventGameOver);
        NetworkMsgManager.AddNTMsgClient<NTMS_AIEventDefault>(NetworkAIEventManager.OnNTMS_AIEventDefault);
        NetworkMsgManager.AddNTMsgClient<NTMS_AIEventInteraction>(NetworkAIEventManager.OnNTMS_AIEventInteraction);
        NetworkMsgManager.AddNTMsgClient<NTMS_AIEventInteractionAction>(NetworkAIEventManager.OnNTMS_AIEventInteractionAction);
        NetworkMsgManager.AddNTMsgClient<NTMS_AIEventRelationShip>(NetworkAIEventManager.OnNTMS_AIEventRelationShip);
        NetworkMsgManager.AddNTMsgClient<NTMS_AIEventPrisoner>(NetworkAIEventManager.OnNTMS_AIEventPrisoner);
        NetworkMsgManager.AddNTMsgClient<NTMS_AIEventTameCreature>(NetworkAIEventManager.OnNTMS_AIEventTameCreature);
        NetworkMsgManager.AddNTMsgClient<NTMS_AIEventTradeActionFromServer>(NetworkAIEventManager.OnNTMS_AIEventTradeActionFromServer);
        NetworkMsgManager.AddNTMsgClient<NTMS_AIEventPlayerTradeActionFromServer>(NetworkAIEventManager.OnNTMS_AIEventPlayerTradeActionFromServer);
        NetworkMsgManager.AddNTMsgClient<NTMS_AIEventPlayerTrade>(NetworkAIEventManager.OnNTMS_AIEventPlayerTrade);
        NetworkMsgManager.AddNTMsgClient<NTMS_AIEventQuest>(NetworkAIEventManager.OnNTMS_AIEventQuest);
        NetworkMsgManager.AddNTMsgClient<NTMS_AIEventQuestSelect>(NetworkAIEventManager.OnNTMS_AIEventQuestSelect);
        NetworkMsgManager.AddNTMsgClient<NTMS_AIEventQuestUpdate>(NetworkAIEventManager.OnNTMS_AIEventQuestUpdate);
        NetworkMsgManager.AddNTMsgClient<NTMS_AIEventQuestCompleteState>(NetworkAIEventManager.OnNTMS_AIEventQuestCompleteState);
        NetworkMsgManager.AddNTMsgClient<NTMS_AIEventQuestComplete>(NetworkAIEventManager.OnNTMS_AIEventQuestComplete);
        NetworkMsgManager.AddNTMsgClient<NTMS_AIEventEndEvent>(NetworkAIEventManager.OnNTMS_AIEventEndEvent);
        NetworkMsgManager.AddNTMsgClient<NTMS_AIEventEndEventUpdate>(NetworkAIEventManager.OnNTMS_AIEventEndEventUpdate);
        NetworkMsgManager.AddNTMsgClient<NTMS_AIEventDemoEndEventUpdate>(NetworkAIEventManager.OnNTMS_AIEventDemoEndEventUpdate);

        // Difficulty, peace mode and the control ping are handled through the
        // NetworkSettingsManager name. They are the last registrations.
        NetworkMsgManager.AddNTMsgClient<NTMS_AISettingsChangeDifficulty>(NetworkSettingsManager.OnNTMS_AISettingsChangeDifficulty);
        NetworkMsgManager.AddNTMsgClient<NTMS_AISettingsChangePeaceMode>(NetworkSettingsManager.OnNTMS_AISettingsChangePeaceMode);
        NetworkMsgManager.AddNTMsgClient<NTMS_AIMPControlPing>(NetworkSettingsManager.OnNTMS_AIMPControlPing);
    }

    #endregion

    #region Test

    /// <summary>
    /// Builds a server-to-client NTMS_Test carrying the given time, ID and value and broadcasts it
    /// with SendMsgToAllClients. Every other sender in this class uses SendMsgToHost instead. The
    /// receiving side is OnNTMS_Test.
    /// </summary>
    public void SendTest(int id, long time, bool value)
    {
        NTMS_Test msg_out = new NTMS_Test()
        {
            NTTime = time,
            ID = id,
            Value = value
        };

        // Reliable channel, so the test message is not sent on the path used for movement.
        NetworkMsgManager.SendMsgToAllClients(msg_out, NTSettings.CHANNEL_RELIABLE);
    }

    /// <summary>
    /// Treats ntMsg.ID as a network identity and looks up the Creature for it through
    /// NTIdentityManager. It then asks Creature for that creature's attribute controller and hands
    /// the whole message to TestClient.
    /// </summary>
    public void OnNTMS_Test(NTMS_Test ntMsg, NTMsgInfo msgInfo)
    {
        // Logs the incoming message's info before acting on it, as the protocol handlers in this
        // class do.
        NetworkMsgManager.PrintMsgLogClient(msgInfo);

        CreatureAttributeController contr = Creature.TryGetCreatureAttributeController(NTIdentityManager.GetObjectAs<Creature>(ntMsg.ID));

        contr.TestClient(ntMsg);
    }

    #endregion

    #region Reset

    /// <summary>
    /// Drops the Unity client reference and resets the client pool and the sequenced controller.
    /// The manager references from Init and the testIndex counter are kept, so the next load-data
    /// request continues from the last index.
    /// </summary>
    public void ResetToNull()
    {
        NetworkClient = null;

        // The pool is reset in place rather than replaced, so code holding a reference to
        // NTClientPool keeps the same object.
        NTClientPool.ResetToNull();
        

        NTSequenzedControllerGeneral.ResetToNull();
    }

    /// <summary>
    /// A lighter reset than ResetToNull: only the sequenced controller is cleared. The network
    /// client and the client pool stay intact, so the connection and the client list survive a game
    /// reset.
    /// </summary>
    public void ResetGame()
    {
        
        NTSequenzedControllerGeneral.ResetToNull();

    }

    #endregion

    #region ReadyState

    /// <summary>
    /// Converts the main player's current state with NTS_NTPlayerMovement.ConvertFrom and sends it
    /// to the host. The unreliable channel means a message may be dropped, and nothing here resends
    /// it.
    /// </summary>
    public void SendPlayerData()
    {
        NetworkMsgManager.SendMsgToHost(
            new NTMC_NTPlayerUpdateMovement() { NTS_NTPlayerMovement = NTS_NTPlayerMovement.ConvertFrom(MainManager.MainPlayer) },
            NTSettings.CHANNEL_UNRELIABLE
            );
    }

    /// <summary>
    /// Toggles the local client's create-ready request. In single player it calls the load manager
    /// directly and shows the panel, with no message sent. In multiplayer it computes the new
    /// status, marks a change as pending and asks the host. For example, UNREADY requests
    /// READY_CREATE and READY_CREATE requests UNREADY. A status of READY_LOAD or READY_NETWORK also
    /// requests READY_CREATE, because only READY_CREATE counts as on.
    /// </summary>
    public void ChangeCreateReadyState()
    {
        if (NTSettings.IsSinglePlayer())
        {
            // Single player has no host round trip, so the load manager is told straight away. It
            // is reached through MainManager rather than the injected field.
            MainManager.NetworkMainManager.NetworkMainLoadManager.ChangeReadyCreateSinglePlayer();

            // The panel is given the ready mode, not the new status, so it is shown the same way
            // whether the player turned ready on or off.
            MainManager.UIManager.UINetworkReadyInfoPanelScript.SetActive(NTClient.STATUS_READY.READY_CREATE);
            return;
        }

        // While a request is pending, further toggles are dropped rather than queued. This class
        // never clears the flag, so it stays set until other code clears it.
        if (NTClientPool.MainNTClient.StatusReadyChangeWaiting)
        {
            return;
        }

        // The new status is derived from the current one but is not written back to StatusReady
        // here. StatusReady keeps its old value until it is changed elsewhere.
        NTClient.STATUS_READY statReadyNew = NTClientPool.MainNTClient.StatusReady == NTClient.STATUS_READY.READY_CREATE
            ? NTClient.STATUS_READY.UNREADY
            : NTClient.STATUS_READY.READY_CREATE;

        // The flag is set before the send, so a second click in the same frame already sees the
        // request as pending.
        NTClientPool.MainNTClient.StatusReadyChangeWaiting = true;

        NetworkMsgManager.SendMsgToHost(
            new NTMC_NTClientStatusReadyChange() { StatusReady = statReadyNew },
            NTSettings.CHANNEL_RELIABLE);

        MainManager.UIManager.UINetworkReadyInfoPanelScript.SetActive(NTClient.STATUS_READY.READY_CREATE);
    }

    /// <summary>
    /// Same pattern as ChangeCreateReadyState, using READY_LOAD. In single player the load
    /// manager's ChangeReadyLoadSinglePlayer runs directly. In multiplayer the request toggles
    /// between READY_LOAD and UNREADY, and a pending change blocks repeats.
    /// </summary>
    public void ChangeLoadReadyState()
    {
        if (NTSettings.IsSinglePlayer())
        {
            MainManager.NetworkMainManager.NetworkMainLoadManager.ChangeReadyLoadSinglePlayer();

            // As in the create case, the panel receives the mode, so the same call is made whether
            // ready was switched on or off.
            MainManager.UIManager.UINetworkReadyInfoPanelScript.SetActive(NTClient.STATUS_READY.READY_LOAD);
            return;
        }

        // Shares the single pending flag with the create and network toggles, so a pending create
        // request also blocks this one.
        if (NTClientPool.MainNTClient.StatusReadyChangeWaiting)
        {
            return;
        }

        // Example: StatusReady READY_LOAD gives UNREADY; UNREADY, READY_CREATE or READY_NETWORK
        // gives READY_LOAD.
        NTClient.STATUS_READY statReadyNew = NTClientPool.MainNTClient.StatusReady == NTClient.STATUS_READY.READY_LOAD
            ? NTClient.STATUS_READY.UNREADY
            : NTClient.STATUS_READY.READY_LOAD;

        // Marked pending before the request goes out, as in the other two toggles.
        NTClientPool.MainNTClient.StatusReadyChangeWaiting = true;

        NetworkMsgManager.SendMsgToHost(
            new NTMC_NTClientStatusReadyChange() { StatusReady = statReadyNew },
            NTSettings.CHANNEL_RELIABLE);

        MainManager.UIManager.UINetworkReadyInfoPanelScript.SetActive(NTClient.STATUS_READY.READY_LOAD);
    }
    /// <summary>
    /// Network readiness toggle. Unlike the create and load toggles, single player returns without
    /// calling anything or touching the panel. In multiplayer it follows the same pending-flag and
    /// request flow, switching between READY_NETWORK and UNREADY.
    /// </summary>
    public void ChangeNetworkReadyState()
    {
        if (NTSettings.IsSinglePlayer())
        {
            return;
        }

        if (NTClientPool.MainNTClient.StatusReadyChangeWaiting)
        {
            return;
        }

        // Only READY_NETWORK counts as on; every other status, including READY_CREATE and
        // READY_LOAD, requests READY_NETWORK.
        NTClient.STATUS_READY statReadyNew = NTClientPool.MainNTClient.StatusReady == NTClient.STATUS_READY.READY_NETWORK
            ? NTClient.STATUS_READY.UNREADY
            : NTClient.STATUS_READY.READY_NETWORK;

        NTClientPool.MainNTClient.StatusReadyChangeWaiting = true;

        NetworkMsgManager.SendMsgToHost(
            new NTMC_NTClientStatusReadyChange() { StatusReady = statReadyNew },
            NTSettings.CHANNEL_RELIABLE);

        // The panel update follows the send, and it is skipped entirely when the guard above
        // returns early.
        MainManager.UIManager.UINetworkReadyInfoPanelScript.SetActive(NTClient.STATUS_READY.READY_NETWORK);
    }


    #endregion

    #region SendData

    /// <summary>
    /// Counter sent with each load-data request. It starts at 0 for a new component, only
    /// SendNextLoadData advances it, and neither reset method clears it.
    /// </summary>
    int testIndex;

    /// <summary>
    /// Asks the host for the next piece of load data. It logs the counter, sends it, then
    /// increments it, so three calls send 0, 1 and 2. The reliable channel keeps these requests
    /// from being dropped.
    /// </summary>
    public void SendNextLoadData()
    {
        Log.Writeln("Send data to server: " + testIndex);

        NetworkMsgManager.SendMsgToHost(
            new NTMC_NTMLMClientLoadDataNext() { TestIndex = testIndex },
            NTSettings.CHANNEL_RELIABLE);

        // Incremented after the send, so the index in each message is the one that was logged just
        // before it.
        testIndex++;
    }

    /// <summary>
    /// Receives a large-data chunk (NTMS_LargeDataData), logs the index it carries, and passes its
    /// payload to the load manager's OnLoadDataReceive. The load manager is reached through
    /// MainManager rather than this class's injected field.
    /// </summary>
    public void OnNTMS_LoadDataData(NTMS_LargeDataData nts, NTMsgInfo msgInfo)
    {
        Log.Writeln("Got data client: " + nts.TestIndex); 

        MainManager.NetworkMainManager.NetworkMainLoadManager.OnLoadDataReceive(nts.NTS_LargeDataData);
    }

    //Chat

    public void SendChatMsg(string msg)
    {
        // Chat is dropped entirely, with no local echo, when no connection is up.
        if (NTSettings.IsAnyConnected() == false)
        {
            return;
        }

        // Adds the message to the local log panel first, so the sender sees their own line without
        // waiting for the host. The sender's name gets a rich-text colour tag in front of it;
        // names of received messages do not.
        MainManager.UIManager.UILogPanelScript.AddChatMsg("<color=#00AF08>" + NTClientPool.MainNTClient.Name, msg);

        // Only the message text is sent. The host is expected to supply the sender, because the
        // receive path looks the sender up by ntMsg.ClientID.
        NetworkMsgManager.SendMsgToHost(
            new NTMC_ChatMsg() { Msg = msg },
            NTSettings.CHANNEL_RELIABLE);
    }

    //Saving and Loading

    public void OnNTMS_NTMLMClientCreateStart(NTMS_NTMLMClientCreateStart ntMsg, NTMsgInfo msgInfo)
    {
        // Logs the message, then starts the client's world-creation protocol in the load manager.
        // The message content itself is not read.
        NetworkMsgManager.PrintMsgLogClient(msgInfo);

        MainManager.NetworkMainManager.NetworkMainLoadManager.StartCreateWorldProtocolClient();
    }

    /// <summary>
    /// Applies the load settings the host sent, then starts the client's load protocol. In order,
    /// it sets the identity ID for loading, the world name, the owner-ID mappers and the save file
    /// version, then prepares the large-data receiver from the header. Every setting is in place
    /// before StartLoadWorldProtocolClient is called.
    /// </summary>
    public void OnNTMS_NTMLMClientLoadStart(NTMS_NTMLMClientLoadStart ntMsg, NTMsgInfo msgInfo)
    {
        NetworkMsgManager.PrintMsgLogClient(msgInfo);

        // The identity ID comes from the host's load settings, so identities created on this
        // client line up with the host's.
        NTIdentityManager.SetNTIdentityID_LOAD(ntMsg.NTS_LoadNTSettings.NTIdentityID);

        TerrainMapManager.SetWorldNameFromLoadStart(ntMsg.NTS_LoadNTSettings.WorldName);

        NTSettings.InitLoadOwnerIDMappers(ntMsg.NTS_LoadOwnerIDMappers);

        // CurrentSaveFileVersion is not declared in this class; it resolves through the static
        // imports at the top. The version string from the host is converted before it is stored.
        CurrentSaveFileVersion = Settings.ConvertVersionStr(ntMsg.SaveFileVersion);

        // The receiver is set up from the header before the protocol starts, so later
        // NTMS_LargeDataData chunks handled by OnNTMS_LoadDataData have a configured receiver.
        MainManager.NetworkMainManager.NetworkMainLoadManager.NTLargeDataControllerLoad.SetUpReceiver(ntMsg.NTS_LargeDataHead);

        MainManager.NetworkMainManager.NetworkMainLoadManager.StartLoadWorldProtocolClient();
    }

    /// <summary>
    /// Overwrites the main client's world-create state with the value from the host. Whatever state
    /// arrives last is the one kept, with no ordering check.
    /// </summary>
    public void OnNTMS_NTMLMClientCreateStateChange(NTMS_NTMLMClientCreateStateChange ntMsg, NTMsgInfo msgInfo)
    {
        NetworkMsgManager.PrintMsgLogClient(msgInfo);

        NTClientPool.MainNTClient.ClientWorldCreateState = ntMsg.ClientCreateState;
    }

    /// <summary>
    /// Same as the create variant, but for the world-load state field.
    /// </summary>
    public void OnNTMS_NTMLMClientLoadStateChange(NTMS_NTMLMClientLoadStateChange ntMsg, NTMsgInfo msgInfo)
    {
        NetworkMsgManager.PrintMsgLogClient(msgInfo);

        NTClientPool.MainNTClient.ClientWorldLoadState = ntMsg.ClientLoadState;
    }

    //server controll

    public void OnNTMS_NTPlayerUpdateMovement(NTMS_NTPlayerUpdateMovement ntMsg, NTMsgInfo msgInfo)
    {
        // Forwards the movement payload to the player manager, reached through MainManager; this
        // class holds no field for it.
        MainManager.NetworkMainManager.NetworkPlayerManager.UpdateNTPlayerMovement(ntMsg.NTS_NTPlayerMovement);
    }
    /// <summary>
    /// Looks up the sending client by the ID in the message. The chat line is added only when that
    /// client is found in the pool; a message with an unknown ID is dropped silently.
    /// </summary>
    public void OnNTMS_ChatMsg(NTMS_ChatMsg ntMsg, NTMsgInfo msgInfo)
    {
        NTClient client = NTClientPool.GetClientByID(ntMsg.ClientID);

        if (client != null)
        {
            // The name is shown without the colour tag that SendChatMsg adds to the local echo.
            MainManager.UIManager.UILogPanelScript.AddChatMsg(client.Name, ntMsg.Msg);
        }
    }
    #endregion
}
