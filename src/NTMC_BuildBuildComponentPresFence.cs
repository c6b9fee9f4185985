/*
 * Network message wrapping a single NTS_BuildFenceInfoTotal. Serialize writes it and Deserialize
 * reads it back through the matching GeneratedNetworkCode pair, so both sides must stay symmetric.
 */
using Unity;
using UnityEngine.Networking;

public partial class NTMC_BuildBuildComponentPresFence : NTMessageBase
{
    public NTS_BuildFenceInfoTotal NTS_BuildFenceInfoTotal;

    public NTMC_BuildBuildComponentPresFence() { }

    public override void Serialize(NetworkWriter writer)
    {
        GeneratedNetworkCode._WriteNTS_BuildFenceInfoTotal_None(writer, NTS_BuildFenceInfoTotal);
    }

    public override void Deserialize(NetworkReader reader)
    {
        NTS_BuildFenceInfoTotal = GeneratedNetworkCode._ReadNTS_BuildFenceInfoTotal_None(reader);
    }
}
