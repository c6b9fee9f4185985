/*
 * Server-to-client message telling a client that the connection menu is over. It carries a packed
 * SequenzID and then a generated-code payload. The int goes through a uint cast both ways, so in
 * unchecked C# a negative value such as -1 round-trips unchanged.
 */
using UnityEngine.Networking;

public class NTMS_NTClientConnectionMenuFinished : NTMessageBase
{
    public int SequenzID;
    public NTS_NTClientConnectionMenuFinished NTS_NTClientConnectionMenuFinished;

    public NTMS_NTClientConnectionMenuFinished() { }

    public override void Serialize(NetworkWriter writer)
    {
        writer.WritePackedUInt32((uint)SequenzID);
        Unity.GeneratedNetworkCode._WriteNTS_NTClientConnectionMenuFinished_None(writer, NTS_NTClientConnectionMenuFinished);
    }

    public override void Deserialize(NetworkReader reader)
    {
        SequenzID = (int)reader.ReadPackedUInt32();
        NTS_NTClientConnectionMenuFinished = Unity.GeneratedNetworkCode._ReadNTS_NTClientConnectionMenuFinished_None(reader);
    }
}
