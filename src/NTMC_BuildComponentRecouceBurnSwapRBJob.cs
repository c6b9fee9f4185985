/*
 * Transports one NTS_BuildComponentRecouceBurnSwapRBJob as the entire message body, using that
 * type's own write and read helpers from Unity.GeneratedNetworkCode for Serialize and Deserialize
 * respectively.
 */
using UnityEngine.Networking;

public class NTMC_BuildComponentRecouceBurnSwapRBJob : NTMessageBase
{
	public NTS_BuildComponentRecouceBurnSwapRBJob NTS_BuildComponentRecouceBurnSwapRBJob;

	public override void Serialize(NetworkWriter writer)
	{
		Unity.GeneratedNetworkCode._WriteNTS_BuildComponentRecouceBurnSwapRBJob_None(writer, this.NTS_BuildComponentRecouceBurnSwapRBJob);
	}

	public override void Deserialize(NetworkReader reader)
	{
		this.NTS_BuildComponentRecouceBurnSwapRBJob = Unity.GeneratedNetworkCode._ReadNTS_BuildComponentRecouceBurnSwapRBJob_None(reader);
	}
}
