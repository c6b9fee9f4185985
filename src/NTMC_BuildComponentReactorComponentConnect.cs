/*
 * Message that wraps one reactor component connect payload. Writing and reading are handed
 * entirely to the payload's generated functions, so sender and receiver only need to agree on that
 * payload type.
 */
using UnityEngine.Networking;

public class NTMC_BuildComponentReactorComponentConnect : NTMessageBase
{
    public NTS_BuildComponentReactorComponentConnect NTS_BuildComponentReactorComponentConnect;

    public NTMC_BuildComponentReactorComponentConnect() { }

    public override void Serialize(NetworkWriter writer)
    {
        Unity.GeneratedNetworkCode._WriteNTS_BuildComponentReactorComponentConnect_None(writer, NTS_BuildComponentReactorComponentConnect);
    }

    public override void Deserialize(NetworkReader reader)
    {
        NTS_BuildComponentReactorComponentConnect = Unity.GeneratedNetworkCode._ReadNTS_BuildComponentReactorComponentConnect_None(reader);
    }
}
