/*
 * Packs a SequenzID and an NTS_BuildComponentEntertainmentSetBlocked payload into one message and
 * unpacks them in the same order.
 */
using UnityEngine.Networking;

public class NTMS_BuildComponentEntertainmentSetBlocked : NTMessageBase
{
	public int SequenzID;
	public NTS_BuildComponentEntertainmentSetBlocked NTS_BuildComponentEntertainmentSetBlocked;

	public override void Serialize(NetworkWriter writer)
	{
		writer.WritePackedUInt32((uint)SequenzID);
		Unity.GeneratedNetworkCode._WriteNTS_BuildComponentEntertainmentSetBlocked_None(writer, this.NTS_BuildComponentEntertainmentSetBlocked);
	}

	public override void Deserialize(NetworkReader reader)
	{
		// The reads mirror the writes, id first and then payload, because the reader moves forward
		// through the bytes in sequence.
		SequenzID = (int)reader.ReadPackedUInt32();
		this.NTS_BuildComponentEntertainmentSetBlocked = Unity.GeneratedNetworkCode._ReadNTS_BuildComponentEntertainmentSetBlocked_None(reader);
	}
}
