using UnityEngine.Networking;

/// <summary>
/// Host to clients: an applied NTS_StateUpdateNpcOverviewInfo, with the sequence id and the owner id of the player who sent it.
/// </summary>
public class NTMS_StateUpdateNpcOverviewInfo : NTMessageBase
{
    public int SequenzID;
    public int OwnerID;
    public NTS_StateUpdateNpcOverviewInfo NTS_StateUpdateNpcOverviewInfo;

    public override void Serialize(NetworkWriter writer)
    {
        writer.WritePackedUInt32((uint)SequenzID);
        writer.WritePackedUInt32((uint)OwnerID);
        Unity.GeneratedNetworkCode._WriteNTS_StateUpdateNpcOverviewInfo_None(writer, NTS_StateUpdateNpcOverviewInfo);
    }

    public override void Deserialize(NetworkReader reader)
    {
        SequenzID = (int)reader.ReadPackedUInt32();
        OwnerID = (int)reader.ReadPackedUInt32();
        NTS_StateUpdateNpcOverviewInfo = Unity.GeneratedNetworkCode._ReadNTS_StateUpdateNpcOverviewInfo_None(reader);
    }
}
