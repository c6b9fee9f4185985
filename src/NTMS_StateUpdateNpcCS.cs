using UnityEngine.Networking;

/// <summary>
/// Host to clients: an applied NTS_StateUpdateNpcCS, with the sequence id and the owner id of the player who sent it.
/// </summary>
public class NTMS_StateUpdateNpcCS : NTMessageBase
{
    public int SequenzID;
    public int OwnerID;
    public NTS_StateUpdateNpcCS NTS_StateUpdateNpcCS;

    public override void Serialize(NetworkWriter writer)
    {
        writer.WritePackedUInt32((uint)SequenzID);
        writer.WritePackedUInt32((uint)OwnerID);
        Unity.GeneratedNetworkCode._WriteNTS_StateUpdateNpcCS_None(writer, NTS_StateUpdateNpcCS);
    }

    public override void Deserialize(NetworkReader reader)
    {
        SequenzID = (int)reader.ReadPackedUInt32();
        OwnerID = (int)reader.ReadPackedUInt32();
        NTS_StateUpdateNpcCS = Unity.GeneratedNetworkCode._ReadNTS_StateUpdateNpcCS_None(reader);
    }
}
