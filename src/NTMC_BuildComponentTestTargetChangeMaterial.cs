/*
 * Network message with one test target material change payload. Serialize and Deserialize delegate
 * to the payload's generated writer and reader, so the bytes on the wire are the payload alone.
 */
using UnityEngine.Networking;

public class NTMC_BuildComponentTestTargetChangeMaterial : NTMessageBase
{
    public NTS_BuildComponentTestTargetChangeMaterial NTS_BuildComponentTestTargetChangeMaterial;

    public NTMC_BuildComponentTestTargetChangeMaterial() { }

    public override void Serialize(NetworkWriter writer)
    {
        Unity.GeneratedNetworkCode._WriteNTS_BuildComponentTestTargetChangeMaterial_None(writer, NTS_BuildComponentTestTargetChangeMaterial);
    }

    public override void Deserialize(NetworkReader reader)
    {
        NTS_BuildComponentTestTargetChangeMaterial = Unity.GeneratedNetworkCode._ReadNTS_BuildComponentTestTargetChangeMaterial_None(reader);
    }
}
