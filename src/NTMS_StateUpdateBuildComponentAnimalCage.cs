using UnityEngine.Networking;

/// <summary>
/// Host to clients: an applied NTS_StateUpdateBuildComponentAnimalCage, with the sequence id and the owner id of the player who sent it.
/// </summary>
public class NTMS_StateUpdateBuildComponentAnimalCage : NTMessageBase
{
    public int SequenzID;
    public int OwnerID;
    public NTS_StateUpdateBuildComponentAnimalCage NTS_StateUpdateBuildComponentAnimalCage;

    public override void Serialize(NetworkWriter writer)
    {
        writer.WritePackedUInt32((uint)SequenzID);
        writer.WritePackedUInt32((uint)OwnerID);
        Unity.GeneratedNetworkCode._WriteNTS_StateUpdateBuildComponentAnimalCage_None(writer, NTS_StateUpdateBuildComponentAnimalCage);
    }

    public override void Deserialize(NetworkReader reader)
    {
        SequenzID = (int)reader.ReadPackedUInt32();
        OwnerID = (int)reader.ReadPackedUInt32();
        NTS_StateUpdateBuildComponentAnimalCage = Unity.GeneratedNetworkCode._ReadNTS_StateUpdateBuildComponentAnimalCage_None(reader);
    }
}
