/*
 * Serializes a sequence number followed by an NTS_NpcJobTransportItemToBuildComponentInit payload,
 * and deserializes them back in that same order.
 */
using UnityEngine.Networking;

public class NTMS_NpcJobTransportItemToBuildComponentInit : NTMessageBase
{
	public int SequenzID;
	public NTS_NpcJobTransportItemToBuildComponentInit NTS_NpcJobTransportItemToBuildComponentInit;

	public override void Serialize(NetworkWriter writer)
	{
		writer.WritePackedUInt32((uint)SequenzID);
		Unity.GeneratedNetworkCode._WriteNTS_NpcJobTransportItemToBuildComponentInit_None(writer, this.NTS_NpcJobTransportItemToBuildComponentInit);
	}

	public override void Deserialize(NetworkReader reader)
	{
		// Casting back to int reverses the uint cast in Serialize, so any int sequence value
		// survives the round trip unchanged.
		SequenzID = (int)reader.ReadPackedUInt32();
		this.NTS_NpcJobTransportItemToBuildComponentInit = Unity.GeneratedNetworkCode._ReadNTS_NpcJobTransportItemToBuildComponentInit_None(reader);
	}
}
