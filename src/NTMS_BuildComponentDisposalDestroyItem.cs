/*
 * Carries a packed sequence number and an NTS_BuildComponentDisposalDestroyItem payload, and
 * writes and reads both in matching order.
 */
using UnityEngine.Networking;

public class NTMS_BuildComponentDisposalDestroyItem : NTMessageBase
{
	public int SequenzID;
	public NTS_BuildComponentDisposalDestroyItem NTS_BuildComponentDisposalDestroyItem;

	public override void Serialize(NetworkWriter writer)
	{
		writer.WritePackedUInt32((uint)SequenzID);
		Unity.GeneratedNetworkCode._WriteNTS_BuildComponentDisposalDestroyItem_None(writer, this.NTS_BuildComponentDisposalDestroyItem);
	}

	public override void Deserialize(NetworkReader reader)
	{
		// The int cast restores whatever bits the uint cast wrote, so negative values round-trip,
		// and this value must be read before the payload.
		SequenzID = (int)reader.ReadPackedUInt32();
		this.NTS_BuildComponentDisposalDestroyItem = Unity.GeneratedNetworkCode._ReadNTS_BuildComponentDisposalDestroyItem_None(reader);
	}
}
