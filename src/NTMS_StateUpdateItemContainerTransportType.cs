using UnityEngine.Networking;

/// <summary>
/// Host to clients: an applied NTS_StateUpdateItemContainerTransportType, with the sequence id and the owner id of the player who sent it.
/// </summary>
public class NTMS_StateUpdateItemContainerTransportType : NTMessageBase
{
    public int SequenzID;
    public int OwnerID;
    public NTS_StateUpdateItemContainerTransportType NTS_StateUpdateItemContainerTransportType;

    public override void Serialize(NetworkWriter writer)
    {
        writer.WritePackedUInt32((uint)SequenzID);
        writer.WritePackedUInt32((uint)OwnerID);
        Unity.GeneratedNetworkCode._WriteNTS_StateUpdateItemContainerTransportType_None(writer, NTS_StateUpdateItemContainerTransportType);
    }

    public override void Deserialize(NetworkReader reader)
    {
        SequenzID = (int)reader.ReadPackedUInt32();
        OwnerID = (int)reader.ReadPackedUInt32();
        NTS_StateUpdateItemContainerTransportType = Unity.GeneratedNetworkCode._ReadNTS_StateUpdateItemContainerTransportType_None(reader);
    }
}
