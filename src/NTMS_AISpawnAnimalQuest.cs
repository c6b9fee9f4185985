/*
 * Carries a sequence number ahead of an NTS_AISpawnAnimalQuest payload, and serializes and
 * deserializes both in matching order.
 */
using UnityEngine.Networking;

public class NTMS_AISpawnAnimalQuest : NTMessageBase
{
	public int SequenzID;
	public NTS_AISpawnAnimalQuest NTS_AISpawnAnimalQuest;

	public override void Serialize(NetworkWriter writer)
	{
		writer.WritePackedUInt32((uint)SequenzID);
		Unity.GeneratedNetworkCode._WriteNTS_AISpawnAnimalQuest_None(writer, this.NTS_AISpawnAnimalQuest);
	}

	public override void Deserialize(NetworkReader reader)
	{
		// This read must come before the payload read to match Serialize.
		SequenzID = (int)reader.ReadPackedUInt32();
		this.NTS_AISpawnAnimalQuest = Unity.GeneratedNetworkCode._ReadNTS_AISpawnAnimalQuest_None(reader);
	}
}
