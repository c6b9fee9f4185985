/*
 * Wraps an NTS_AIEventQuest payload with a sequence number, and Serialize and Deserialize keep the
 * same field order.
 */
using UnityEngine.Networking;

public class NTMS_AIEventQuest : NTMessageBase
{
	public int SequenzID;
	public NTS_AIEventQuest NTS_AIEventQuest;

	public override void Serialize(NetworkWriter writer)
	{
		// Packed encoding spends fewer bytes on small sequence numbers.
		writer.WritePackedUInt32((uint)SequenzID);
		Unity.GeneratedNetworkCode._WriteNTS_AIEventQuest_None(writer, this.NTS_AIEventQuest);
	}

	public override void Deserialize(NetworkReader reader)
	{
		SequenzID = (int)reader.ReadPackedUInt32();
		this.NTS_AIEventQuest = Unity.GeneratedNetworkCode._ReadNTS_AIEventQuest_None(reader);
	}
}
