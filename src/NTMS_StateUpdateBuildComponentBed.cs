using UnityEngine.Networking;

/// <summary>
/// Host to clients: an applied NTS_StateUpdateBuildComponentBed, with the sequence id and the owner id of the player who sent it.
/// </summary>
public class NTMS_StateUpdateBuildComponentBed : NTMessageBase
{
    public int SequenzID;
    public int OwnerID;
    public NTS_StateUpdateBuildComponentBed NTS_StateUpdateBuildComponentBed;

    public override void Serialize(NetworkWriter writer)
    {
        writer.WritePackedUInt32((uint)SequenzID);
        writer.WritePackedUInt32((uint)OwnerID);
        Unity.GeneratedNetworkCode._WriteNTS_StateUpdateBuildComponentBed_None(writer, NTS_StateUpdateBuildComponentBed);
    }

    public override void Deserialize(NetworkReader reader)
    {
        SequenzID = (int)reader.ReadPackedUInt32();
        OwnerID = (int)reader.ReadPackedUInt32();
        NTS_StateUpdateBuildComponentBed = Unity.GeneratedNetworkCode._ReadNTS_StateUpdateBuildComponentBed_None(reader);
    }
}
