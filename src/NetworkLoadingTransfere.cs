/*
 * Defines the network messages exchanged while a game loads or a new game is being set up. Each
 * message writes its fields in Serialize and reads them back in the same order in Deserialize, so
 * that order is the wire format. The start-info messages carry NPC, pet and item sequence objects
 * plus a SequenzID and an IsFinished flag. The three GetSplitList helpers cut one large sequence
 * into fixed-size pieces that fit those single-sequence fields. The client-state messages carry
 * load-manager enum values as plain ints.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// Pairs one terrain map with a sequence number.
/// </summary>
public class NTMS_LoadSendTerrainMap : NTMessageBase
{
    public int SequenzID;
    public NTS_TerrainMap NTS_TerrainMap;

    public NTMS_LoadSendTerrainMap()
    {

    }

    public override void Serialize(NetworkWriter writer)
    {
        // The packed ID goes first and the map second; Deserialize must read in this order, or
        // every later byte is misread.
        writer.WritePackedUInt32((uint)SequenzID);
        writer.Write(NTS_TerrainMap);
    }

    public override void Deserialize(NetworkReader reader)
    {
        // The int travels through an unchecked uint cast, so a negative ID round-trips to the same
        // value but takes the longest packed encoding.
        SequenzID = (int)reader.ReadPackedUInt32();
        NTS_TerrainMap = reader.ReadNTS_TerrainMap();
    }
}

/// <summary>
/// Carries one batch of start data. Unlike NTMC_LoadSendStartInfos it also carries TechSpeedMode
/// and OwnerID, so the two payloads cannot be read with each other's Deserialize.
/// </summary>
public class NTMS_LoadSendStartInfos : NTMessageBase
{
    public Vector2 StartPosition;

    /// <summary>
    /// Used to sort if package missing, if for some reason
    /// </summary>
    public int SequenzID;
    public Settings.TECHSPEEDMODE TechSpeedMode;
    public int[] ScienceFields;
    public NTS_NpcInitInfosSequenz NTS_NpcInitInfosSequenz;
    public NTS_PetInitInfoSequenz NTS_PetInitInfoSequenz;
    public NTS_ItemUnitSequenz NTS_ItemUnitSequenz;
    public bool IsFinished;
    public int OwnerID;

    public NTMS_LoadSendStartInfos()
    {

    }

    public override void Serialize(NetworkWriter writer)
    {
        writer.WritePackedUInt32((uint)SequenzID);
        writer.Write(StartPosition);
        // The enum is sent as a 32-bit int and cast back without a range check, so both ends need
        // identical enum numbering.
        writer.Write((int)TechSpeedMode);
        writer.Write(ScienceFields);
        writer.Write(NTS_NpcInitInfosSequenz);
        writer.Write(NTS_PetInitInfoSequenz);
        writer.Write(NTS_ItemUnitSequenz);
        // IsFinished and then OwnerID close the payload; adding a field means inserting it at the
        // same position in both methods.
        writer.Write(IsFinished);
        writer.WritePackedUInt32((uint)OwnerID);
    }

    public override void Deserialize(NetworkReader reader)
    {
        SequenzID = (int)reader.ReadPackedUInt32();
        StartPosition = reader.ReadVector2();
        TechSpeedMode = (Settings.TECHSPEEDMODE)reader.ReadInt32();
        ScienceFields = reader.ReadArrayInt32();
        NTS_NpcInitInfosSequenz = reader.ReadNTS_NpcInitInfosSequenz();
        NTS_PetInitInfoSequenz = reader.ReadNTS_PetInitInfoSequenz();
        NTS_ItemUnitSequenz = reader.ReadNTS_ItemUnitSequenz();
        IsFinished = reader.ReadBoolean();
        OwnerID = (int)reader.ReadPackedUInt32();
    }
}

/// <summary>
/// Holds NPC init infos and splits them into pieces of SPLIT_COUNT entries.
/// </summary>
public class NTS_NpcInitInfosSequenz
{
    /// <summary>
    /// Every GetSplitList call clears and returns this same static list, so a caller must finish
    /// with one result before the next call replaces its contents.
    /// </summary>
    private static List<NTS_NpcInitInfosSequenz> list = new List<NTS_NpcInitInfosSequenz>();
    private const int SPLIT_COUNT = 3;
    public NTS_NpcInitInfo[] NTS_NpcInitInfos;

    public static List<NTS_NpcInitInfosSequenz> GetSplitList(NTS_NpcInitInfosSequenz nts)
    {
        list.Clear();
        // Ceiling division: 7 infos give (7 - 1) / 3 + 1 = 3 pieces of 3, 3 and 1. An empty array
        // gives -1 / 3 = 0 in C#, so the result is one empty piece, never an empty list.
        int pieceCount = (nts.NTS_NpcInitInfos.Length - 1) / SPLIT_COUNT + 1;
        int sourceIndex = 0;
        for (int piece = 0; piece < pieceCount; ++piece)
        {
            NTS_NpcInitInfosSequenz npcInitInfosSequenz = new NTS_NpcInitInfosSequenz();
            // Only the last piece can be short. sourceIndex keeps running across pieces, so
            // concatenating the pieces restores the original order.
            int count = Mathf.Min(SPLIT_COUNT, nts.NTS_NpcInitInfos.Length - sourceIndex);
            npcInitInfosSequenz.NTS_NpcInitInfos = new NTS_NpcInitInfo[count];
            for (int i = 0; i < count; ++i)
            {
                npcInitInfosSequenz.NTS_NpcInitInfos[i] = nts.NTS_NpcInitInfos[sourceIndex];
                ++sourceIndex;
            }
            list.Add(npcInitInfosSequenz);
        }
        return list;
    }
}

/// <summary>
/// Same split as the NPC sequence, applied to animal init infos, three per piece.
/// </summary>
public class NTS_PetInitInfoSequenz
{
    /// <summary>
    /// Shared static result list, cleared on each call just like the NPC version.
    /// </summary>
    private static List<NTS_PetInitInfoSequenz> list = new List<NTS_PetInitInfoSequenz>();
    private const int SPLIT_COUNT = 3;
    public NTS_AnimalInitInfo[] NTS_AnimalInitInfos;

    public static List<NTS_PetInitInfoSequenz> GetSplitList(NTS_PetInitInfoSequenz nts)
    {
        list.Clear();
        // With 4 animals, (4 - 1) / 3 + 1 = 2 pieces, holding 3 and 1 entries.
        int pieceCount = (nts.NTS_AnimalInitInfos.Length - 1) / SPLIT_COUNT + 1;
        int sourceIndex = 0;
        for (int piece = 0; piece < pieceCount; ++piece)
        {
            NTS_PetInitInfoSequenz petInitInfoSequenz = new NTS_PetInitInfoSequenz();
            int count = Mathf.Min(SPLIT_COUNT, nts.NTS_AnimalInitInfos.Length - sourceIndex);
            petInitInfoSequenz.NTS_AnimalInitInfos = new NTS_AnimalInitInfo[count];
            for (int i = 0; i < count; ++i)
            {
                petInitInfoSequenz.NTS_AnimalInitInfos[i] = nts.NTS_AnimalInitInfos[sourceIndex];
                ++sourceIndex;
            }
            list.Add(petInitInfoSequenz);
        }
        return list;
    }
}

/// <summary>
/// Same split for item units, with a larger piece size of 50.
/// </summary>
public class NTS_ItemUnitSequenz
{
    private static List<NTS_ItemUnitSequenz> list = new List<NTS_ItemUnitSequenz>();
    private const int SPLIT_COUNT = 50;
    public NTS_ItemUnitResource[] NTS_ItemUnits;

    public static List<NTS_ItemUnitSequenz> GetSplitList(NTS_ItemUnitSequenz nts)
    {
        list.Clear();
        // For 120 items, 119 / 50 + 1 = 3 pieces of 50, 50 and 20. Exactly 100 items give 99 / 50
        // + 1 = 2 full pieces.
        int pieceCount = (nts.NTS_ItemUnits.Length - 1) / SPLIT_COUNT + 1;
        int sourceIndex = 0;
        for (int piece = 0; piece < pieceCount; ++piece)
        {
            NTS_ItemUnitSequenz itemUnitSequenz = new NTS_ItemUnitSequenz();
            int count = Mathf.Min(SPLIT_COUNT, nts.NTS_ItemUnits.Length - sourceIndex);
            itemUnitSequenz.NTS_ItemUnits = new NTS_ItemUnitResource[count];
            for (int i = 0; i < count; ++i)
            {
                itemUnitSequenz.NTS_ItemUnits[i] = nts.NTS_ItemUnits[sourceIndex];
                ++sourceIndex;
            }
            list.Add(itemUnitSequenz);
        }
        return list;
    }
}

/// <summary>
/// Sends a terrain map together with an update counter that is written before the map.
/// </summary>
public class NTMS_NewGameTerrainMapUpdate : NTMessageBase
{
    public int LastUpdateID;
    public NTS_TerrainMap NTS_TerrainMap;

    public NTMS_NewGameTerrainMapUpdate()
    {

    }

    public override void Serialize(NetworkWriter writer)
    {
        // Packed before the map; Deserialize reads it first for the same reason.
        writer.WritePackedUInt32((uint)LastUpdateID);
        writer.Write(NTS_TerrainMap);
    }

    public override void Deserialize(NetworkReader reader)
    {
        LastUpdateID = (int)reader.ReadPackedUInt32();
        NTS_TerrainMap = reader.ReadNTS_TerrainMap();
    }
}

public class NTMS_NewGameStartPositionsUpdate : NTMessageBase
{
    public NTS_NewGameStartPositionsUpdate NTS_NewGameStartPositionsUpdate;

    /// <summary>
    /// Not used, just to make sure the package has arrived
    /// </summary>
    public int LastUpdateID;

    public NTMS_NewGameStartPositionsUpdate()
    {

    }

    public override void Serialize(NetworkWriter writer)
    {
        // The ID is written first and read first; the payload follows.
        writer.WritePackedUInt32((uint)LastUpdateID);
        writer.Write(NTS_NewGameStartPositionsUpdate);
    }

    public override void Deserialize(NetworkReader reader)
    {
        LastUpdateID = (int)reader.ReadPackedUInt32();
        NTS_NewGameStartPositionsUpdate = reader.ReadNTS_NewGameStartPositionsUpdate();
    }
}


/// <summary>
/// Has only the start-position payload and no LastUpdateID, so its layout differs from
/// NTMS_NewGameStartPositionsUpdate.
/// </summary>
public class NTMC_NewGameStartPositionsUpdate : NTMessageBase
{
    public NTS_NewGameStartPositionsUpdate NTS_NewGameStartPositionsUpdate;

    public NTMC_NewGameStartPositionsUpdate()
    {

    }

    public override void Serialize(NetworkWriter writer)
    {
        writer.Write(NTS_NewGameStartPositionsUpdate);
    }

    public override void Deserialize(NetworkReader reader)
    {
        NTS_NewGameStartPositionsUpdate = reader.ReadNTS_NewGameStartPositionsUpdate();
    }
}

/// <summary>
/// Same field order as NTMS_LoadSendStartInfos, minus TechSpeedMode between StartPosition and
/// ScienceFields and minus the trailing OwnerID.
/// </summary>
public class NTMC_LoadSendStartInfos : NTMessageBase
{
    public Vector2 StartPosition;

    /// <summary>
    /// Used to sort if package missing, if for some reason
    /// </summary>
    public int SequenzID;
    public int[] ScienceFields;
    public NTS_NpcInitInfosSequenz NTS_NpcInitInfosSequenz;
    public NTS_PetInitInfoSequenz NTS_PetInitInfoSequenz;
    public NTS_ItemUnitSequenz NTS_ItemUnitSequenz;
    public bool IsFinished;

    public NTMC_LoadSendStartInfos()
    {

    }

    public override void Serialize(NetworkWriter writer)
    {
        writer.WritePackedUInt32((uint)SequenzID);
        writer.Write(StartPosition);
        writer.Write(ScienceFields);
        writer.Write(NTS_NpcInitInfosSequenz);
        writer.Write(NTS_PetInitInfoSequenz);
        writer.Write(NTS_ItemUnitSequenz);
        // IsFinished is the last field here, so Deserialize stops after reading it.
        writer.Write(IsFinished);
    }

    public override void Deserialize(NetworkReader reader)
    {
        SequenzID = (int)reader.ReadPackedUInt32();
        StartPosition = reader.ReadVector2();
        ScienceFields = reader.ReadArrayInt32();
        NTS_NpcInitInfosSequenz = reader.ReadNTS_NpcInitInfosSequenz();
        NTS_PetInitInfoSequenz = reader.ReadNTS_PetInitInfoSequenz();
        NTS_ItemUnitSequenz = reader.ReadNTS_ItemUnitSequenz();
        IsFinished = reader.ReadBoolean();
    }
}

//MAIN LOAD CLIENTS
public class NTMC_NTMLMClientCreateStateChange : NTMessageBase
{
    /// <summary>
    /// Sent as the enum's int value and cast back unchecked on receipt.
    /// </summary>
    public NetworkMainLoadManager.CLIENT_CREATE_STATE ClientCreateState;

    public NTMC_NTMLMClientCreateStateChange()
    {

    }

    public override void Serialize(NetworkWriter writer)
    {
        writer.Write((int)ClientCreateState);
    }

    public override void Deserialize(NetworkReader reader)
    {
        ClientCreateState = (NetworkMainLoadManager.CLIENT_CREATE_STATE)reader.ReadInt32();
    }
}


public class NTMC_NTMLMClientLoadStateChange : NTMessageBase
{
    /// <summary>
    /// Encoded like the create state: one int, with no range check when it is read.
    /// </summary>
    public NetworkMainLoadManager.CLIENT_LOAD_STATE ClientLoadState;

    public NTMC_NTMLMClientLoadStateChange()
    {

    }

    public override void Serialize(NetworkWriter writer)
    {
        writer.Write((int)ClientLoadState);
    }

    public override void Deserialize(NetworkReader reader)
    {
        ClientLoadState = (NetworkMainLoadManager.CLIENT_LOAD_STATE)reader.ReadInt32();
    }
}
