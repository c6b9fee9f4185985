/*
 * Encodes a sequence number and then an NTS_AIEventQuestUpdate payload, and Deserialize mirrors
 * that order exactly.
 */
using UnityEngine.Networking;

public class NTMS_AIEventQuestUpdate : NTMessageBase
{
	/// <summary>
	/// It is sent as a packed unsigned value, and the casts round-trip any int, negatives included.
	/// </summary>
	public int SequenzID;
	public NTS_AIEventQuestUpdate NTS_AIEventQuestUpdate;

	public override void Serialize(NetworkWriter writer)
	{
		writer.WritePackedUInt32((uint)SequenzID);
		Unity.GeneratedNetworkCode._WriteNTS_AIEventQuestUpdate_None(writer, this.NTS_AIEventQuestUpdate);
	}

	public override void Deserialize(NetworkReader reader)
	{
		SequenzID = (int)reader.ReadPackedUInt32();
		this.NTS_AIEventQuestUpdate = Unity.GeneratedNetworkCode._ReadNTS_AIEventQuestUpdate_None(reader);
	}
}
