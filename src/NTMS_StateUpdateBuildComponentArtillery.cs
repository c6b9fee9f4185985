using UnityEngine.Networking;

/// <summary>
/// Host to clients: an applied NTS_StateUpdateBuildComponentArtillery, with the sequence id and the owner id of the player who sent it.
/// </summary>
public class NTMS_StateUpdateBuildComponentArtillery : NTMessageBase
{
    public int SequenzID;
    public int OwnerID;
    public NTS_StateUpdateBuildComponentArtillery NTS_StateUpdateBuildComponentArtillery;

    public override void Serialize(NetworkWriter writer)
    {
        writer.WritePackedUInt32((uint)SequenzID);
        writer.WritePackedUInt32((uint)OwnerID);
        Unity.GeneratedNetworkCode._WriteNTS_StateUpdateBuildComponentArtillery_None(writer, NTS_StateUpdateBuildComponentArtillery);
    }

    public override void Deserialize(NetworkReader reader)
    {
        SequenzID = (int)reader.ReadPackedUInt32();
        OwnerID = (int)reader.ReadPackedUInt32();
        NTS_StateUpdateBuildComponentArtillery = Unity.GeneratedNetworkCode._ReadNTS_StateUpdateBuildComponentArtillery_None(reader);
    }
}
