using UnityEngine.Networking;

/// <summary>
/// Host to clients: an applied NTS_StateUpdateBCMPriority, with the sequence id and the owner id of the player who sent it.
/// </summary>
public class NTMS_StateUpdateBCMPriority : NTMessageBase
{
    public int SequenzID;
    public int OwnerID;
    public NTS_StateUpdateBCMPriority NTS_StateUpdateBCMPriority;

    public override void Serialize(NetworkWriter writer)
    {
        writer.WritePackedUInt32((uint)SequenzID);
        writer.WritePackedUInt32((uint)OwnerID);
        Unity.GeneratedNetworkCode._WriteNTS_StateUpdateBCMPriority_None(writer, NTS_StateUpdateBCMPriority);
    }

    public override void Deserialize(NetworkReader reader)
    {
        SequenzID = (int)reader.ReadPackedUInt32();
        OwnerID = (int)reader.ReadPackedUInt32();
        NTS_StateUpdateBCMPriority = Unity.GeneratedNetworkCode._ReadNTS_StateUpdateBCMPriority_None(reader);
    }
}
