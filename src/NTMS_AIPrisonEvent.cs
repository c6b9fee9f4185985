/*
 * Carries a sequence number and an NTS_AIPrisonEvent payload, serialized and deserialized in the
 * same order.
 */
using UnityEngine.Networking;

public class NTMS_AIPrisonEvent : NTMessageBase
{
	public int SequenzID;
	public NTS_AIPrisonEvent NTS_AIPrisonEvent;

	public override void Serialize(NetworkWriter writer)
	{
		writer.WritePackedUInt32((uint)SequenzID);
		Unity.GeneratedNetworkCode._WriteNTS_AIPrisonEvent_None(writer, this.NTS_AIPrisonEvent);
	}

	public override void Deserialize(NetworkReader reader)
	{
		SequenzID = (int)reader.ReadPackedUInt32();
		// The generated reader consumes exactly what the generated writer produced in Serialize.
		this.NTS_AIPrisonEvent = Unity.GeneratedNetworkCode._ReadNTS_AIPrisonEvent_None(reader);
	}
}
