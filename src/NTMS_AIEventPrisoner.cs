/*
 * Pairs a sequence number with an NTS_AIEventPrisoner payload and moves both through a
 * NetworkWriter and a NetworkReader in one fixed order.
 */
using UnityEngine.Networking;

public class NTMS_AIEventPrisoner : NTMessageBase
{
	public int SequenzID;
	public NTS_AIEventPrisoner NTS_AIEventPrisoner;

	public override void Serialize(NetworkWriter writer)
	{
		writer.WritePackedUInt32((uint)SequenzID);
		Unity.GeneratedNetworkCode._WriteNTS_AIEventPrisoner_None(writer, this.NTS_AIEventPrisoner);
	}

	public override void Deserialize(NetworkReader reader)
	{
		// SequenzID comes off the stream first, matching the order Serialize wrote it.
		SequenzID = (int)reader.ReadPackedUInt32();
		this.NTS_AIEventPrisoner = Unity.GeneratedNetworkCode._ReadNTS_AIEventPrisoner_None(reader);
	}
}
