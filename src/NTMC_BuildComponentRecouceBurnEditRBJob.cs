/*
 * Wraps one NTS_BuildComponentRecouceBurnEditRBJob; sending calls its write helper on the field,
 * and receiving calls the paired read helper and stores the result back in the same field.
 */
using UnityEngine.Networking;

public class NTMC_BuildComponentRecouceBurnEditRBJob : NTMessageBase
{
	public NTS_BuildComponentRecouceBurnEditRBJob NTS_BuildComponentRecouceBurnEditRBJob;

	public override void Serialize(NetworkWriter writer)
	{
		Unity.GeneratedNetworkCode._WriteNTS_BuildComponentRecouceBurnEditRBJob_None(writer, this.NTS_BuildComponentRecouceBurnEditRBJob);
	}

	public override void Deserialize(NetworkReader reader)
	{
		this.NTS_BuildComponentRecouceBurnEditRBJob = Unity.GeneratedNetworkCode._ReadNTS_BuildComponentRecouceBurnEditRBJob_None(reader);
	}
}
