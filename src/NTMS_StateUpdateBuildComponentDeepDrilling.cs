using UnityEngine.Networking;

/// <summary>
/// Host to clients: an applied NTS_StateUpdateBuildComponentDeepDrilling, with the sequence id and the owner id of the player who sent it.
/// </summary>
public class NTMS_StateUpdateBuildComponentDeepDrilling : NTMessageBase
{
    public int SequenzID;
    public int OwnerID;
    public NTS_StateUpdateBuildComponentDeepDrilling NTS_StateUpdateBuildComponentDeepDrilling;

    public override void Serialize(NetworkWriter writer)
    {
        writer.WritePackedUInt32((uint)SequenzID);
        writer.WritePackedUInt32((uint)OwnerID);
        Unity.GeneratedNetworkCode._WriteNTS_StateUpdateBuildComponentDeepDrilling_None(writer, NTS_StateUpdateBuildComponentDeepDrilling);
    }

    public override void Deserialize(NetworkReader reader)
    {
        SequenzID = (int)reader.ReadPackedUInt32();
        OwnerID = (int)reader.ReadPackedUInt32();
        NTS_StateUpdateBuildComponentDeepDrilling = Unity.GeneratedNetworkCode._ReadNTS_StateUpdateBuildComponentDeepDrilling_None(reader);
    }
}
