/*
 * Wraps an NTS_AISpawnAnimalDefend payload behind a sequence number for network transfer, and
 * keeps one field order in both directions.
 */
using UnityEngine.Networking;

public class NTMS_AISpawnAnimalDefend : NTMessageBase
{
	public int SequenzID;
	public NTS_AISpawnAnimalDefend NTS_AISpawnAnimalDefend;

	public override void Serialize(NetworkWriter writer)
	{
		// Small sequence numbers cost fewer bytes in packed encoding.
		writer.WritePackedUInt32((uint)SequenzID);
		Unity.GeneratedNetworkCode._WriteNTS_AISpawnAnimalDefend_None(writer, this.NTS_AISpawnAnimalDefend);
	}

	public override void Deserialize(NetworkReader reader)
	{
		SequenzID = (int)reader.ReadPackedUInt32();
		this.NTS_AISpawnAnimalDefend = Unity.GeneratedNetworkCode._ReadNTS_AISpawnAnimalDefend_None(reader);
	}
}
