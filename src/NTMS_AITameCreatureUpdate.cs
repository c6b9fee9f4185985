/*
 * Pairs a sequence number with an NTS_AITameCreatureUpdate payload and moves both through
 * NetworkWriter and NetworkReader in the same order.
 */
using UnityEngine.Networking;

public class NTMS_AITameCreatureUpdate : NTMessageBase
{
	public int SequenzID;
	public NTS_AITameCreatureUpdate NTS_AITameCreatureUpdate;

	public override void Serialize(NetworkWriter writer)
	{
		// Packed encoding uses fewer bytes for small sequence numbers.
		writer.WritePackedUInt32((uint)SequenzID);
		Unity.GeneratedNetworkCode._WriteNTS_AITameCreatureUpdate_None(writer, this.NTS_AITameCreatureUpdate);
	}

	public override void Deserialize(NetworkReader reader)
	{
		SequenzID = (int)reader.ReadPackedUInt32();
		this.NTS_AITameCreatureUpdate = Unity.GeneratedNetworkCode._ReadNTS_AITameCreatureUpdate_None(reader);
	}
}
