/*
 * Moves a sequence number followed by an NTS_AISpawnAnimal payload across the network, in the same
 * order both ways.
 */
using UnityEngine.Networking;

public class NTMS_AISpawnAnimal : NTMessageBase
{
	public int SequenzID;
	public NTS_AISpawnAnimal NTS_AISpawnAnimal;

	public override void Serialize(NetworkWriter writer)
	{
		writer.WritePackedUInt32((uint)SequenzID);
		Unity.GeneratedNetworkCode._WriteNTS_AISpawnAnimal_None(writer, this.NTS_AISpawnAnimal);
	}

	public override void Deserialize(NetworkReader reader)
	{
		// Reading these two values in reverse order would misread every byte that follows.
		SequenzID = (int)reader.ReadPackedUInt32();
		this.NTS_AISpawnAnimal = Unity.GeneratedNetworkCode._ReadNTS_AISpawnAnimal_None(reader);
	}
}
