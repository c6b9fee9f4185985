/*
 * Carries one NTS_BuildComponentCraftSwapCraftJob; Serialize writes the single field and
 * Deserialize assigns the value read, so reading must use the same helper pair as writing.
 */
using UnityEngine.Networking;

public class NTMC_BuildComponentCraftSwapCraftJob : NTMessageBase
{
	public NTS_BuildComponentCraftSwapCraftJob NTS_BuildComponentCraftSwapCraftJob;

	public override void Serialize(NetworkWriter writer)
	{
		Unity.GeneratedNetworkCode._WriteNTS_BuildComponentCraftSwapCraftJob_None(writer, this.NTS_BuildComponentCraftSwapCraftJob);
	}

	public override void Deserialize(NetworkReader reader)
	{
		this.NTS_BuildComponentCraftSwapCraftJob = Unity.GeneratedNetworkCode._ReadNTS_BuildComponentCraftSwapCraftJob_None(reader);
	}
}
