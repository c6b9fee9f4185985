/*
 * Network message carrying one NTS_MoveBuildComponentAction. Serialize and Deserialize pass it
 * through the paired helpers, and nothing else travels with it.
 */
using Unity;
using UnityEngine.Networking;

public class NTMC_MoveBuildComponentAction : NTMessageBase
{
	public NTS_MoveBuildComponentAction NTS_MoveBuildComponentAction;

	public override void Serialize(NetworkWriter writer)
	{
		GeneratedNetworkCode._WriteNTS_MoveBuildComponentAction_None(writer, NTS_MoveBuildComponentAction);
	}

	public override void Deserialize(NetworkReader reader)
	{
		NTS_MoveBuildComponentAction = GeneratedNetworkCode._ReadNTS_MoveBuildComponentAction_None(reader);
	}
}
