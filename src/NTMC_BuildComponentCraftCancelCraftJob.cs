/*
 * Message for one NTS_BuildComponentCraftCancelCraftJob; it adds no data of its own, so the bytes
 * on the wire come entirely from the type's write helper and are read back by the matching read
 * helper.
 */
using UnityEngine.Networking;

public class NTMC_BuildComponentCraftCancelCraftJob : NTMessageBase
{
	public NTS_BuildComponentCraftCancelCraftJob NTS_BuildComponentCraftCancelCraftJob;

	public override void Serialize(NetworkWriter writer)
	{
		Unity.GeneratedNetworkCode._WriteNTS_BuildComponentCraftCancelCraftJob_None(writer, this.NTS_BuildComponentCraftCancelCraftJob);
	}

	public override void Deserialize(NetworkReader reader)
	{
		this.NTS_BuildComponentCraftCancelCraftJob = Unity.GeneratedNetworkCode._ReadNTS_BuildComponentCraftCancelCraftJob_None(reader);
	}
}
