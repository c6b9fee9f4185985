/*
 * Encodes one NTS_AIEventEndEvent behind a SequenzID, with matching write and read order.
 */
using UnityEngine.Networking;

public class NTMS_AIEventEndEvent : NTMessageBase
{
	public int SequenzID;
	public NTS_AIEventEndEvent NTS_AIEventEndEvent;

	public override void Serialize(NetworkWriter writer)
	{
		writer.WritePackedUInt32((uint)SequenzID);
		Unity.GeneratedNetworkCode._WriteNTS_AIEventEndEvent_None(writer, this.NTS_AIEventEndEvent);
	}

	public override void Deserialize(NetworkReader reader)
	{
		// Cast back to int so negative IDs come back as written.
		SequenzID = (int)reader.ReadPackedUInt32();
		this.NTS_AIEventEndEvent = Unity.GeneratedNetworkCode._ReadNTS_AIEventEndEvent_None(reader);
	}
}
