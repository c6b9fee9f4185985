/*
 * Client-to-server registration reply holding the client's own NTS_NTClientInfo. Serialize and
 * Deserialize both delegate to generated code, so that code alone decides the wire format.
 */
using UnityEngine.Networking;

public class NTMC_NTClientRegisterMain : NTMessageBase
{
    public NTS_NTClientInfo NTS_NTClientInfo;

    public NTMC_NTClientRegisterMain() { }

    public override void Serialize(NetworkWriter writer)
    {
        Unity.GeneratedNetworkCode._WriteNTS_NTClientInfo_None(writer, NTS_NTClientInfo);
    }

    public override void Deserialize(NetworkReader reader)
    {
        NTS_NTClientInfo = Unity.GeneratedNetworkCode._ReadNTS_NTClientInfo_None(reader);
    }
}
