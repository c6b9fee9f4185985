/*
 * Carries a sequence number ahead of an NTS_AIEventQuestSelect payload, writing and reading both
 * in the same order.
 */
using UnityEngine.Networking;

public class NTMS_AIEventQuestSelect : NTMessageBase
{
	public int SequenzID;
	public NTS_AIEventQuestSelect NTS_AIEventQuestSelect;

	public override void Serialize(NetworkWriter writer)
	{
		writer.WritePackedUInt32((uint)SequenzID);
		Unity.GeneratedNetworkCode._WriteNTS_AIEventQuestSelect_None(writer, this.NTS_AIEventQuestSelect);
	}

	public override void Deserialize(NetworkReader reader)
	{
		SequenzID = (int)reader.ReadPackedUInt32();
		// Reading the payload before SequenzID would misalign the stream, because Serialize wrote
		// the sequence number first.
		this.NTS_AIEventQuestSelect = Unity.GeneratedNetworkCode._ReadNTS_AIEventQuestSelect_None(reader);
	}
}
