using UnityEngine.Networking;

/// <summary>
/// Host to clients: an applied NTS_StateUpdateAIMedicalManagerDI, with the sequence id and the owner id of the player who sent it.
/// </summary>
public class NTMS_StateUpdateAIMedicalManagerDI : NTMessageBase
{
    public int SequenzID;
    public int OwnerID;
    public NTS_StateUpdateAIMedicalManagerDI NTS_StateUpdateAIMedicalManagerDI;

    public override void Serialize(NetworkWriter writer)
    {
        writer.WritePackedUInt32((uint)SequenzID);
        writer.WritePackedUInt32((uint)OwnerID);
        Unity.GeneratedNetworkCode._WriteNTS_StateUpdateAIMedicalManagerDI_None(writer, NTS_StateUpdateAIMedicalManagerDI);
    }

    public override void Deserialize(NetworkReader reader)
    {
        SequenzID = (int)reader.ReadPackedUInt32();
        OwnerID = (int)reader.ReadPackedUInt32();
        NTS_StateUpdateAIMedicalManagerDI = Unity.GeneratedNetworkCode._ReadNTS_StateUpdateAIMedicalManagerDI_None(reader);
    }
}
