using UnityEngine.Networking;

/// <summary>
/// Host to clients: an applied NTS_StateUpdateAISquad, with the sequence id and the owner id of the player who sent it.
/// </summary>
public class NTMS_StateUpdateAISquad : NTMessageBase
{
    public int SequenzID;
    public int OwnerID;
    public NTS_StateUpdateAISquad NTS_StateUpdateAISquad;

    public override void Serialize(NetworkWriter writer)
    {
        writer.WritePackedUInt32((uint)SequenzID);
        writer.WritePackedUInt32((uint)OwnerID);
        Unity.GeneratedNetworkCode._WriteNTS_StateUpdateAISquad_None(writer, NTS_StateUpdateAISquad);
    }

    public override void Deserialize(NetworkReader reader)
    {
        SequenzID = (int)reader.ReadPackedUInt32();
        OwnerID = (int)reader.ReadPackedUInt32();
        NTS_StateUpdateAISquad = Unity.GeneratedNetworkCode._ReadNTS_StateUpdateAISquad_None(reader);
    }
}
