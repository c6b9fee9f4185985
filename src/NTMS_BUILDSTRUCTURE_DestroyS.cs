using UnityEngine.Networking;

/// <summary>
/// A structure destruction done by a colonist's job, replayed on every client in sequence order.
/// </summary>
public class NTMS_BUILDSTRUCTURE_DestroyS : NTMessageBase
{
    public int SequenzID;
    public NTS_BUILDSTRUCTURE_DestroyS NTS_BUILDSTRUCTURE_DestroyS;

    public override void Serialize(NetworkWriter writer)
    {
        writer.WritePackedUInt32((uint)SequenzID);
        Unity.GeneratedNetworkCode._WriteNTS_BUILDSTRUCTURE_DestroyS_None(writer, NTS_BUILDSTRUCTURE_DestroyS);
    }

    public override void Deserialize(NetworkReader reader)
    {
        SequenzID = (int)reader.ReadPackedUInt32();
        NTS_BUILDSTRUCTURE_DestroyS = Unity.GeneratedNetworkCode._ReadNTS_BUILDSTRUCTURE_DestroyS_None(reader);
    }
}
