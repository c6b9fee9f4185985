using UnityEngine.Networking;

/// <summary>
/// A structure destruction by an explosion, replayed on every client in sequence order.
/// </summary>
public class NTMS_BUILDSTRUCTURE_DestroyE : NTMessageBase
{
    public int SequenzID;
    public NTS_BUILDSTRUCTURE_DestroyE NTS_BUILDSTRUCTURE_DestroyE;

    public override void Serialize(NetworkWriter writer)
    {
        writer.WritePackedUInt32((uint)SequenzID);
        Unity.GeneratedNetworkCode._WriteNTS_BUILDSTRUCTURE_DestroyE_None(writer, NTS_BUILDSTRUCTURE_DestroyE);
    }

    public override void Deserialize(NetworkReader reader)
    {
        SequenzID = (int)reader.ReadPackedUInt32();
        NTS_BUILDSTRUCTURE_DestroyE = Unity.GeneratedNetworkCode._ReadNTS_BUILDSTRUCTURE_DestroyE_None(reader);
    }
}
