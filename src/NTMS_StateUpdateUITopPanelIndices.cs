using UnityEngine.Networking;

/// <summary>
/// Host to clients: an applied NTS_StateUpdateUITopPanelIndices, with the sequence id and the owner id of the player who sent it.
/// </summary>
public class NTMS_StateUpdateUITopPanelIndices : NTMessageBase
{
    public int SequenzID;
    public int OwnerID;
    public NTS_StateUpdateUITopPanelIndices NTS_StateUpdateUITopPanelIndices;

    public override void Serialize(NetworkWriter writer)
    {
        writer.WritePackedUInt32((uint)SequenzID);
        writer.WritePackedUInt32((uint)OwnerID);
        Unity.GeneratedNetworkCode._WriteNTS_StateUpdateUITopPanelIndices_None(writer, NTS_StateUpdateUITopPanelIndices);
    }

    public override void Deserialize(NetworkReader reader)
    {
        SequenzID = (int)reader.ReadPackedUInt32();
        OwnerID = (int)reader.ReadPackedUInt32();
        NTS_StateUpdateUITopPanelIndices = Unity.GeneratedNetworkCode._ReadNTS_StateUpdateUITopPanelIndices_None(reader);
    }
}
