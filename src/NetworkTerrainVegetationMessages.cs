/*
 * Defines the wire messages for host-to-client terrain, fire and volcano updates, and the payload
 * structs that split large recover and fire batches into chunks. It also holds a MonoBehaviour
 * that runs the terrain zone exchange between clients and the host. Every NTMS message writes its
 * SequenzID as a packed unsigned integer before its payload, using the generated UNet writers, and
 * reads both back in the same order. NetworkTerrainZoneManager adds client-to-host NTMC requests:
 * the host runs each request and, for zone builds and plant clears, broadcasts the result as an
 * NTMS message. Clients apply that message through the sequenced controller. Init must be called
 * on the component before any of its sends or handlers.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

public partial class NTMS_TerrainPlantSpawn : NTMessageBase
{
    public NTS_TerrainPlantSpawn NTS_TerrainPlantSeed;

    public int SequenzID;

    public NTMS_TerrainPlantSpawn() { }

    /// <summary>
    /// The sequence ID is written first as a packed UInt32, then the payload. Deserialize must read
    /// in exactly this order, or the payload bytes would be taken as the ID. In an unchecked
    /// context the int-to-uint cast round-trips negative IDs, which only take more packed bytes.
    /// </summary>
    public override void Serialize(NetworkWriter writer)
    {
        writer.WritePackedUInt32((uint)SequenzID);
        Unity.GeneratedNetworkCode._WriteNTS_TerrainPlantSpawn_None(writer, NTS_TerrainPlantSeed);
    }
    public override void Deserialize(NetworkReader reader)
    {
        // Reads the ID back through the matching uint-to-int cast, before the payload, mirroring
        // Serialize.
        SequenzID = (int)reader.ReadPackedUInt32();
        NTS_TerrainPlantSeed = Unity.GeneratedNetworkCode._ReadNTS_TerrainPlantSpawn_None(reader);
    }
}

/// <summary>
/// Uses the same layout as NTMS_TerrainPlantSpawn: a packed sequence ID, then the burned-plants
/// payload written by its generated writer.
/// </summary>
public class NTMS_TerrainPlantsBurnedSpawn : NTMessageBase
{
    public int SequenzID;
    public NTS_TerrainPlantsBurnedSpawn NTS_TerrainPlantsBurnedSpawn;

    public NTMS_TerrainPlantsBurnedSpawn() { }

    public override void Serialize(NetworkWriter writer)
    {
        writer.WritePackedUInt32((uint)SequenzID);
        Unity.GeneratedNetworkCode._WriteNTS_TerrainPlantsBurnedSpawn_None(writer, NTS_TerrainPlantsBurnedSpawn);
    }
    public override void Deserialize(NetworkReader reader)
    {
        SequenzID = (int)reader.ReadPackedUInt32();
        NTS_TerrainPlantsBurnedSpawn = Unity.GeneratedNetworkCode._ReadNTS_TerrainPlantsBurnedSpawn_None(reader);
    }
}

/// <summary>
/// Holds network identity ids of plants to recover under one TimeStamp. GetSplitList breaks a long
/// id array into chunks of at most SPLIT_COUNT ids, and every chunk keeps that TimeStamp.
/// </summary>
public struct NTS_TerrainPlantsRecover
{
    public long TimeStamp;
    public int[] NTIdentidyIDs;

    private const int SPLIT_COUNT = 100;

    /// <summary>
    /// Worked case: 250 ids give iterations = 249 / 100 + 1 = 3, and chunks of 100, 100 and 50,
    /// copied in original order by the running placementIndex. An empty array still gives one
    /// iteration, because (0 - 1) / 100 is 0, and so one empty chunk. A null array throws on
    /// Length.
    /// </summary>
    public static List<NTS_TerrainPlantsRecover> GetSplitList(NTS_TerrainPlantsRecover nts)
    {
        // The list is static and reused, so this Clear also empties any list a previous caller
        // still holds from an earlier call.
        ntsTerrainPlantIDs.Clear();

        int iterations = (nts.NTIdentidyIDs.Length - 1) / SPLIT_COUNT + 1;
        int placementIndex = 0;

        for (int i = 0; i < iterations; i++)
        {
            NTS_TerrainPlantsRecover newNTS = new NTS_TerrainPlantsRecover();

            // Caps the last chunk at the ids left. With 250 ids and placementIndex at 200,
            // Mathf.Min(100, 50) is 50.
            int forLength = Mathf.Min(SPLIT_COUNT, (nts.NTIdentidyIDs.Length - placementIndex));

            newNTS.TimeStamp = nts.TimeStamp;
            newNTS.NTIdentidyIDs = new int[forLength];
            for (int j = 0; j < forLength; j++)
            {
                newNTS.NTIdentidyIDs[j] = nts.NTIdentidyIDs[placementIndex];
                placementIndex++;
            }

            ntsTerrainPlantIDs.Add(newNTS);
        }

        return ntsTerrainPlantIDs;
    }

    /// <summary>
    /// Reads an NTS_DestroyByNTIdentidyIDs payload and returns true when its array holds more than
    /// SPLIT_COUNT + 1 ids. So 101 ids give false and 102 give true.
    /// </summary>
    public static bool IsToSplit(NTS_DestroyByNTIdentidyIDs nts)
    {
        return nts.NTIdentidyIDs.Length - 1 > SPLIT_COUNT;
    }

    /// <summary>
    /// Shared by all callers of GetSplitList; its contents are replaced on every call.
    /// </summary>
    private static List<NTS_TerrainPlantsRecover> ntsTerrainPlantIDs = new List<NTS_TerrainPlantsRecover>();
}

/// <summary>
/// Pairs a sequence ID with the recover payload. The generated writer sends the payload as it is,
/// whether or not it came from GetSplitList.
/// </summary>
public class NTMS_TerrainPlantsRecover : NTMessageBase
{
    public int SequenzID;
    public NTS_TerrainPlantsRecover NTS_TerrainPlantsRecover;

    public NTMS_TerrainPlantsRecover() { }

    public override void Serialize(NetworkWriter writer)
    {
        writer.WritePackedUInt32((uint)SequenzID);
        Unity.GeneratedNetworkCode._WriteNTS_TerrainPlantsRecover_None(writer, NTS_TerrainPlantsRecover);
    }
    public override void Deserialize(NetworkReader reader)
    {
        SequenzID = (int)reader.ReadPackedUInt32();
        NTS_TerrainPlantsRecover = Unity.GeneratedNetworkCode._ReadNTS_TerrainPlantsRecover_None(reader);
    }
}

/// <summary>
/// Uses the same two-field layout for tree spawns: the packed ID first, then the generated payload.
/// </summary>
public class NTMS_TerrainTreeSpawn : NTMessageBase
{
    public int SequenzID;
    public NTS_TerrainTreeSpawn NTS_TerrainTreeSpawn;

    public NTMS_TerrainTreeSpawn() { }

    public override void Serialize(NetworkWriter writer)
    {
        writer.WritePackedUInt32((uint)SequenzID);
		Unity.GeneratedNetworkCode._WriteNTS_TerrainTreeSpawn_None(writer, NTS_TerrainTreeSpawn);
    }
    public override void Deserialize(NetworkReader reader)
    {
        SequenzID = (int)reader.ReadPackedUInt32();
		NTS_TerrainTreeSpawn = Unity.GeneratedNetworkCode._ReadNTS_TerrainTreeSpawn_None(reader);
    }
}

/// <summary>
/// Uses the same two-field layout for rock spawns.
/// </summary>
public class NTMS_TerrainRockSpawn : NTMessageBase
{
    public int SequenzID;
    public NTS_TerrainRockSpawn NTS_TerrainRockSpawn;

    public NTMS_TerrainRockSpawn() { }

    public override void Serialize(NetworkWriter writer)
    {
        writer.WritePackedUInt32((uint)SequenzID);
		Unity.GeneratedNetworkCode._WriteNTS_TerrainRockSpawn_None(writer, NTS_TerrainRockSpawn);
    }
    public override void Deserialize(NetworkReader reader)
    {
        SequenzID = (int)reader.ReadPackedUInt32();
		NTS_TerrainRockSpawn = Unity.GeneratedNetworkCode._ReadNTS_TerrainRockSpawn_None(reader);
    }
}

#region Fire

/// <summary>
/// A batch of fire block updates under one TimeStamp. GetSplitList sets IsLast on its final chunk
/// only.
/// </summary>
public struct NTS_FireBlocksUpdate
{
    public long TimeStamp;
    public bool IsLast;
    public NTS_FireBlockUpdate[] NTS_FireBlockUpdate;

    private const int SPLIT_COUNT = 50;

    /// <summary>
    /// A null array throws here instead of counting as empty.
    /// </summary>
    public bool IsEmpty()
    {
        return NTS_FireBlockUpdate.Length == 0;
    }

    /// <summary>
    /// With SPLIT_COUNT at 50, 51 updates give 50 / 50 + 1 = 2 chunks, of 50 and 1, while exactly
    /// 50 give 49 / 50 + 1 = 1 chunk. The caller's IsLast is not copied: each chunk starts false
    /// and only the chunk at i == iterations - 1 is set true, so a single-chunk result is always
    /// marked last.
    /// </summary>
    public static List<NTS_FireBlocksUpdate> GetSplitList(NTS_FireBlocksUpdate nts)
    {
        ntsSplit.Clear();

        int iterations = (nts.NTS_FireBlockUpdate.Length - 1) / SPLIT_COUNT + 1;
        int placementIndex = 0;

        for (int i = 0; i < iterations; i++)
        {
            NTS_FireBlocksUpdate newNTS = new NTS_FireBlocksUpdate();

            int forLength = Mathf.Min(SPLIT_COUNT, (nts.NTS_FireBlockUpdate.Length - placementIndex));

            newNTS.TimeStamp = nts.TimeStamp;
            newNTS.NTS_FireBlockUpdate = new NTS_FireBlockUpdate[forLength];
            for (int j = 0; j < forLength; j++)
            {
                newNTS.NTS_FireBlockUpdate[j] = nts.NTS_FireBlockUpdate[placementIndex];
                placementIndex++;
            }
            if (i == iterations - 1)
            {
                newNTS.IsLast = true;
            }
            ntsSplit.Add(newNTS);
        }

        // Returns the shared ntsSplit list itself, so its contents change on the next call.
        return ntsSplit;
    }

    /// <summary>
    /// Returns true for 52 or more updates, since 51 - 1 is not greater than 50.
    /// </summary>
    public static bool IsToSplit(NTS_FireBlocksUpdate nts)
    {
        return nts.NTS_FireBlockUpdate.Length - 1 > SPLIT_COUNT;
    }

    private static List<NTS_FireBlocksUpdate> ntsSplit = new List<NTS_FireBlocksUpdate>();
}

/// <summary>
/// Carries one chunk from GetSplitList. Each chunk gets its own message and sequence ID.
/// </summary>
public class NTMS_FireBlocksUpdate : NTMessageBase
{
    public int SequenzID;
    public NTS_FireBlocksUpdate NTS_FireBlocksUpdate;

    public NTMS_FireBlocksUpdate() { }

    public override void Serialize(NetworkWriter writer)
    {
        writer.WritePackedUInt32((uint)SequenzID);
        Unity.GeneratedNetworkCode._WriteNTS_FireBlocksUpdate_None(writer, NTS_FireBlocksUpdate);
    }
    public override void Deserialize(NetworkReader reader)
    {
        SequenzID = (int)reader.ReadPackedUInt32();
        NTS_FireBlocksUpdate = Unity.GeneratedNetworkCode._ReadNTS_FireBlocksUpdate_None(reader);
    }
}

/// <summary>
/// Uses the same layout for a single fire block removal.
/// </summary>
public class NTMS_FireBlockRemove : NTMessageBase
{
    public int SequenzID;
    public NTS_FireBlockRemove NTS_FireBlockRemove;

    public NTMS_FireBlockRemove() { }

    public override void Serialize(NetworkWriter writer)
    {
        writer.WritePackedUInt32((uint)SequenzID);
        Unity.GeneratedNetworkCode._WriteNTS_FireBlockRemove_None(writer, NTS_FireBlockRemove);
    }
    public override void Deserialize(NetworkReader reader)
    {
        SequenzID = (int)reader.ReadPackedUInt32();
        NTS_FireBlockRemove = Unity.GeneratedNetworkCode._ReadNTS_FireBlockRemove_None(reader);
    }
}

/// <summary>
/// Uses the same layout for a single fire block extinguish.
/// </summary>
public class NTMS_FireBlockExtinguish : NTMessageBase
{
    public int SequenzID;
    public NTS_FireBlockExtinguish NTS_FireBlockExtinguish;

    public NTMS_FireBlockExtinguish() { }

    public override void Serialize(NetworkWriter writer)
    {
        writer.WritePackedUInt32((uint)SequenzID);
        Unity.GeneratedNetworkCode._WriteNTS_FireBlockExtinguish_None(writer, NTS_FireBlockExtinguish);
    }
    public override void Deserialize(NetworkReader reader)
    {
        SequenzID = (int)reader.ReadPackedUInt32();
        NTS_FireBlockExtinguish = Unity.GeneratedNetworkCode._ReadNTS_FireBlockExtinguish_None(reader);
    }
}

public partial class NTMS_EnvironmentSpawnVolcanoChunk : NTMessageBase
{
    public NTS_EnvironmentSpawnVolcanoChunk NTS_EnvironmentSpawnVolcanoChunk;

    public int SequenzID;

    public NTMS_EnvironmentSpawnVolcanoChunk() { }

    /// <summary>
    /// As in the other messages, the packed ID is written ahead of the payload, and Deserialize
    /// reads it back first.
    /// </summary>
    public override void Serialize(NetworkWriter writer)
    {
        writer.WritePackedUInt32((uint)SequenzID);
        Unity.GeneratedNetworkCode._WriteNTS_EnvironmentSpawnVolcanoChunk_None(writer, NTS_EnvironmentSpawnVolcanoChunk);
    }
    public override void Deserialize(NetworkReader reader)
    {
        SequenzID = (int)reader.ReadPackedUInt32();
        NTS_EnvironmentSpawnVolcanoChunk = Unity.GeneratedNetworkCode._ReadNTS_EnvironmentSpawnVolcanoChunk_None(reader);
    }
}

#endregion

/// <summary>
/// Unlike the static vegetation manager, this is a component whose network references are stored
/// per instance, so Init has to be called on the instance that receives the messages.
/// </summary>
public class NetworkTerrainZoneManager : MonoBehaviour
{
    public NetworkMainServer NetworkMainServer;
    public NetworkMainClient NetworkMainClient;
    public NetworkMsgManager NetworkMsgManager;

    public void Init(NetworkMainServer networkMainServer, NetworkMainClient networkMainClient, NetworkMsgManager networkMsgManager)
    {
        NetworkMainServer = networkMainServer;
        NetworkMainClient = networkMainClient;
        NetworkMsgManager = networkMsgManager;
    }

    #region Terrain Zone

    #region Input

    #region Build Terrain Zone

    #region CreateNTS

    #endregion

    #region Send Server Client

    /// <summary>
    /// Runs on a client. It converts the build info and sends it to the host only when the
    /// converted payload is not empty, so an empty build produces no message.
    /// </summary>
    public void SendBuildTerrainZoneClient(BuildTerrainZoneInfoTotal buildTerrainZoneInfoTotal)
    {
        NTS_TerrainZoneInfoTotal nts = NTS_TerrainZoneInfoTotal.ConvertFrom(buildTerrainZoneInfoTotal);

        if (!nts.IsEmpty())
        {
            NTMC_BuildTerrainZone ntmc = new NTMC_BuildTerrainZone();
            ntmc.NTS_BuildTerrainZoneInfoTotal = nts;

            NetworkMsgManager.SendMsgToHost(ntmc);
        }
    }

    #endregion

    #region OnNTMC

    /// <summary>
    /// Host side. The payload is passed by ref, so ExecuteNTSTerrainZoneServer can change it inside
    /// the received message. The emptiness check then sees the changed payload, and only a
    /// non-empty result is rebroadcast.
    /// </summary>
    public void OnNTMC_BuildTerrainZone(NTMC_BuildTerrainZone ntMsg, NTMsgInfo msgInfo)
    {
        NetworkMsgManager.PrintMsgLogServer(msgInfo);

        MainManager.TerrainZoneManager.ExecuteNTSTerrainZoneServer(ref ntMsg.NTS_BuildTerrainZoneInfoTotal);

        if (ntMsg.NTS_BuildTerrainZoneInfoTotal.IsEmpty())
        {
            return;
        }
        SendBuildTerrainZoneServer(ntMsg.NTS_BuildTerrainZoneInfoTotal);
    }

    #endregion

    #endregion

    #region Send Server Client

    /// <summary>
    /// Broadcasts the host-processed zone payload to every client except the main one, with a fresh
    /// sequence ID.
    /// </summary>
    public void SendBuildTerrainZoneServer(NTS_TerrainZoneInfoTotal nts)
    {
        NTMS_BuildTerrainZone ntms = new NTMS_BuildTerrainZone();
        ntms.NTS_BuildTerrainZoneInfoTotal = nts;
		ntms.SequenzID = NTSequenzedControllerGeneral.CreateSequenzID();

        NetworkMsgManager.SendMsgToAllClientsExceptMain(ntms);
    }

    #endregion

    #region OnNTMS

    public void OnNTMS_BuildTerrainZone(NTMS_BuildTerrainZone ntMsg, NTMsgInfo msgInfo)
    {
        NetworkMainClient.NTSequenzedControllerGeneral.Execute(ntMsg.SequenzID, ntMsg, msgInfo, OnNTMS_BuildTerrainZoneAction);
    }

    /// <summary>
    /// The cast message's field is passed by ref, so ExecuteNTSTerrainZoneClient works on the
    /// payload stored in that message object rather than on a local copy.
    /// </summary>
    public void OnNTMS_BuildTerrainZoneAction(NTMessageBase ntMsg, NTMsgInfo msgInfo)
    {
        NetworkMsgManager.PrintMsgLogClient(msgInfo);

        MainManager.TerrainZoneManager.ExecuteNTSTerrainZoneClient(ref ((NTMS_BuildTerrainZone)ntMsg).NTS_BuildTerrainZoneInfoTotal);
    }

    #endregion

    #endregion

    #region Destroy Terrain Zone

    #region CreateNTS

    #endregion

    #region Send Server Client

    /// <summary>
    /// Only the zone's network identity id travels to the host. The host handler just logs the
    /// message and calls NTDestroyTerrainZoneServer; this class sends no NTMS message for a
    /// destroy.
    /// </summary>
    public void DestroyTerrainZone(TerrainZone terrainZone)
    {
        NTS_DestroyByNTIdentityID nts = new NTS_DestroyByNTIdentityID();
        nts.NTIdentityID = terrainZone.NTIdentity.ID;

        NTMC_DestroyTerrainZone ntmc = new NTMC_DestroyTerrainZone();
        ntmc.NTS_DestroyByNTIdentityID = nts;

        NetworkMsgManager.SendMsgToHost(ntmc);
    }

    #endregion

    #region OnNTMC

    public void OnNTMC_DestroyTerrainZone(NTMC_DestroyTerrainZone ntMsg, NTMsgInfo msgInfo)
    {
        NetworkMsgManager.PrintMsgLogServer(msgInfo);

        MainManager.TerrainZoneManager.NTDestroyTerrainZoneServer(ntMsg.NTS_DestroyByNTIdentityID);
    }

    #endregion

    #endregion

    #endregion

    #region Terrain Zone Plants

    #region Input

    #region Set Plant

    #region CreateNTS

    #endregion

    #region Send Server Client

    public void SendSetPlantClient(NTS_TerrainZonePlantsSetPlant nts)
    {
        NTMC_TerrainZonePlantsSetPlant ntmc = new NTMC_TerrainZonePlantsSetPlant();
        ntmc.NTS_TerrainZonePlantsSetPlant = nts;

        NetworkMsgManager.SendMsgToHost(ntmc);
    }

    #endregion

    #region OnNTMC

    /// <summary>
    /// Host side. An id that resolves to no TerrainZonePlants drops the request silently. This
    /// handler sends nothing to clients; SendSetPlantServer is the separate method that broadcasts
    /// the NTMS message.
    /// </summary>
    public void OnNTMC_TerrainZonePlantsSetPlant(NTMC_TerrainZonePlantsSetPlant ntMsg, NTMsgInfo msgInfo)
    {
        TerrainZonePlants terrainZonePlants = NTIdentityManager.GetObjectAs<TerrainZonePlants>(ntMsg.NTS_TerrainZonePlantsSetPlant.NTIdentityIdZone);
        if(terrainZonePlants == null)
        {
            return;
        }

        terrainZonePlants.NTSetPlantServer(ntMsg.NTS_TerrainZonePlantsSetPlant);
    }

    #endregion

    #region Send Server Client

    public void SendSetPlantServer(NTS_TerrainZonePlantsSetPlant nts)
    {
        NTMS_TerrainZonePlantsSetPlant ntms = new NTMS_TerrainZonePlantsSetPlant();
        ntms.NTS_TerrainZonePlantsSetPlant = nts;
        ntms.SequenzID = NTSequenzedControllerGeneral.CreateSequenzID();

        NetworkMsgManager.SendMsgToAllClientsExceptMain(ntms);
    }

    #endregion

    #region OnNTMS

    public void OnNTMS_TerrainZonePlantsSetPlant(NTMS_TerrainZonePlantsSetPlant ntMsg, NTMsgInfo msgInfo)
    {
        NetworkMainClient.NTSequenzedControllerGeneral.Execute(ntMsg.SequenzID, ntMsg, msgInfo, OnNTMS_TerrainZonePlantsSetPlantAction);
    }

    /// <summary>
    /// Client side. The lookup result is used without a null check, so a zone id unknown on this
    /// client throws when NTSetPlantClient is called.
    /// </summary>
    public void OnNTMS_TerrainZonePlantsSetPlantAction(NTMessageBase msg, NTMsgInfo msgInfo)
    {
        NTMS_TerrainZonePlantsSetPlant ntMsg = (NTMS_TerrainZonePlantsSetPlant)msg;

        TerrainZonePlants terrainZonePlants = NTIdentityManager.GetObjectAs<TerrainZonePlants>(ntMsg.NTS_TerrainZonePlantsSetPlant.NTIdentityIdZone);

        terrainZonePlants.NTSetPlantClient(ntMsg.NTS_TerrainZonePlantsSetPlant);
    }

    #endregion

    #endregion

    #region Clear Plant

    #region CreateNTS

    #endregion

    #region Send Server Client

    public void SendClearPlantClient(NTS_TerrainZonePlantsClearPlant nts)
    {
        NTMC_TerrainZonePlantsClearPlant ntmc = new NTMC_TerrainZonePlantsClearPlant();
        ntmc.NTS_TerrainZonePlantsClearPlant = nts;

        NetworkMsgManager.SendMsgToHost(ntmc);
    }

    #endregion

    #region OnNTMC

    /// <summary>
    /// Host side. After NTClearPlantServer, this handler builds and broadcasts the NTMS message
    /// itself, with the same payload and a new sequence ID, repeating what SendClearPlantServer
    /// does. An unknown zone id returns before either step, so nothing is cleared or sent.
    /// </summary>
    public void OnNTMC_TerrainZonePlantsClear(NTMC_TerrainZonePlantsClearPlant ntMsg, NTMsgInfo msgInfo)
    {
        TerrainZonePlants terrainZonePlants = NTIdentityManager.GetObjectAs<TerrainZonePlants>(ntMsg.NTS_TerrainZonePlantsClearPlant.NTIdentityIdZone);
        if(terrainZonePlants == null)
        {
            return;
        }
        
        terrainZonePlants.NTClearPlantServer(ntMsg.NTS_TerrainZonePlantsClearPlant);

        NTMS_TerrainZonePlantsClearPlant ntms = new NTMS_TerrainZonePlantsClearPlant();
        ntms.NTS_TerrainZonePlantsClearPlant = ntMsg.NTS_TerrainZonePlantsClearPlant;
        ntms.SequenzID = NTSequenzedControllerGeneral.CreateSequenzID();

        NetworkMsgManager.SendMsgToAllClientsExceptMain(ntms);
    }

    #endregion

    #region Send Server Client

    public void SendClearPlantServer(NTS_TerrainZonePlantsClearPlant nts)
    {
        NTMS_TerrainZonePlantsClearPlant ntms = new NTMS_TerrainZonePlantsClearPlant();
        ntms.NTS_TerrainZonePlantsClearPlant = nts;
        ntms.SequenzID = NTSequenzedControllerGeneral.CreateSequenzID();

        NetworkMsgManager.SendMsgToAllClientsExceptMain(ntms);
    }

    #endregion

    #region OnNTMS

    public void OnNTMS_TerrainZonePlantsClear(NTMS_TerrainZonePlantsClearPlant ntMsg, NTMsgInfo msgInfo)
    {
        NetworkMainClient.NTSequenzedControllerGeneral.Execute(ntMsg.SequenzID, ntMsg, msgInfo, OnNTMS_TerrainZonePlantsClearPlantAction);
    }

    /// <summary>
    /// As with set plant, the lookup is not checked for null, so a zone missing on this client
    /// throws at NTClearPlantClient.
    /// </summary>
    public void OnNTMS_TerrainZonePlantsClearPlantAction(NTMessageBase msg, NTMsgInfo msgInfo)
    {
        NTMS_TerrainZonePlantsClearPlant ntMsg = (NTMS_TerrainZonePlantsClearPlant)msg;

        TerrainZonePlants terrainZonePlants = NTIdentityManager.GetObjectAs<TerrainZonePlants>(ntMsg.NTS_TerrainZonePlantsClearPlant.NTIdentityIdZone);

        terrainZonePlants.NTClearPlantClient(ntMsg.NTS_TerrainZonePlantsClearPlant);
    }

    #endregion

    #endregion

    #endregion

    #endregion
}

/// <summary>
/// Uses the same layout as the other NTMS messages. Its payload field is what
/// OnNTMC_BuildTerrainZone and OnNTMS_BuildTerrainZoneAction pass by ref.
/// </summary>
public class NTMS_BuildTerrainZone : NTMessageBase
{
    public int SequenzID;
    public NTS_TerrainZoneInfoTotal NTS_BuildTerrainZoneInfoTotal;


    public NTMS_BuildTerrainZone() { }

    public override void Serialize(NetworkWriter writer)
    {
        writer.WritePackedUInt32((uint)SequenzID);
        Unity.GeneratedNetworkCode._WriteNTS_TerrainZoneInfoTotal_None(writer, NTS_BuildTerrainZoneInfoTotal);
    }
    public override void Deserialize(NetworkReader reader)
    {
        SequenzID = (int)reader.ReadPackedUInt32();
        NTS_BuildTerrainZoneInfoTotal = Unity.GeneratedNetworkCode._ReadNTS_TerrainZoneInfoTotal_None(reader);
    }
}
