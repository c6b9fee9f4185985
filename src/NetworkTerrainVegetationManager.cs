/*
 * Relays terrain and environment changes decided on the host to the remote clients. These are
 * plant spawns, burned and recovered plants, tree and rock spawns, fire block updates, removals
 * and extinguishing, and volcano chunks. Each Send...Server method wraps a payload in its NTMS
 * message, stamps it with a fresh sequence ID and sends it to every client except the main one. On
 * a receiving client each OnNTMS_ handler passes the message, its sequence ID and a matching
 * ...Action callback to the client's sequenced controller, and that callback applies the change.
 * Init must run first, since every send and handler reads the static references it sets.
 */
using System.Collections.Generic;

public static class NetworkTerrainVegetationManager
{
    public static NetworkMainServer NetworkMainServer;
    public static NetworkMainClient NetworkMainClient;
    public static NetworkMsgManager NetworkMsgManager;

    /// <summary>
    /// Until this runs, every Send method fails with a NullReferenceException on NetworkMsgManager,
    /// and every OnNTMS_ handler fails the same way on NetworkMainClient.
    /// </summary>
    public static void Init(NetworkMainServer networkMainServer, NetworkMainClient networkMainClient, NetworkMsgManager networkMsgManager)
    {
        NetworkMainServer = networkMainServer;
        NetworkMainClient = networkMainClient;
        NetworkMsgManager = networkMsgManager;
    }

    #region Plants

    #region Input

    #region SpawnPlant

    #region CreateNTS

    #endregion

    #region Send Server Client

    /// <summary>
    /// The payload goes into the message field NTS_TerrainPlantSeed. The sequence ID is taken
    /// before sending so the receiving client can hand the ID and the message together to its
    /// sequenced controller.
    /// </summary>
    public static void SendTerrainPlantSpawnServer(NTS_TerrainPlantSpawn nts)
    {
        NTMS_TerrainPlantSpawn ntms = new NTMS_TerrainPlantSpawn();
        ntms.NTS_TerrainPlantSeed = nts;
        ntms.SequenzID = NTSequenzedControllerGeneral.CreateSequenzID();

        NetworkMsgManager.SendMsgToAllClientsExceptMain(ntms);
    }

    #endregion

    #region OnNTMS

    /// <summary>
    /// Runs on a receiving client. The spawn is not applied here; it is passed with its sequence ID
    /// to the client's sequenced controller, with OnNTMS_TerrainPlantSpawnAction as the callback
    /// that applies it.
    /// </summary>
    public static void OnNTMS_TerrainSpawnPlant(NTMS_TerrainPlantSpawn ntMsg, NTMsgInfo msgInfo)
    {
        NetworkMainClient.NTSequenzedControllerGeneral.Execute(ntMsg.SequenzID, ntMsg, msgInfo, OnNTMS_TerrainPlantSpawnAction);
    }

    /// <summary>
    /// The cast holds only because OnNTMS_TerrainSpawnPlant registers this callback for
    /// NTMS_TerrainPlantSpawn messages, so any other message type passed here throws
    /// InvalidCastException.
    /// </summary>
    public static void OnNTMS_TerrainPlantSpawnAction(NTMessageBase msg, NTMsgInfo msgInfo)
    {
        NTMS_TerrainPlantSpawn ntMsg = (NTMS_TerrainPlantSpawn)msg;

        // The spawn is applied through the instance reached from MainManager.TerrainManager, while
        // the burned, recover, rock, fire and volcano actions call static members on their
        // managers.
        MainManager.TerrainManager.TerrainPlantManager.NTTerrainPlantSpawnClient(ntMsg.NTS_TerrainPlantSeed);
    }

    #endregion

    #endregion

    #region SpawnPlantBurned

    #region CreateNTS

    #endregion

    #region Send Server Client

    /// <summary>
    /// Uses the same steps as the plant spawn: one message, one new sequence ID, and a send to all
    /// clients except the main one. The burned-plants payload is not split.
    /// </summary>
    public static void SendTerrainPlantsBurnedSpawnServer(NTS_TerrainPlantsBurnedSpawn nts)
    {
        NTMS_TerrainPlantsBurnedSpawn ntms = new NTMS_TerrainPlantsBurnedSpawn();
        ntms.NTS_TerrainPlantsBurnedSpawn = nts;
        ntms.SequenzID = NTSequenzedControllerGeneral.CreateSequenzID();

        NetworkMsgManager.SendMsgToAllClientsExceptMain(ntms);
    }

    #endregion

    #region OnNTMS

    public static void OnNTMS_TerrainPlantsBurnedSpawn(NTMS_TerrainPlantsBurnedSpawn ntMsg, NTMsgInfo msgInfo)
    {
        NetworkMainClient.NTSequenzedControllerGeneral.Execute(ntMsg.SequenzID, ntMsg, msgInfo, OnNTMS_TerrainPlantsBurnedSpawnAction);
    }

    public static void OnNTMS_TerrainPlantsBurnedSpawnAction(NTMessageBase msg, NTMsgInfo msgInfo)
    {
        NTMS_TerrainPlantsBurnedSpawn ntMsg = (NTMS_TerrainPlantsBurnedSpawn)msg;

        TerrainPlantManager.NTBurnTerrainPlantsClient(ntMsg.NTS_TerrainPlantsBurnedSpawn);
    }

    #endregion

    #endregion

    #region RecoverPlants

    #region CreateNTS

    #endregion

    #region Send Server Client

    /// <summary>
    /// Sends the recover payload as given, in a single message. No splitting into chunks of
    /// SPLIT_COUNT ids happens in this method.
    /// </summary>
    public static void SendTerrainPlantsRecoverServer(NTS_TerrainPlantsRecover nts)
    {
        NTMS_TerrainPlantsRecover ntms = new NTMS_TerrainPlantsRecover();
        ntms.NTS_TerrainPlantsRecover = nts;
        ntms.SequenzID = NTSequenzedControllerGeneral.CreateSequenzID();

        NetworkMsgManager.SendMsgToAllClientsExceptMain(ntms);
    }

    #endregion

    #region OnNTMS

    public static void OnNTMS_TerrainPlantsRecover(NTMS_TerrainPlantsRecover ntMsg, NTMsgInfo msgInfo)
    {
        NetworkMainClient.NTSequenzedControllerGeneral.Execute(ntMsg.SequenzID, ntMsg, msgInfo, OnNTMS_TerrainPlantsRecoverAction);
    }


    /// <summary>
    /// The cast relies on OnNTMS_TerrainPlantsRecover being the only registration of this callback
    /// shown for recover messages.
    /// </summary>
    public static void OnNTMS_TerrainPlantsRecoverAction(NTMessageBase msg, NTMsgInfo msgInfo)
    {
        NTMS_TerrainPlantsRecover ntMsg = (NTMS_TerrainPlantsRecover)msg;

        TerrainPlantManager.NTTerrainPlantsRecoverClient(ntMsg.NTS_TerrainPlantsRecover);
    }

    #endregion

    #endregion

    #endregion

    #region Trees

    #region Input

    #region SpawnTree

    #region CreateNTS


    #endregion

    #region Send Server Client

    /// <summary>
    /// Tree spawns follow the same wrap, stamp and broadcast steps as the plant messages, with one
    /// message per call.
    /// </summary>
    public static void SendTerrainTreeSpawnServer(NTS_TerrainTreeSpawn nts)
    {
        NTMS_TerrainTreeSpawn ntms = new NTMS_TerrainTreeSpawn();
        ntms.NTS_TerrainTreeSpawn = nts;
        ntms.SequenzID = NTSequenzedControllerGeneral.CreateSequenzID();

        NetworkMsgManager.SendMsgToAllClientsExceptMain(ntms);
    }

    #endregion

    #region OnNTMS

    public static void OnNTMS_TerrainTreeSpawn(NTMS_TerrainTreeSpawn ntMsg, NTMsgInfo msgInfo)
    {
        NetworkMainClient.NTSequenzedControllerGeneral.Execute(ntMsg.SequenzID, ntMsg, msgInfo, OnNTMS_TerrainTreeSpawnAction);
    }

    public static void OnNTMS_TerrainTreeSpawnAction(NTMessageBase msg, NTMsgInfo msgInfo)
    {
        NTMS_TerrainTreeSpawn ntMsg = (NTMS_TerrainTreeSpawn)msg;

        // Hands the payload to SpawnTreeClient on the tree manager reached through
        // MainManager.TerrainManager.
        MainManager.TerrainManager.TerrainTreeManager.SpawnTreeClient(ntMsg.NTS_TerrainTreeSpawn);
    }

    #endregion

    #endregion

    #endregion

    #region Rocks

    #region SpawnRock

    #region CreateNTS

    #endregion

    #region Send Server Client

    /// <summary>
    /// Sends one rock spawn per message, in the same shape as the plant and tree spawns.
    /// </summary>
    public static void SendTerrainRockSpawnServer(NTS_TerrainRockSpawn nts)
    {
        NTMS_TerrainRockSpawn ntms = new NTMS_TerrainRockSpawn();
        ntms.NTS_TerrainRockSpawn = nts;
        ntms.SequenzID = NTSequenzedControllerGeneral.CreateSequenzID();

        NetworkMsgManager.SendMsgToAllClientsExceptMain(ntms);
    }

    #endregion

    #region OnNTMS

    public static void OnNTMS_TerrainRockSpawn(NTMS_TerrainRockSpawn ntMsg, NTMsgInfo msgInfo)
    {
        NetworkMainClient.NTSequenzedControllerGeneral.Execute(ntMsg.SequenzID, ntMsg, msgInfo, OnNTMS_TerrainRockSpawnAction);
    }

    public static void OnNTMS_TerrainRockSpawnAction(NTMessageBase msg, NTMsgInfo msgInfo)
    {
        NTMS_TerrainRockSpawn ntMsg = (NTMS_TerrainRockSpawn)msg;

        TerrainRockManager.NTSpawnTerrainRockClient(ntMsg.NTS_TerrainRockSpawn);
    }

    #endregion

    #endregion

    #endregion

    #region Fire

    #region FireBlocks

    #region CreateNTS


    #endregion

    #region Send Server Client

    /// <summary>
    /// Fire block updates are the only payload in this class that is split before sending. The
    /// early return matters: for an empty array GetSplitList still computes one iteration, because
    /// (0 - 1) / 50 + 1 is 0 + 1 in C# integer division, so an empty message marked IsLast would go
    /// out.
    /// </summary>
    public static void SendFireBlocksUpdateServer(NTS_FireBlocksUpdate nts)
    {
        if (nts.IsEmpty())
        {
            return;
        }

        // GetSplitList returns its shared static list, which is cleared on each call, so this loop
        // must finish sending before anything calls it again. For 120 block updates it yields
        // chunks of 50, 50 and 20, and only the third has IsLast set.
        List<NTS_FireBlocksUpdate> ntsList = NTS_FireBlocksUpdate.GetSplitList(nts);
        for (int i = 0; i < ntsList.Count; i++)
        {
            NTMS_FireBlocksUpdate ntms = new NTMS_FireBlocksUpdate();
            ntms.NTS_FireBlocksUpdate = ntsList[i];
            // Each chunk gets its own sequence ID, so each one passes through the client's
            // sequenced controller as a separate message.
            ntms.SequenzID = NTSequenzedControllerGeneral.CreateSequenzID();

            NetworkMsgManager.SendMsgToAllClientsExceptMain(ntms);
        }

    }

    #endregion

    #region OnNTMS

    public static void OnNTMS_FireBlocksUpdate(NTMS_FireBlocksUpdate ntMsg, NTMsgInfo msgInfo)
    {
        NetworkMainClient.NTSequenzedControllerGeneral.Execute(ntMsg.SequenzID, ntMsg, msgInfo, OnNTMS_FireBlocksUpdateAction);
    }


    /// <summary>
    /// Each chunk reaches FireManager on its own; whether a batch is complete can only be read from
    /// the chunk's IsLast flag.
    /// </summary>
    public static void OnNTMS_FireBlocksUpdateAction(NTMessageBase msg, NTMsgInfo msgInfo)
    {
        NTMS_FireBlocksUpdate ntMsg = (NTMS_FireBlocksUpdate)msg;

        FireManager.NTFireBlocksUpdateClient(ntMsg.NTS_FireBlocksUpdate);
    }

    #endregion

    #endregion

    #region FireBlockRemove

    #region CreateNTS


    #endregion

    #region Send Server Client

    /// <summary>
    /// A removal is sent as a single unsplit message, unlike the block updates above.
    /// </summary>
    public static void SendFireBlockRemoveServer(NTS_FireBlockRemove nts)
    {
        NTMS_FireBlockRemove ntms = new NTMS_FireBlockRemove();
        ntms.NTS_FireBlockRemove = nts;
        ntms.SequenzID = NTSequenzedControllerGeneral.CreateSequenzID();

        NetworkMsgManager.SendMsgToAllClientsExceptMain(ntms);
    }

    #endregion

    #region OnNTMS

    public static void OnNTMS_FireBlockRemove(NTMS_FireBlockRemove ntMsg, NTMsgInfo msgInfo)
    {
        NetworkMainClient.NTSequenzedControllerGeneral.Execute(ntMsg.SequenzID, ntMsg, msgInfo, OnNTMS_FireBlockRemoveAction);
    }


    public static void OnNTMS_FireBlockRemoveAction(NTMessageBase msg, NTMsgInfo msgInfo)
    {
        NTMS_FireBlockRemove ntMsg = (NTMS_FireBlockRemove)msg;

        FireManager.NTRemoveFireBlockClient(ntMsg.NTS_FireBlockRemove);
    }

    #endregion

    #endregion

    #region FireBlockExtinguish

    #region CreateNTS


    #endregion

    #region Send Server Client

    /// <summary>
    /// Extinguish events take the same single-message path as removals.
    /// </summary>
    public static void SendFireBlockExtinguishServer(NTS_FireBlockExtinguish nts)
    {
        NTMS_FireBlockExtinguish ntms = new NTMS_FireBlockExtinguish();
        ntms.NTS_FireBlockExtinguish = nts;
        ntms.SequenzID = NTSequenzedControllerGeneral.CreateSequenzID();

        NetworkMsgManager.SendMsgToAllClientsExceptMain(ntms);
    }

    #endregion

    #region OnNTMS

    public static void OnNTMS_FireBlockExtinguish(NTMS_FireBlockExtinguish ntMsg, NTMsgInfo msgInfo)
    {
        NetworkMainClient.NTSequenzedControllerGeneral.Execute(ntMsg.SequenzID, ntMsg, msgInfo, OnNTMS_FireBlockExtinguishAction);
    }


    public static void OnNTMS_FireBlockExtinguishAction(NTMessageBase msg, NTMsgInfo msgInfo)
    {
        NTMS_FireBlockExtinguish ntMsg = (NTMS_FireBlockExtinguish)msg;

        FireManager.NTFireBlockExtinguishClient(ntMsg.NTS_FireBlockExtinguish);
    }

    #endregion

    #endregion

    #endregion

    #region VolcanoChunk

    #region CreateNTS


    #endregion

    #region Send Server Client

    /// <summary>
    /// Volcano chunk spawns use the same single-message broadcast; the client applies them through
    /// EnvironmentEventManager.
    /// </summary>
    public static void SendEnvironmentSpawnVolcanoChunkServer(NTS_EnvironmentSpawnVolcanoChunk nts)
    {
        NTMS_EnvironmentSpawnVolcanoChunk ntms = new NTMS_EnvironmentSpawnVolcanoChunk();
        ntms.NTS_EnvironmentSpawnVolcanoChunk = nts;
        ntms.SequenzID = NTSequenzedControllerGeneral.CreateSequenzID();

        NetworkMsgManager.SendMsgToAllClientsExceptMain(ntms);
    }

    #endregion

    #region OnNTMS

    public static void OnNTMS_EnvironmentSpawnVolcanoChunk(NTMS_EnvironmentSpawnVolcanoChunk ntMsg, NTMsgInfo msgInfo)
    {
        NetworkMainClient.NTSequenzedControllerGeneral.Execute(ntMsg.SequenzID, ntMsg, msgInfo, OnNTMS_EnvironmentSpawnVolcanoChunkAction);
    }


    public static void OnNTMS_EnvironmentSpawnVolcanoChunkAction(NTMessageBase msg, NTMsgInfo msgInfo)
    {
        NTMS_EnvironmentSpawnVolcanoChunk ntMsg = (NTMS_EnvironmentSpawnVolcanoChunk)msg;

        EnvironmentEventManager.NTSpawnVolcanoChunkClient(ntMsg.NTS_EnvironmentSpawnVolcanoChunk);
    }

    #endregion

    #endregion

    #endregion

    #endregion
}
