/*
 * Sends one NTS_BuildComponentCraftAddCraftJob: Serialize writes only that field through its write
 * helper, and Deserialize fills the field from the reader, discarding any earlier value.
 */
using UnityEngine.Networking;

public class NTMC_BuildComponentCraftAddCraftJob : NTMessageBase
{
	public NTS_BuildComponentCraftAddCraftJob NTS_BuildComponentCraftAddCraftJob;

	public override void Serialize(NetworkWriter writer)
	{
		Unity.GeneratedNetworkCode._WriteNTS_BuildComponentCraftAddCraftJob_None(writer, this.NTS_BuildComponentCraftAddCraftJob);
	}

	public override void Deserialize(NetworkReader reader)
	{
		this.NTS_BuildComponentCraftAddCraftJob = Unity.GeneratedNetworkCode._ReadNTS_BuildComponentCraftAddCraftJob_None(reader);
	}
}
