/*
 * Pairs a packed sequence number with an NTS_AISpawnAnimalNest payload, and writes and reads both
 * in the same order.
 */
using UnityEngine.Networking;

public class NTMS_AISpawnAnimalNest : NTMessageBase
{
	public int SequenzID;
	public NTS_AISpawnAnimalNest NTS_AISpawnAnimalNest;

	public override void Serialize(NetworkWriter writer)
	{
		// The uint cast keeps the int's bits, and the reverse cast in Deserialize restores them.
		writer.WritePackedUInt32((uint)SequenzID);
		Unity.GeneratedNetworkCode._WriteNTS_AISpawnAnimalNest_None(writer, this.NTS_AISpawnAnimalNest);
	}

	public override void Deserialize(NetworkReader reader)
	{
		SequenzID = (int)reader.ReadPackedUInt32();
		this.NTS_AISpawnAnimalNest = Unity.GeneratedNetworkCode._ReadNTS_AISpawnAnimalNest_None(reader);
	}
}
