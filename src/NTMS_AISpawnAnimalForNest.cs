/*
 * Serializes a sequence number followed by an NTS_AISpawnAnimalForNest payload, and Deserialize
 * mirrors that order.
 */
using UnityEngine.Networking;

public class NTMS_AISpawnAnimalForNest : NTMessageBase
{
	public int SequenzID;
	public NTS_AISpawnAnimalForNest NTS_AISpawnAnimalForNest;

	public override void Serialize(NetworkWriter writer)
	{
		writer.WritePackedUInt32((uint)SequenzID);
		Unity.GeneratedNetworkCode._WriteNTS_AISpawnAnimalForNest_None(writer, this.NTS_AISpawnAnimalForNest);
	}

	public override void Deserialize(NetworkReader reader)
	{
		// It is read first because Serialize wrote it first, and swapping these lines misaligns
		// the payload read.
		SequenzID = (int)reader.ReadPackedUInt32();
		this.NTS_AISpawnAnimalForNest = Unity.GeneratedNetworkCode._ReadNTS_AISpawnAnimalForNest_None(reader);
	}
}
