using UnityEngine.Networking;

/// <summary>
/// Host to clients: an applied NTS_StateUpdateNpcJobSectionType, with the sequence id and the owner id of the player who sent it.
/// </summary>
public class NTMS_StateUpdateNpcJobSectionType : NTMessageBase
{
    public int SequenzID;
    public int OwnerID;
    public NTS_StateUpdateNpcJobSectionType NTS_StateUpdateNpcJobSectionType;

    public override void Serialize(NetworkWriter writer)
    {
        writer.WritePackedUInt32((uint)SequenzID);
        writer.WritePackedUInt32((uint)OwnerID);
        Unity.GeneratedNetworkCode._WriteNTS_StateUpdateNpcJobSectionType_None(writer, NTS_StateUpdateNpcJobSectionType);
    }

    public override void Deserialize(NetworkReader reader)
    {
        SequenzID = (int)reader.ReadPackedUInt32();
        OwnerID = (int)reader.ReadPackedUInt32();
        NTS_StateUpdateNpcJobSectionType = Unity.GeneratedNetworkCode._ReadNTS_StateUpdateNpcJobSectionType_None(reader);
    }
}
