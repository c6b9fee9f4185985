using UnityEngine.Networking;

/// <summary>
/// Host to clients: an applied NTS_StateUpdateNpcJobSections, with the sequence id and the owner id of the player who sent it.
/// </summary>
public class NTMS_StateUpdateNpcJobSections : NTMessageBase
{
    public int SequenzID;
    public int OwnerID;
    public NTS_StateUpdateNpcJobSections NTS_StateUpdateNpcJobSections;

    public override void Serialize(NetworkWriter writer)
    {
        writer.WritePackedUInt32((uint)SequenzID);
        writer.WritePackedUInt32((uint)OwnerID);
        Unity.GeneratedNetworkCode._WriteNTS_StateUpdateNpcJobSections_None(writer, NTS_StateUpdateNpcJobSections);
    }

    public override void Deserialize(NetworkReader reader)
    {
        SequenzID = (int)reader.ReadPackedUInt32();
        OwnerID = (int)reader.ReadPackedUInt32();
        NTS_StateUpdateNpcJobSections = Unity.GeneratedNetworkCode._ReadNTS_StateUpdateNpcJobSections_None(reader);
    }
}
