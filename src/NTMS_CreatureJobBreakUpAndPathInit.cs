/*
 * Serializes a SequenzID followed by an NTS_CreatureJobBreakUpAndPathInit payload and deserializes
 * them in the same order.
 */
using UnityEngine.Networking;

public class NTMS_CreatureJobBreakUpAndPathInit : NTMessageBase
{
	public int SequenzID;
	public NTS_CreatureJobBreakUpAndPathInit NTS_CreatureJobBreakUpAndPathInit;

	public override void Serialize(NetworkWriter writer)
	{
		writer.WritePackedUInt32((uint)SequenzID);
		Unity.GeneratedNetworkCode._WriteNTS_CreatureJobBreakUpAndPathInit_None(writer, this.NTS_CreatureJobBreakUpAndPathInit);
	}

	public override void Deserialize(NetworkReader reader)
	{
		// Reading the id first keeps the reader lined up with the payload bytes that follow it.
		SequenzID = (int)reader.ReadPackedUInt32();
		this.NTS_CreatureJobBreakUpAndPathInit = Unity.GeneratedNetworkCode._ReadNTS_CreatureJobBreakUpAndPathInit_None(reader);
	}
}
