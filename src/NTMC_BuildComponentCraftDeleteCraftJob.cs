/*
 * Transports one NTS_BuildComponentCraftDeleteCraftJob. Serialize and Deserialize mirror each
 * other over a single field, calling the write and read helpers named for that type in
 * Unity.GeneratedNetworkCode.
 */
using UnityEngine.Networking;

public class NTMC_BuildComponentCraftDeleteCraftJob : NTMessageBase
{
	public NTS_BuildComponentCraftDeleteCraftJob NTS_BuildComponentCraftDeleteCraftJob;

	public override void Serialize(NetworkWriter writer)
	{
		Unity.GeneratedNetworkCode._WriteNTS_BuildComponentCraftDeleteCraftJob_None(writer, this.NTS_BuildComponentCraftDeleteCraftJob);
	}

	public override void Deserialize(NetworkReader reader)
	{
		this.NTS_BuildComponentCraftDeleteCraftJob = Unity.GeneratedNetworkCode._ReadNTS_BuildComponentCraftDeleteCraftJob_None(reader);
	}
}
