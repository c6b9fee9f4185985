/*
 * Sends a sequence number with an NTS_NpcJobTransportItemToZoneInit payload, with the sequence
 * packed first and the payload second on both write and read.
 */
using UnityEngine.Networking;

public class NTMS_NpcJobTransportItemToZoneInit : NTMessageBase
{
	public int SequenzID;
	public NTS_NpcJobTransportItemToZoneInit NTS_NpcJobTransportItemToZoneInit;

	public override void Serialize(NetworkWriter writer)
	{
		writer.WritePackedUInt32((uint)SequenzID);
		Unity.GeneratedNetworkCode._WriteNTS_NpcJobTransportItemToZoneInit_None(writer, this.NTS_NpcJobTransportItemToZoneInit);
	}

	public override void Deserialize(NetworkReader reader)
	{
		// Both fields are overwritten here, so one instance can be reused for each received
		// message.
		SequenzID = (int)reader.ReadPackedUInt32();
		this.NTS_NpcJobTransportItemToZoneInit = Unity.GeneratedNetworkCode._ReadNTS_NpcJobTransportItemToZoneInit_None(reader);
	}
}
