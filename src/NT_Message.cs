/*
 * Defines the message payloads exchanged over Unity's UNet layer for loading, state changes, chat,
 * player movement and tests. Each class derives from NTMessageBase and overrides Serialize and
 * Deserialize. Deserialize must read the fields in exactly the order and encoding Serialize wrote
 * them, or every later field in the message is misread. Composite structs go through NetworkWriter
 * and NetworkReader extension methods with the _None suffix, and plain ints go through packed or
 * fixed-width calls.
 */
using UnityEngine;
using UnityEngine.Networking;

#region Test

public class NTMS_Test : NTMessageBase
{
    /// <summary>
    /// Sent as a packed UInt64, so small positive times take few bytes. The cast from long to ulong
    /// and back also round-trips negative values.
    /// </summary>
    public long NTTime;
    public int ID;
    public bool Value;

    public override void Serialize(NetworkWriter writer)
    {
        writer.WritePackedUInt64((ulong)NTTime);
        // Packed encoding: the int is cast to uint, so -1 becomes 4294967295 and takes five bytes,
        // then casts back to -1 when read.
        writer.WritePackedUInt32((uint)ID);
        writer.Write(Value);
    }

    public override void Deserialize(NetworkReader reader)
    {
        NTTime = (long)reader.ReadPackedUInt64();
        ID = (int)reader.ReadPackedUInt32();
        Value = reader.ReadBoolean();
    }
}

#endregion




/********************
**********NTPLAYER MOVEMENT
********************/
public class NTMS_NTPlayerUpdateMovement : NTMessageBase
{
    public NTS_NTPlayerMovement NTS_NTPlayerMovement;

    public override void Serialize(NetworkWriter writer)
    {
        // Writes the NTS_NTPlayerMovement field declared above.
        writer.WriteNTS_NTPlayerMovement_None(NTS_NTPlayerMovement);
    }

    public override void Deserialize(NetworkReader reader)
    {
        NTS_NTPlayerMovement = reader.ReadNTS_NTPlayerMovement_None();
    }
}
//NTMessage for Chat
public class NTMS_ChatMsg: NTMessageBase
{
    /// <summary>
    /// Sender's client ID. The NTMC_ChatMsg payload carries only the text.
    /// </summary>
    public int ClientID;
    public string Msg;

    public NTMS_ChatMsg()
    {
    }



    public override void Serialize(NetworkWriter writer)
    {
        writer.WritePackedUInt32((uint)ClientID);
        writer.Write(Msg);
    }

    public override void Deserialize(NetworkReader reader)
    {
        ClientID = (int)reader.ReadPackedUInt32();
        Msg = reader.ReadString();
    }
}
//NTMS:  kommt von NTServer:
//NTMLMServerLoadStart > zu Clients: Start the loading Process of Data
public class NTMS_NTMLMClientCreateStart : NTMessageBase
{
    public NTS_TerrainMap NTS_TerrainMap;


    public override void Serialize(NetworkWriter writer)
    {
        writer.WriteNTS_TerrainMap_None(NTS_TerrainMap);
    }


    public override void Deserialize(NetworkReader reader)
    {
        NTS_TerrainMap = reader.ReadNTS_TerrainMap_None();
    }
}
//NTMS:  kommt von NTServer:NTMLM
//NTMLMServerLoadStart > zu Clients: Start the loading Process of Data
public class NTMS_NTMLMClientLoadStart : NTMessageBase
{
    public NTS_LoadNTSettings NTS_LoadNTSettings;
    public NTS_LargeDataHead NTS_LargeDataHead;
    public NTS_LoadOwnerIDMappersB NTS_LoadOwnerIDMappers;
    /// <summary>
    /// Written after the three structs and read back in the same position.
    /// </summary>
    public string SaveFileVersion;


    public override void Serialize(NetworkWriter writer)
    {
        writer.WriteNTS_LoadNTSettings_None(NTS_LoadNTSettings);
        writer.WriteNTS_LargeDataHead_None(NTS_LargeDataHead);
        writer.WriteNTS_LoadOwnerIDMappersB_None(NTS_LoadOwnerIDMappers);
        writer.Write(SaveFileVersion);
    }


    public override void Deserialize(NetworkReader reader)
    {
        NTS_LoadNTSettings = reader.ReadNTS_LoadNTSettings_None();
        NTS_LargeDataHead = reader.ReadNTS_LargeDataHead_None();
        NTS_LoadOwnerIDMappers = reader.ReadNTS_LoadOwnerIDMappersB_None();
        SaveFileVersion = reader.ReadString();
    }
}
public class NTMS_LargeDataData : NTMessageBase
{
    public int TestIndex;
    public NTS_LargeDataData NTS_LargeDataData;


    public override void Serialize(NetworkWriter writer)
    {
        // TestIndex comes before the data block, so it must also be read first.
        writer.WritePackedUInt32((uint)TestIndex);
        writer.WriteNTS_LargeDataData_None(NTS_LargeDataData);
    }


    public override void Deserialize(NetworkReader reader)
    {
        TestIndex = (int)reader.ReadPackedUInt32();
        NTS_LargeDataData = reader.ReadNTS_LargeDataData_None();

    }
}
//NTMS:  kommt von NTServer:
//NTMLMServerCreateStateChange > zu Clients: informiert die Clients das Sie jetzt z.B auf Loading umschalten sollen
public class NTMS_NTMLMClientCreateStateChange : NTMessageBase
{
    /// <summary>
    /// Sent as a full 4-byte Int32 through writer.Write(int), not packed, and cast back to the enum
    /// when read. Sender and receiver therefore need the same enum numbering.
    /// </summary>
    public NetworkMainLoadManager.CLIENT_CREATE_STATE ClientCreateState;



    public override void Serialize(NetworkWriter writer)
    {
        writer.Write((int)ClientCreateState);
    }


    public override void Deserialize(NetworkReader reader)
    {
        ClientCreateState = (NetworkMainLoadManager.CLIENT_CREATE_STATE)reader.ReadInt32();
    }
}
//NTMS:  kommt von NTServer:
//NTMLMServerCreateStateChange > zu Clients: informiert die Clients das Sie jetzt z.B auf Loading umschalten sollen
public class NTMS_NTMLMClientLoadStateChange : NTMessageBase
{
    /// <summary>
    /// Uses the same Int32 encoding as the create state, so CLIENT_LOAD_STATE must be numbered the
    /// same on both sides.
    /// </summary>
    public NetworkMainLoadManager.CLIENT_LOAD_STATE ClientLoadState;



    public override void Serialize(NetworkWriter writer)
    {
        writer.Write((int)ClientLoadState);
    }


    public override void Deserialize(NetworkReader reader)
    {
        ClientLoadState = (NetworkMainLoadManager.CLIENT_LOAD_STATE)reader.ReadInt32();
    }
}
#region Test

public class NTMC_Test : NTMessageBase
{
    /// <summary>
    /// An int here, unlike the long NTTime in NTMS_Test, so it uses the packed UInt32 encoding.
    /// </summary>
    public int NTTime;


    public override void Serialize(NetworkWriter writer)
    {
        writer.WritePackedUInt32((uint)NTTime);
    }

    public override void Deserialize(NetworkReader reader)
    {
        NTTime = (int)reader.ReadPackedUInt32();
    }
}

#endregion


//NTMS:  kommt von NTServer:
//NTMC_NTPlayerUpdateMovement > zu Anderen Clients: Update des Clienten vom Client aus
//NTMS:  kommt von NTClient:
//NTMC_NTPlayerUpdateMovement > zu Server: Update des Clienten vom Client aus
public class NTMC_NTPlayerUpdateMovement : NTMessageBase
{
    public NTS_NTPlayerMovement NTS_NTPlayerMovement;

    public override void Serialize(NetworkWriter writer)
    {
        writer.WriteNTS_NTPlayerMovement_None(NTS_NTPlayerMovement);
    }

    public override void Deserialize(NetworkReader reader)
    {
        NTS_NTPlayerMovement = reader.ReadNTS_NTPlayerMovement_None();

    }
}
//NTMessage for Chat
public class NTMC_ChatMsg: NTMessageBase
{
    /// <summary>
    /// Only the text is sent; the sender is not part of this payload.
    /// </summary>
    public string Msg;

    public NTMC_ChatMsg()
    {
    }



    public override void Serialize(NetworkWriter writer)
    {
        writer.Write(Msg);
    }

    public override void Deserialize(NetworkReader reader)
    {
        Msg = reader.ReadString();
    }
}
public class NTMC_NTMLMClientLoadDataNext : NTMessageBase
{
    /// <summary>
    /// Packed UInt32, like the TestIndex of NTMS_LargeDataData.
    /// </summary>
    public int TestIndex;
    public NTMC_NTMLMClientLoadDataNext()
    {
    }

    public override void Serialize(NetworkWriter writer)
    {
        writer.WritePackedUInt32((uint)TestIndex);
    }

    public override void Deserialize(NetworkReader reader)
    {
        TestIndex = (int)reader.ReadPackedUInt32();
    }
}
