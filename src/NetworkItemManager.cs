/*
 * Server-side item container changes are copied to every client except the main one. Each send
 * method skips an empty batch, splits the rest into chunks of 25 entries (50 for change and
 * remove), and sends each chunk as its own message with a new sequence ID on the reliable channel.
 * On the client, each OnNTMS_ handler passes the message, its sequence ID and a cached delegate to
 * the client's sequenced controller; the delegate logs the message and applies it through
 * ItemCreator or ItemContainerManager. Overtake also goes the other way: a client asks the host,
 * which tries it server-side. Init must run first, since every send and handler reads the static
 * references it sets.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Networking;

public static class NetworkItemManager {

    /// <summary>
    /// Set only by Init; every send method and delegate dereferences these, so they must be
    /// assigned before any message flows.
    /// </summary>
    public static NetworkMainServer NetworkMainServer;
    public static NetworkMainClient NetworkMainClient;


    public static NetworkMsgManager NetworkMsgManager;

    /// <summary>
    /// Stores the three collaborators that the static send and receive paths share; calling it
    /// again replaces them for all later calls.
    /// </summary>
    public static void Init(NetworkMainServer networkMainServer, NetworkMainClient networkMainClient, NetworkMsgManager networkMsgManager) {
        NetworkMainServer = networkMainServer;
        NetworkMainClient = networkMainClient;
        NetworkMsgManager = networkMsgManager;
    }


    public static void ResetToNull() {

    }


    /// <summary>
    /// The empty check matters: with zero entries, GetSplitList would compute (0 - 1) / 25 + 1 = 0
    /// + 1 = 1 chunk, because integer division truncates toward zero, and one empty message would
    /// be sent.
    /// </summary>
    public static void SendItemContainerSpawnServer(NTS_ItemContainersSpawn nts) {
        if (nts.IsEmpty()) {
            return;
        }

        // The returned list is a static buffer inside the struct, cleared on every GetSplitList
        // call, so it must be fully consumed before the next spawn split.
        List<NTS_ItemContainersSpawn> splitList = NTS_ItemContainersSpawn.GetSplitList(nts);

        for (int i = 0; i < splitList.Count; i++) {
            // Each chunk gets its own sequence ID, so the client's sequenced controller sees 60
            // containers split 25/25/10 as three separate IDs rather than one.
            NTMS_ItemContainerSpawn ntms = new NTMS_ItemContainerSpawn() { NTS_ItemContainersSpawn = splitList[i], SequenzID = NTSequenzedControllerGeneral.CreateSequenzID() };

            NetworkMsgManager.SendMsgToAllClientsExceptMain(ntms, NTSettings.CHANNEL_RELIABLE);

        }
    }

    /// <summary>
    /// The delegate is created once as a static field, so the same instance is passed to Execute on
    /// every call; it reads NetworkMsgManager when it runs, not when it is created, so Init may
    /// come after this field is initialised.
    /// </summary>
    private static Action<NTMessageBase, NTMsgInfo> OnNTMS_ItemContainerSpawnAction = (NTMessageBase msg, NTMsgInfo msgInfo) => {
        NetworkMsgManager.PrintMsgLogClient(msgInfo);

        NTMS_ItemContainerSpawn ntMsg = ((NTMS_ItemContainerSpawn)msg);

        // The payload is passed by ref, so ItemCreator works on the struct stored in the message
        // rather than on a copy.
        ItemCreator.SpawnItemContrainersClient(ref ntMsg.NTS_ItemContainersSpawn);
    };

    /// <summary>
    /// Client entry point for spawn chunks; the change is applied only through the sequenced
    /// controller, keyed by the chunk's SequenzID.
    /// </summary>
    public static void OnNTMS_ItemContainerSpawn(NTMS_ItemContainerSpawn ntMsg, NTMsgInfo msgInfo) {
        NetworkMainClient.NTSequenzedControllerGeneral.Execute(ntMsg.SequenzID, ntMsg, msgInfo, OnNTMS_ItemContainerSpawnAction);
    }


    /// <summary>
    /// Same flow as spawn: skip empty, split into chunks of 25 IDs, one sequenced reliable message
    /// per chunk, with TimeStamp and Reason repeated in each chunk.
    /// </summary>
    public static void SendItemContainerDestroyServer(NTS_ItemContainersDestroy nts) {
        if (nts.IsEmpty()) {
            return;
        }

        List<NTS_ItemContainersDestroy> splitList = NTS_ItemContainersDestroy.GetSplitList(nts);

        for (int i = 0; i < splitList.Count; i++) {
            NTMS_ItemContainerDestroy ntms = new NTMS_ItemContainerDestroy() { NTS_ItemContainersDestroy = splitList[i], SequenzID = NTSequenzedControllerGeneral.CreateSequenzID() };
            NetworkMsgManager.SendMsgToAllClientsExceptMain(ntms, NTSettings.CHANNEL_RELIABLE);
        }
    }

    private static Action<NTMessageBase, NTMsgInfo> OnNTMS_ItemContainerDestroyAction = (NTMessageBase msg, NTMsgInfo msgInfo) => {
        NetworkMsgManager.PrintMsgLogClient(msgInfo);

        NTMS_ItemContainerDestroy ntMsg = ((NTMS_ItemContainerDestroy)msg);

        ItemCreator.DestroyItemContainerClient(ntMsg.NTS_ItemContainersDestroy);
    };

    public static void OnNTMS_ItemContainerDestroy(NTMS_ItemContainerDestroy ntMsg, NTMsgInfo msgInfo) {
        NetworkMainClient.NTSequenzedControllerGeneral.Execute(ntMsg.SequenzID, ntMsg, msgInfo, OnNTMS_ItemContainerDestroyAction);
    }


    /// <summary>
    /// Change batches split at 50 entries per message; for example, 120 entries give (119 / 50) + 1
    /// = 3 messages of 50, 50 and 20.
    /// </summary>
    public static void SendItemContainerChangeServer(NTS_ItemContainersChange nts) {
        if (nts.IsEmpty()) {
            return;
        }

        List<NTS_ItemContainersChange> splitList = NTS_ItemContainersChange.GetSplitList(nts);

        for (int i = 0; i < splitList.Count; i++) {
            NTMS_ItemContainerChange ntms = new NTMS_ItemContainerChange() { NTS_ItemContainersCount = splitList[i], SequenzID = NTSequenzedControllerGeneral.CreateSequenzID() };
            NetworkMsgManager.SendMsgToAllClientsExceptMain(ntms, NTSettings.CHANNEL_RELIABLE);
        }
    }

    private static Action<NTMessageBase, NTMsgInfo> OnNTMS_ItemContainerChangeAction = (NTMessageBase msg, NTMsgInfo msgInfo) => {
        NetworkMsgManager.PrintMsgLogClient(msgInfo);

        NTMS_ItemContainerChange ntMsg = ((NTMS_ItemContainerChange)msg);

        ItemCreator.ChangeItemContainerClient(ntMsg.NTS_ItemContainersCount);
    };

    public static void OnNTMS_ItemContainerChange(NTMS_ItemContainerChange ntMsg, NTMsgInfo msgInfo) {
        NetworkMainClient.NTSequenzedControllerGeneral.Execute(ntMsg.SequenzID, ntMsg, msgInfo, OnNTMS_ItemContainerChangeAction);
    }


    /// <summary>
    /// Uses the same payload struct and 50-entry split as change, but wraps each chunk in
    /// NTMS_ItemContainerRemove so the client routes it to RemoveItemContainerClient instead.
    /// </summary>
    public static void SendItemContainerRemoveServer(NTS_ItemContainersChange nts) {
        if (nts.IsEmpty()) {
            return;
        }

        List<NTS_ItemContainersChange> splitList = NTS_ItemContainersChange.GetSplitList(nts);

        for (int i = 0; i < splitList.Count; i++) {
            // The change split and the remove split share NTS_ItemContainersChange's static
            // buffer, so the two must not be interleaved.
            NTMS_ItemContainerRemove ntms = new NTMS_ItemContainerRemove() { NTS_ItemContainersCount = splitList[i], SequenzID = NTSequenzedControllerGeneral.CreateSequenzID() };
            NetworkMsgManager.SendMsgToAllClientsExceptMain(ntms, NTSettings.CHANNEL_RELIABLE);
        }
    }

    private static Action<NTMessageBase, NTMsgInfo> OnNTMS_ItemContainerRemoveAction = (NTMessageBase msg, NTMsgInfo msgInfo) => {
        NetworkMsgManager.PrintMsgLogClient(msgInfo);

        NTMS_ItemContainerRemove ntMsg = ((NTMS_ItemContainerRemove)msg);

        ItemCreator.RemoveItemContainerClient(ntMsg.NTS_ItemContainersCount);
    };

    public static void OnNTMS_ItemContainerRemove(NTMS_ItemContainerRemove ntMsg, NTMsgInfo msgInfo) {
        NetworkMainClient.NTSequenzedControllerGeneral.Execute(ntMsg.SequenzID, ntMsg, msgInfo, OnNTMS_ItemContainerRemoveAction);
    }


    /// <summary>
    /// Respawn batches follow the 25-entry split; only the TimeStamp is copied into every chunk.
    /// </summary>
    public static void SendItemContainerRespawnServer(NTS_ItemContainersRespawn nts) {
        if (nts.IsEmpty()) {
            return;
        }

        List<NTS_ItemContainersRespawn> splitList = NTS_ItemContainersRespawn.GetSplitList(nts);

        for (int i = 0; i < splitList.Count; i++) {
            NTMS_ItemContainerRespawn ntms = new NTMS_ItemContainerRespawn() { NTS_ItemContainersRespawn = splitList[i], SequenzID = NTSequenzedControllerGeneral.CreateSequenzID() };
            NetworkMsgManager.SendMsgToAllClientsExceptMain(ntms, NTSettings.CHANNEL_RELIABLE);
        }
    }



    private static Action<NTMessageBase, NTMsgInfo> OnNTMS_ItemContainerRespawnAction = (NTMessageBase msg, NTMsgInfo msgInfo) => {
        NetworkMsgManager.PrintMsgLogClient(msgInfo);

        NTMS_ItemContainerRespawn ntMsg = ((NTMS_ItemContainerRespawn)msg);

        ItemCreator.RespawnItemContainerClient(ntMsg.NTS_ItemContainersRespawn);
    };

    public static void OnNTMS_ItemContainerRespawn(NTMS_ItemContainerRespawn ntMsg, NTMsgInfo msgInfo) {
        NetworkMainClient.NTSequenzedControllerGeneral.Execute(ntMsg.SequenzID, ntMsg, msgInfo, OnNTMS_ItemContainerRespawnAction);
    }


    /// <summary>
    /// Client-to-host request: not split, not checked for emptiness and given no sequence ID, since
    /// it goes only to the host.
    /// </summary>
    public static void SendItemContainerOvertakeClient(NTS_ItemContainerOverTake nts) {
        NTMC_ItemContainerOverTake ntmc = new NTMC_ItemContainerOverTake() { NTS_ItemContainerOverTake = nts };
        NetworkMsgManager.SendMsgToHost(ntmc, NTSettings.CHANNEL_RELIABLE);
    }

    /// <summary>
    /// Host side of the overtake request; it runs immediately, with no sequencing, and leaves the
    /// decision to ItemContainerManager's server attempt.
    /// </summary>
    public static void OnNTMC_ItemContainerOverTake(NTMC_ItemContainerOverTake ntMsg, NTMsgInfo msgInfo) {
        ItemContainerManager.NTTryOverTakeItemContainerServer(ntMsg.NTS_ItemContainerOverTake);
    }


    /// <summary>
    /// Server broadcast of an overtake: one message with a new sequence ID, never split, sent to
    /// all clients except the main one.
    /// </summary>
    public static void SendItemContainerOvertakeServer(NTS_ItemContainerOverTake nts) {
        NTMS_ItemContainerOverTake ntms = new NTMS_ItemContainerOverTake() { NTS_ItemContainerOverTake = nts, SequenzID = NTSequenzedControllerGeneral.CreateSequenzID() };
        NetworkMsgManager.SendMsgToAllClientsExceptMain(ntms, NTSettings.CHANNEL_RELIABLE);
    }

    private static Action<NTMessageBase, NTMsgInfo> OnNTMS_ItemContainerOverTakeAction = (NTMessageBase msg, NTMsgInfo msgInfo) => {
        NetworkMsgManager.PrintMsgLogClient(msgInfo);
        NTMS_ItemContainerOverTake ntms = (NTMS_ItemContainerOverTake)msg;
        // Client-side counterpart of the server attempt, run once the sequenced controller invokes
        // this delegate.
        ItemContainerManager.NTTryOverTakeItemContainerClient(ntms.NTS_ItemContainerOverTake);
    };

    public static void OnNTMS_ItemContainerOverTake(NTMS_ItemContainerOverTake ntMsg, NTMsgInfo msgInfo) {
        NetworkMainClient.NTSequenzedControllerGeneral.Execute(ntMsg.SequenzID, ntMsg, msgInfo, OnNTMS_ItemContainerOverTakeAction);
    }


}

/// <summary>
/// Client-to-host overtake request; the payload alone is on the wire, with no sequence ID in front.
/// </summary>
public class NTMC_ItemContainerOverTake : NTMessageBase {
    public NTS_ItemContainerOverTake NTS_ItemContainerOverTake;

    public NTMC_ItemContainerOverTake() {

    }

    public override void Serialize(NetworkWriter writer) {
        Unity.GeneratedNetworkCode._WriteNTS_ItemContainerOverTake_None(writer, NTS_ItemContainerOverTake);
    }

    public override void Deserialize(NetworkReader reader) {
        NTS_ItemContainerOverTake = Unity.GeneratedNetworkCode._ReadNTS_ItemContainerOverTake_None(reader);
    }
}

/// <summary>
/// Spawn chunk message: SequenzID is written first as a packed unsigned int, then the payload, and
/// Deserialize must read in the same order.
/// </summary>
public class NTMS_ItemContainerSpawn : NTMessageBase {
    public int SequenzID;
    public NTS_ItemContainersSpawn NTS_ItemContainersSpawn;

    public NTMS_ItemContainerSpawn() {

    }

    public override void Serialize(NetworkWriter writer) {
        // The int-to-uint cast keeps the bits, so a negative ID such as -1 is sent as 4294967295
        // and cast back to -1 on read.
        writer.WritePackedUInt32((uint)SequenzID);
        Unity.GeneratedNetworkCode._WriteNTS_ItemContainersSpawn_None(writer, NTS_ItemContainersSpawn);
    }

    public override void Deserialize(NetworkReader reader) {
        SequenzID = (int)reader.ReadPackedUInt32();
        NTS_ItemContainersSpawn = Unity.GeneratedNetworkCode._ReadNTS_ItemContainersSpawn_None(reader);
    }

}

public class NTMS_ItemContainerDestroy : NTMessageBase {
    public int SequenzID;
    public NTS_ItemContainersDestroy NTS_ItemContainersDestroy;

    public NTMS_ItemContainerDestroy() {

    }

    public override void Serialize(NetworkWriter writer) {
        writer.WritePackedUInt32((uint)SequenzID);
        Unity.GeneratedNetworkCode._WriteNTS_ItemContainersDestroy_None(writer, NTS_ItemContainersDestroy);
    }

    public override void Deserialize(NetworkReader reader) {
        SequenzID = (int)reader.ReadPackedUInt32();
        NTS_ItemContainersDestroy = Unity.GeneratedNetworkCode._ReadNTS_ItemContainersDestroy_None(reader);
    }
}

public class NTMS_ItemContainerChange : NTMessageBase {
    public int SequenzID;
    /// <summary>
    /// Holds a change batch; NTMS_ItemContainerRemove uses the same payload type and wire layout.
    /// </summary>
    public NTS_ItemContainersChange NTS_ItemContainersCount;

    public NTMS_ItemContainerChange() {

    }

    public override void Serialize(NetworkWriter writer) {
        writer.WritePackedUInt32((uint)SequenzID);
        Unity.GeneratedNetworkCode._WriteNTS_ItemContainersChange_None(writer, NTS_ItemContainersCount);
    }

    public override void Deserialize(NetworkReader reader) {
        SequenzID = (int)reader.ReadPackedUInt32();
        NTS_ItemContainersCount = Unity.GeneratedNetworkCode._ReadNTS_ItemContainersChange_None(reader);
    }
}

public class NTMS_ItemContainerRespawn : NTMessageBase {
    public int SequenzID;
    public NTS_ItemContainersRespawn NTS_ItemContainersRespawn;

    public NTMS_ItemContainerRespawn() {

    }

    public override void Serialize(NetworkWriter writer) {
        writer.WritePackedUInt32((uint)SequenzID);
        Unity.GeneratedNetworkCode._WriteNTS_ItemContainersRespawn_None(writer, NTS_ItemContainersRespawn);
    }

    public override void Deserialize(NetworkReader reader) {
        SequenzID = (int)reader.ReadPackedUInt32();
        NTS_ItemContainersRespawn = Unity.GeneratedNetworkCode._ReadNTS_ItemContainersRespawn_None(reader);
    }
}

public class NTMS_ItemContainerOverTake : NTMessageBase {
    public int SequenzID;
    public NTS_ItemContainerOverTake NTS_ItemContainerOverTake;

    public NTMS_ItemContainerOverTake() {

    }

    public override void Serialize(NetworkWriter writer) {
        writer.WritePackedUInt32((uint)SequenzID);
        Unity.GeneratedNetworkCode._WriteNTS_ItemContainerOverTake_None(writer, NTS_ItemContainerOverTake);
    }

    public override void Deserialize(NetworkReader reader) {
        SequenzID = (int)reader.ReadPackedUInt32();
        NTS_ItemContainerOverTake = Unity.GeneratedNetworkCode._ReadNTS_ItemContainerOverTake_None(reader);
    }
}

/// <summary>
/// Same wire layout as NTMS_ItemContainerChange; only the message type tells the client to remove
/// rather than change.
/// </summary>
public class NTMS_ItemContainerRemove : NTMessageBase {
    public int SequenzID;
    public NTS_ItemContainersChange NTS_ItemContainersCount;

    public NTMS_ItemContainerRemove() {

    }

    public override void Serialize(NetworkWriter writer) {
        writer.WritePackedUInt32((uint)SequenzID);
        Unity.GeneratedNetworkCode._WriteNTS_ItemContainersChange_None(writer, NTS_ItemContainersCount);
    }

    public override void Deserialize(NetworkReader reader) {
        SequenzID = (int)reader.ReadPackedUInt32();
        NTS_ItemContainersCount = Unity.GeneratedNetworkCode._ReadNTS_ItemContainersChange_None(reader);
    }
}

/// <summary>
/// Batch of container network IDs to destroy, sharing one TimeStamp and Reason byte.
/// </summary>
public struct NTS_ItemContainersDestroy {
    public long TimeStamp;
    public int[] NTIdentidyIDs;
    public byte Reason;

    const int SPLIT_COUNT = 25;

    /// <summary>
    /// Reads the array length directly, so a default-constructed struct, whose array is null,
    /// throws here instead of reporting empty.
    /// </summary>
    public bool IsEmpty() { return NTIdentidyIDs.Length == 0; }


    /// <summary>
    /// Shared by every GetSplitList call of this struct; each call clears it and returns the same
    /// list instance.
    /// </summary>
    static List<NTS_ItemContainersDestroy> ntsDestroy = new List<NTS_ItemContainersDestroy>();

    public static List<NTS_ItemContainersDestroy> GetSplitList(NTS_ItemContainersDestroy nts) {
        ntsDestroy.Clear();

        // Ceiling division: 60 IDs give (59 / 25) + 1 = 3 chunks, and exactly 25 IDs give (24 /
        // 25) + 1 = 1 chunk.
        int splitCount = (nts.NTIdentidyIDs.Length - 1) / SPLIT_COUNT + 1;

        int index = 0;

        for (int i = 0; i < splitCount; i++) {
            NTS_ItemContainersDestroy newnts = new NTS_ItemContainersDestroy();
            // The last chunk takes only what is left; with 60 IDs, index is 50 on the third pass,
            // so count = min(25, 10) = 10.
            int count = Mathf.Min(SPLIT_COUNT, nts.NTIdentidyIDs.Length - index);
            newnts.TimeStamp = nts.TimeStamp;
            newnts.NTIdentidyIDs = new int[count];
            newnts.Reason = nts.Reason;
            for (int j = 0; j < count; j++) {
                // index runs across chunks, not within them, so every source entry is copied
                // exactly once, in order.
                newnts.NTIdentidyIDs[j] = nts.NTIdentidyIDs[index];
                index++;
            }

            ntsDestroy.Add(newnts);
        }

        return ntsDestroy;
    }
}

/// <summary>
/// Batch of containers to spawn, sharing one TimeStamp and ItemTransportType that are repeated in
/// every chunk.
/// </summary>
public struct NTS_ItemContainersSpawn {
    public long TimeStamp;
    public byte ItemTransportType;
    public NTS_ItemContainer[] NTS_ItemContainer;

    const int SPLIT_COUNT = 25;

    public bool IsEmpty() { return NTS_ItemContainer.Length == 0; }


    /// <summary>
    /// Static buffer reused by every spawn split; its contents are replaced on the next call.
    /// </summary>
    static List<NTS_ItemContainersSpawn> ntsDestroy = new List<NTS_ItemContainersSpawn>();

    public static List<NTS_ItemContainersSpawn> GetSplitList(NTS_ItemContainersSpawn nts) {
        ntsDestroy.Clear();

        int splitCount = (nts.NTS_ItemContainer.Length - 1) / SPLIT_COUNT + 1;

        int index = 0;

        for (int i = 0; i < splitCount; i++) {
            NTS_ItemContainersSpawn newnts = new NTS_ItemContainersSpawn();
            int count = Mathf.Min(SPLIT_COUNT, nts.NTS_ItemContainer.Length - index);
            newnts.TimeStamp = nts.TimeStamp;
            newnts.ItemTransportType = nts.ItemTransportType;
            newnts.NTS_ItemContainer = new NTS_ItemContainer[count];
            for (int j = 0; j < count; j++) {
                newnts.NTS_ItemContainer[j] = nts.NTS_ItemContainer[index];
                index++;
            }

            ntsDestroy.Add(newnts);
        }

        return ntsDestroy;
    }

    /// <summary>
    /// Gives an empty but non-null array, so IsEmpty returns true without throwing and
    /// SendItemContainerSpawnServer sends nothing.
    /// </summary>
    public static NTS_ItemContainersSpawn Null() {
        return new NTS_ItemContainersSpawn() { NTS_ItemContainer = new NTS_ItemContainer[0] };
    }
}

/// <summary>
/// Batch of container changes; Type and TimeStamp are repeated in each chunk, which holds up to 50
/// entries.
/// </summary>
public struct NTS_ItemContainersChange {
    public byte Type;
    public long TimeStamp;
    public NTS_ItemContainerChange[] NTS_ItemContainerChange;

    const int SPLIT_COUNT = 50;

    public bool IsEmpty() { return NTS_ItemContainerChange.Length == 0; }

    /// <summary>
    /// One static buffer for every GetSplitList call of this struct, whether the caller is change
    /// or remove.
    /// </summary>
    static List<NTS_ItemContainersChange> ntss = new List<NTS_ItemContainersChange>();

    public static List<NTS_ItemContainersChange> GetSplitList(NTS_ItemContainersChange nts) {
        ntss.Clear();

        int splitCount = (nts.NTS_ItemContainerChange.Length - 1) / SPLIT_COUNT + 1;

        int index = 0;

        for (int i = 0; i < splitCount; i++) {
            NTS_ItemContainersChange newnts = new NTS_ItemContainersChange();
            int count = Mathf.Min(SPLIT_COUNT, nts.NTS_ItemContainerChange.Length - index);
            newnts.NTS_ItemContainerChange = new NTS_ItemContainerChange[count];
            newnts.TimeStamp = nts.TimeStamp;
            newnts.Type = nts.Type;
            for (int j = 0; j < count; j++) {
                newnts.NTS_ItemContainerChange[j] = nts.NTS_ItemContainerChange[index];
                index++;
            }

            ntss.Add(newnts);
        }

        return ntss;
    }
}

/// <summary>
/// Batch of containers to respawn; it is split at 25 per chunk, and only TimeStamp is shared by the
/// chunks.
/// </summary>
public struct NTS_ItemContainersRespawn {
    public long TimeStamp;
    public NTS_ItemContainerRespawn[] NTS_ItemContainerRespawn;

    const int SPLIT_COUNT = 25;

    public bool IsEmpty() { return NTS_ItemContainerRespawn.Length == 0; }

    static List<NTS_ItemContainersRespawn> ntss = new List<NTS_ItemContainersRespawn>();

    public static List<NTS_ItemContainersRespawn> GetSplitList(NTS_ItemContainersRespawn nts) {
        ntss.Clear();

        int splitCount = (nts.NTS_ItemContainerRespawn.Length - 1) / SPLIT_COUNT + 1;

        int index = 0;

        for (int i = 0; i < splitCount; i++) {
            NTS_ItemContainersRespawn newnts = new NTS_ItemContainersRespawn();
            int count = Mathf.Min(SPLIT_COUNT, nts.NTS_ItemContainerRespawn.Length - index);
            newnts.NTS_ItemContainerRespawn = new NTS_ItemContainerRespawn[count];
            newnts.TimeStamp = nts.TimeStamp;
            for (int j = 0; j < count; j++) {
                newnts.NTS_ItemContainerRespawn[j] = nts.NTS_ItemContainerRespawn[index];
                index++;
            }

            ntss.Add(newnts);
        }

        return ntss;
    }
}

/// <summary>
/// Wire snapshot of one container: its identity, its terrain block as a network ID, and the item
/// unit held in its slot.
/// </summary>
public struct NTS_ItemContainer {
    public NTS_NTIdentity NTS_NTIdentity;
    public NTS_ItemUnitResource NTS_ItemUnit;
    public int TerrainBlock;


    /// <summary>
    /// Builds the snapshot from a live container; TerrainBlock becomes an int ID from
    /// NTIdentityManager, not a reference.
    /// </summary>
    public static NTS_ItemContainer ConvertFrom(ItemContainer itemContainer) {
        return new NTS_ItemContainer() {
            NTS_NTIdentity = global::NTS_NTIdentity.ConvertFrom(itemContainer.NTIdentity),
            TerrainBlock = NTIdentityManager.GetTerrainBlockNTID(itemContainer.TerrainBlock),
            NTS_ItemUnit = NTS_ItemUnitResource.ConvertFrom(itemContainer.ItemSlot.ItemUnit)
        };
    }
}

/// <summary>
/// Wire form of an item unit; ItemID -1 means there is no unit, and ReferencedObjectID -1 means
/// there is no linked object.
/// </summary>
public struct NTS_ItemUnitResource {
    public int ItemID;
    public int Count;
    public ItemUnitResource.StatusX Status;
    public int ReferencedObjectID;

    /// <summary>
    /// Only ItemID is set to -1; the rest stay at their defaults, and ConvertTo maps this back to
    /// default(ItemUnitResource).
    /// </summary>
    public static NTS_ItemUnitResource Null() {
        return new NTS_ItemUnitResource() { ItemID = -1 };
    }

    public static NTS_ItemUnitResource ConvertFrom(ItemUnitResource itemUnit) {
        int refOID = -1;
        // Only a Creature reference gets its network ID sent; any other referenced object is sent
        // as -1 and comes back as null on the receiving side.
        if (itemUnit.ReferencedObject != null && itemUnit.ReferencedObject is Creature) {
            refOID = ((Creature)itemUnit.ReferencedObject).NTIdentity.ID;
        }

        return new NTS_ItemUnitResource() {
            ItemID = itemUnit.Item.PSIItem.ID,
            Count = itemUnit.Count,
            Status = itemUnit.Status,
            ReferencedObjectID = refOID
        };
    }

    /// <summary>
    /// Rebuilds a live unit: -1 gives the default value; otherwise the referenced object is looked
    /// up by network ID (when not -1) and the item by ID, then both go to NewItemUnitResource with
    /// the count and status.
    /// </summary>
    public static ItemUnitResource ConvertTo(NTS_ItemUnitResource nts) {
        if (nts.ItemID == -1) {
            return default(ItemUnitResource);
        }

        object refObj = null;
        if (nts.ReferencedObjectID != -1) {
            refObj = NTIdentityManager.GetObjectAs<object>(nts.ReferencedObjectID);
        }

        return ItemUnitResource.NewItemUnitResource(ItemDataBase.GetItemByID<ItemResource>(nts.ItemID), nts.Count, refObj, nts.Status);
    }

}
