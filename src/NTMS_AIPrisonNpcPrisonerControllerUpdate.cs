/*
 * Carries a sequence number ahead of an NTS_AIPrisonNpcPrisonerControllerUpdate payload, which
 * Serialize writes and Deserialize reads back in matching order.
 */
using UnityEngine.Networking;

public class NTMS_AIPrisonNpcPrisonerControllerUpdate : NTMessageBase
{
	public int SequenzID;
	public NTS_AIPrisonNpcPrisonerControllerUpdate NTS_AIPrisonNpcPrisonerControllerUpdate;

	public override void Serialize(NetworkWriter writer)
	{
		writer.WritePackedUInt32((uint)SequenzID);
		// The generated writer sets the payload's wire layout, so its read counterpart below must
		// match it.
		Unity.GeneratedNetworkCode._WriteNTS_AIPrisonNpcPrisonerControllerUpdate_None(writer, this.NTS_AIPrisonNpcPrisonerControllerUpdate);
	}

	public override void Deserialize(NetworkReader reader)
	{
		SequenzID = (int)reader.ReadPackedUInt32();
		this.NTS_AIPrisonNpcPrisonerControllerUpdate = Unity.GeneratedNetworkCode._ReadNTS_AIPrisonNpcPrisonerControllerUpdate_None(reader);
	}
}
