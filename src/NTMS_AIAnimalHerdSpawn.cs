/*
 * Encodes a SequenzID, then one NTS_AIAnimalHerdSpawn held in the field NTS_AISpawnAnimalHerd, and
 * reading must follow the same order.
 */
using UnityEngine.Networking;

public class NTMS_AIAnimalHerdSpawn : NTMessageBase
{
	public int SequenzID;
	public NTS_AIAnimalHerdSpawn NTS_AISpawnAnimalHerd;

	public override void Serialize(NetworkWriter writer)
	{
		// The int to uint cast round-trips, so -1 is written as 4294967295 and read back as -1.
		writer.WritePackedUInt32((uint)SequenzID);
		Unity.GeneratedNetworkCode._WriteNTS_AIAnimalHerdSpawn_None(writer, this.NTS_AISpawnAnimalHerd);
	}

	public override void Deserialize(NetworkReader reader)
	{
		SequenzID = (int)reader.ReadPackedUInt32();
		this.NTS_AISpawnAnimalHerd = Unity.GeneratedNetworkCode._ReadNTS_AIAnimalHerdSpawn_None(reader);
	}
}
