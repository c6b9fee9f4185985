/*
 * Encodes a SequenzID followed by one NTS_AIEventDemoEndEventUpdate and decodes them in the same
 * sequence.
 */
using UnityEngine.Networking;

public class NTMS_AIEventDemoEndEventUpdate : NTMessageBase
{
	public int SequenzID;
	public NTS_AIEventDemoEndEventUpdate NTS_AIEventDemoEndEventUpdate;

	public override void Serialize(NetworkWriter writer)
	{
		// The ID goes out as a packed unsigned value, which is short for small numbers.
		writer.WritePackedUInt32((uint)SequenzID);
		Unity.GeneratedNetworkCode._WriteNTS_AIEventDemoEndEventUpdate_None(writer, this.NTS_AIEventDemoEndEventUpdate);
	}

	public override void Deserialize(NetworkReader reader)
	{
		SequenzID = (int)reader.ReadPackedUInt32();
		this.NTS_AIEventDemoEndEventUpdate = Unity.GeneratedNetworkCode._ReadNTS_AIEventDemoEndEventUpdate_None(reader);
	}
}
