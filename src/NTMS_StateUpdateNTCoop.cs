using UnityEngine.Networking;

/// <summary>
/// Host to clients: an applied NTS_NTCoopUpdate, with the sequence id and the owner id of the player who sent it.
/// </summary>
public class NTMS_StateUpdateNTCoop : NTMessageBase
{
    public int SequenzID;
    public int OwnerID;
    public NTS_NTCoopUpdate NTS_NTCoopUpdate;

    public override void Serialize(NetworkWriter writer)
    {
        writer.WritePackedUInt32((uint)SequenzID);
        writer.WritePackedUInt32((uint)OwnerID);
        Unity.GeneratedNetworkCode._WriteNTS_NTCoopUpdate_None(writer, NTS_NTCoopUpdate);
    }

    public override void Deserialize(NetworkReader reader)
    {
        SequenzID = (int)reader.ReadPackedUInt32();
        OwnerID = (int)reader.ReadPackedUInt32();
        NTS_NTCoopUpdate = Unity.GeneratedNetworkCode._ReadNTS_NTCoopUpdate_None(reader);
    }
}
