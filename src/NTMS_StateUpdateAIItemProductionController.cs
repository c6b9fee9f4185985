using UnityEngine.Networking;

/// <summary>
/// Host to clients: an applied NTS_StateUpdateAIItemProductionController, with the sequence id and the owner id of the player who sent it.
/// </summary>
public class NTMS_StateUpdateAIItemProductionController : NTMessageBase
{
    public int SequenzID;
    public int OwnerID;
    public NTS_StateUpdateAIItemProductionController NTS_StateUpdateAIItemProductionController;

    public override void Serialize(NetworkWriter writer)
    {
        writer.WritePackedUInt32((uint)SequenzID);
        writer.WritePackedUInt32((uint)OwnerID);
        Unity.GeneratedNetworkCode._WriteNTS_StateUpdateAIItemProductionController_None(writer, NTS_StateUpdateAIItemProductionController);
    }

    public override void Deserialize(NetworkReader reader)
    {
        SequenzID = (int)reader.ReadPackedUInt32();
        OwnerID = (int)reader.ReadPackedUInt32();
        NTS_StateUpdateAIItemProductionController = Unity.GeneratedNetworkCode._ReadNTS_StateUpdateAIItemProductionController_None(reader);
    }
}
