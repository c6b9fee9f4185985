using UnityEngine.Networking;

/// <summary>
/// Host to clients: an applied NTS_StateUpdateAIPrisonManagerGU, with the sequence id and the owner id of the player who sent it.
/// </summary>
public class NTMS_StateUpdateAIPrisonManagerGU : NTMessageBase
{
    public int SequenzID;
    public int OwnerID;
    public NTS_StateUpdateAIPrisonManagerGU NTS_StateUpdateAIPrisonManagerGU;

    public override void Serialize(NetworkWriter writer)
    {
        writer.WritePackedUInt32((uint)SequenzID);
        writer.WritePackedUInt32((uint)OwnerID);
        Unity.GeneratedNetworkCode._WriteNTS_StateUpdateAIPrisonManagerGU_None(writer, NTS_StateUpdateAIPrisonManagerGU);
    }

    public override void Deserialize(NetworkReader reader)
    {
        SequenzID = (int)reader.ReadPackedUInt32();
        OwnerID = (int)reader.ReadPackedUInt32();
        NTS_StateUpdateAIPrisonManagerGU = Unity.GeneratedNetworkCode._ReadNTS_StateUpdateAIPrisonManagerGU_None(reader);
    }
}
