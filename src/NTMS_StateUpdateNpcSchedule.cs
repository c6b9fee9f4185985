using UnityEngine.Networking;

/// <summary>
/// Host to clients: an applied NTS_StateUpdateNpcSchedule, with the sequence id and the owner id of the player who sent it.
/// </summary>
public class NTMS_StateUpdateNpcSchedule : NTMessageBase
{
    public int SequenzID;
    public int OwnerID;
    public NTS_StateUpdateNpcSchedule NTS_StateUpdateNpcSchedule;

    public override void Serialize(NetworkWriter writer)
    {
        writer.WritePackedUInt32((uint)SequenzID);
        writer.WritePackedUInt32((uint)OwnerID);
        Unity.GeneratedNetworkCode._WriteNTS_StateUpdateNpcSchedule_None(writer, NTS_StateUpdateNpcSchedule);
    }

    public override void Deserialize(NetworkReader reader)
    {
        SequenzID = (int)reader.ReadPackedUInt32();
        OwnerID = (int)reader.ReadPackedUInt32();
        NTS_StateUpdateNpcSchedule = Unity.GeneratedNetworkCode._ReadNTS_StateUpdateNpcSchedule_None(reader);
    }
}
