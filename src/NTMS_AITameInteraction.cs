/*
 * Encodes a sequence number and then an NTS_AITameInteraction payload, and Deserialize reads them
 * in that same order.
 */
using UnityEngine.Networking;

public class NTMS_AITameInteraction : NTMessageBase
{
	public int SequenzID;
	public NTS_AITameInteraction NTS_AITameInteraction;

	public override void Serialize(NetworkWriter writer)
	{
		writer.WritePackedUInt32((uint)SequenzID);
		Unity.GeneratedNetworkCode._WriteNTS_AITameInteraction_None(writer, this.NTS_AITameInteraction);
	}

	public override void Deserialize(NetworkReader reader)
	{
		// This read must come before the payload read, or the stream falls out of step.
		SequenzID = (int)reader.ReadPackedUInt32();
		this.NTS_AITameInteraction = Unity.GeneratedNetworkCode._ReadNTS_AITameInteraction_None(reader);
	}
}
