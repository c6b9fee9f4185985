/*
 * Wraps an NTS_AIPrisonInteraction payload with a packed sequence number, and writes and reads
 * both in one fixed order.
 */
using UnityEngine.Networking;

public class NTMS_AIPrisonInteraction : NTMessageBase
{
	public int SequenzID;
	public NTS_AIPrisonInteraction NTS_AIPrisonInteraction;

	public override void Serialize(NetworkWriter writer)
	{
		// The packed form keeps small sequence numbers to fewer bytes on the wire.
		writer.WritePackedUInt32((uint)SequenzID);
		Unity.GeneratedNetworkCode._WriteNTS_AIPrisonInteraction_None(writer, this.NTS_AIPrisonInteraction);
	}

	public override void Deserialize(NetworkReader reader)
	{
		SequenzID = (int)reader.ReadPackedUInt32();
		this.NTS_AIPrisonInteraction = Unity.GeneratedNetworkCode._ReadNTS_AIPrisonInteraction_None(reader);
	}
}
