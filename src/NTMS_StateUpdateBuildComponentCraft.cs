using UnityEngine.Networking;

/// <summary>
/// Host to clients: an applied NTS_StateUpdateBuildComponentCraft, with the sequence id and the owner id of the player who sent it.
/// </summary>
public class NTMS_StateUpdateBuildComponentCraft : NTMessageBase
{
    public int SequenzID;
    public int OwnerID;
    public NTS_StateUpdateBuildComponentCraft NTS_StateUpdateBuildComponentCraft;

    public override void Serialize(NetworkWriter writer)
    {
        writer.WritePackedUInt32((uint)SequenzID);
        writer.WritePackedUInt32((uint)OwnerID);
        Unity.GeneratedNetworkCode._WriteNTS_StateUpdateBuildComponentCraft_None(writer, NTS_StateUpdateBuildComponentCraft);
    }

    public override void Deserialize(NetworkReader reader)
    {
        SequenzID = (int)reader.ReadPackedUInt32();
        OwnerID = (int)reader.ReadPackedUInt32();
        NTS_StateUpdateBuildComponentCraft = Unity.GeneratedNetworkCode._ReadNTS_StateUpdateBuildComponentCraft_None(reader);
    }
}
