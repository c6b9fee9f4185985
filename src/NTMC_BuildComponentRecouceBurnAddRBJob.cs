/*
 * Sends one NTS_BuildComponentRecouceBurnAddRBJob; the message body is just that field, written by
 * its helper in Unity.GeneratedNetworkCode and restored on receipt by the matching read helper.
 */
using UnityEngine.Networking;

public class NTMC_BuildComponentRecouceBurnAddRBJob : NTMessageBase
{
	public NTS_BuildComponentRecouceBurnAddRBJob NTS_BuildComponentRecouceBurnAddRBJob;

	public override void Serialize(NetworkWriter writer)
	{
		Unity.GeneratedNetworkCode._WriteNTS_BuildComponentRecouceBurnAddRBJob_None(writer, this.NTS_BuildComponentRecouceBurnAddRBJob);
	}

	public override void Deserialize(NetworkReader reader)
	{
		this.NTS_BuildComponentRecouceBurnAddRBJob = Unity.GeneratedNetworkCode._ReadNTS_BuildComponentRecouceBurnAddRBJob_None(reader);
	}
}
