/*
 * Serializes a SequenzID and an NTS_DestroyByNTIdentidyIDs payload into one message, id first as a
 * packed uint, and restores both fields in that order.
 */
using UnityEngine.Networking;

/// <summary>
/// Objects every client destroys by their network identities, in sequence order.
/// </summary>
public class NTMS_DestroyByNTIdentidyIDs : NTMessageBase
{
    /// <summary>
    /// Round-trips through the uint casts, so -1 is sent as 4294967295 and read back as -1.
    /// </summary>
    public int SequenzID;
    public NTS_DestroyByNTIdentidyIDs NTS_DestroyByNTIdentidyIDs;

    public override void Serialize(NetworkWriter writer)
    {
        writer.WritePackedUInt32((uint)SequenzID);
        Unity.GeneratedNetworkCode._WriteNTS_DestroyByNTIdentidyIDs_None(writer, NTS_DestroyByNTIdentidyIDs);
    }

    public override void Deserialize(NetworkReader reader)
    {
        SequenzID = (int)reader.ReadPackedUInt32();
        NTS_DestroyByNTIdentidyIDs = Unity.GeneratedNetworkCode._ReadNTS_DestroyByNTIdentidyIDs_None(reader);
    }
}
