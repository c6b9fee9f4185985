/*
 * Message for one NTS_BuildComponentRecouceBurnDeleteRBJob. Serialize writes nothing but the
 * field; Deserialize overwrites the field with the reader's result, so the two helpers must agree
 * on the layout.
 */
using UnityEngine.Networking;

public class NTMC_BuildComponentRecouceBurnDeleteRBJob : NTMessageBase
{
	public NTS_BuildComponentRecouceBurnDeleteRBJob NTS_BuildComponentRecouceBurnDeleteRBJob;

	public override void Serialize(NetworkWriter writer)
	{
		Unity.GeneratedNetworkCode._WriteNTS_BuildComponentRecouceBurnDeleteRBJob_None(writer, this.NTS_BuildComponentRecouceBurnDeleteRBJob);
	}

	public override void Deserialize(NetworkReader reader)
	{
		this.NTS_BuildComponentRecouceBurnDeleteRBJob = Unity.GeneratedNetworkCode._ReadNTS_BuildComponentRecouceBurnDeleteRBJob_None(reader);
	}
}
