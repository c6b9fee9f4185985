/*
 * Wraps an NTS_BuildComponentCraftEditCraftJob as an NTMessageBase; the payload goes out through
 * its write helper and comes back through the read helper, whose result replaces the field.
 */
using UnityEngine.Networking;

public class NTMC_BuildComponentCraftEditCraftJob : NTMessageBase
{
	public NTS_BuildComponentCraftEditCraftJob NTS_BuildComponentCraftEditCraftJob;

	public override void Serialize(NetworkWriter writer)
	{
		Unity.GeneratedNetworkCode._WriteNTS_BuildComponentCraftEditCraftJob_None(writer, this.NTS_BuildComponentCraftEditCraftJob);
	}

	public override void Deserialize(NetworkReader reader)
	{
		this.NTS_BuildComponentCraftEditCraftJob = Unity.GeneratedNetworkCode._ReadNTS_BuildComponentCraftEditCraftJob_None(reader);
	}
}
