/*
 * Pairs a sequence number with an NTS_BuildComponentDeepDrillingChangeItemCount payload and
 * serializes both through the NTMessageBase overrides in a fixed order.
 */
using UnityEngine.Networking;

public class NTMS_BuildComponentDeepDrillingChangeItemCount : NTMessageBase
{
	public int SequenzID;
	public NTS_BuildComponentDeepDrillingChangeItemCount NTS_BuildComponentDeepDrillingChangeItemCount;

	public override void Serialize(NetworkWriter writer)
	{
		writer.WritePackedUInt32((uint)SequenzID);
		// The generated writer lays out the payload, and its reader in Deserialize must consume
		// the same bytes in the same order.
		Unity.GeneratedNetworkCode._WriteNTS_BuildComponentDeepDrillingChangeItemCount_None(writer, this.NTS_BuildComponentDeepDrillingChangeItemCount);
	}

	public override void Deserialize(NetworkReader reader)
	{
		SequenzID = (int)reader.ReadPackedUInt32();
		this.NTS_BuildComponentDeepDrillingChangeItemCount = Unity.GeneratedNetworkCode._ReadNTS_BuildComponentDeepDrillingChangeItemCount_None(reader);
	}
}
