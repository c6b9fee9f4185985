/*
 * Server-to-client message announcing one more client. It carries a packed SequenzID followed by
 * that client's NTS_NTClientInfo, and Deserialize must read in exactly the order Serialize writes.
 */
using UnityEngine;
using UnityEngine.Networking;

public class NTMS_NTClientAdd : NTMessageBase
{
    public int SequenzID;
    public NTS_NTClientInfo NTS_NTClientInfo;

    public NTMS_NTClientAdd() { }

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
