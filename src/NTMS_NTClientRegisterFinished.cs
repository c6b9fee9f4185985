/*
 * Server-to-client confirmation of registration. A packed SequenzID precedes the server's final
 * NTS_NTClientInfo for the receiving client, and the reads mirror the writes field for field.
 */
using UnityEngine.Networking;

public class NTMS_NTClientRegisterFinished : NTMessageBase
{
    public int SequenzID;
    public NTS_NTClientInfo NTS_NTClientInfo;

    public NTMS_NTClientRegisterFinished() { }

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
