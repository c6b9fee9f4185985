/*
 * Server-to-client message that replaces a known client's info, for example after a rename. A
 * packed SequenzID comes before the NTS_NTClientInfo, and the reads follow the same order.
 */
using UnityEngine.Networking;

public class NTMS_NTClientUpdate : NTMessageBase
{
    public int SequenzID;
    public NTS_NTClientInfo NTS_NTClientInfo;

    public NTMS_NTClientUpdate() { }

    public override void Serialize(NetworkWriter writer)
    {
        writer.WritePackedUInt32((uint)SequenzID);
        Unity.GeneratedNetworkCode._WriteNTS_NTClientInfo_None(writer, NTS_NTClientInfo);
    }

    public override void Deserialize(NetworkReader reader)
    {
        SequenzID = (int)reader.ReadPackedUInt32();
        NTS_NTClientInfo = Unity.GeneratedNetworkCode._ReadNTS_NTClientInfo_None(reader);
    }
}
