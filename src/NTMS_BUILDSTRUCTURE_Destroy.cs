using UnityEngine.Networking;

/// <summary>
/// A structure destruction without explosion or working colonist, replayed on every client in sequence order.
/// </summary>
public class NTMS_BUILDSTRUCTURE_Destroy : NTMessageBase
{
    public int SequenzID;
    public NTS_BUILDSTRUCTURE_DestroyN NTS_BUILDSTRUCTURE_DestroyN;

    public override void Serialize(NetworkWriter writer)
    {
        writer.WritePackedUInt32((uint)SequenzID);
        Unity.GeneratedNetworkCode._WriteNTS_BUILDSTRUCTURE_DestroyN_None(writer, NTS_BUILDSTRUCTURE_DestroyN);
    }

    public override void Deserialize(NetworkReader reader)
    {
        SequenzID = (int)reader.ReadPackedUInt32();
        NTS_BUILDSTRUCTURE_DestroyN = Unity.GeneratedNetworkCode._ReadNTS_BUILDSTRUCTURE_DestroyN_None(reader);
    }
}
