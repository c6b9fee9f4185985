/*
 * Moves a sequence number and an NTS_AIEventQuestCompleteState payload over the network through
 * the NTMessageBase Serialize and Deserialize overrides.
 */
using UnityEngine.Networking;

public class NTMS_AIEventQuestCompleteState : NTMessageBase
{
	public int SequenzID;
	public NTS_AIEventQuestCompleteState NTS_AIEventQuestCompleteState;

	public override void Serialize(NetworkWriter writer)
	{
		writer.WritePackedUInt32((uint)SequenzID);
		Unity.GeneratedNetworkCode._WriteNTS_AIEventQuestCompleteState_None(writer, this.NTS_AIEventQuestCompleteState);
	}

	public override void Deserialize(NetworkReader reader)
	{
		// The cast back to int restores the bit pattern that the uint cast wrote, so negative
		// values survive, though they take the longest packed form.
		SequenzID = (int)reader.ReadPackedUInt32();
		this.NTS_AIEventQuestCompleteState = Unity.GeneratedNetworkCode._ReadNTS_AIEventQuestCompleteState_None(reader);
	}
}
