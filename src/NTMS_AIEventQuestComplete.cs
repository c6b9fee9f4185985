/*
 * Serializes a sequence number followed by an NTS_AIEventQuestComplete payload, and Deserialize
 * reads them back in that order.
 */
using UnityEngine.Networking;

public class NTMS_AIEventQuestComplete : NTMessageBase
{
	public int SequenzID;
	public NTS_AIEventQuestComplete NTS_AIEventQuestComplete;

	public override void Serialize(NetworkWriter writer)
	{
		writer.WritePackedUInt32((uint)SequenzID);
		// The generated writer sets the payload's own layout, so changing that struct changes this
		// message's bytes too.
		Unity.GeneratedNetworkCode._WriteNTS_AIEventQuestComplete_None(writer, this.NTS_AIEventQuestComplete);
	}

	public override void Deserialize(NetworkReader reader)
	{
		SequenzID = (int)reader.ReadPackedUInt32();
		this.NTS_AIEventQuestComplete = Unity.GeneratedNetworkCode._ReadNTS_AIEventQuestComplete_None(reader);
	}
}
