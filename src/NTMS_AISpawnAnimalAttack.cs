/*
 * Encodes a packed sequence number and then an NTS_AISpawnAnimalAttack payload, and Deserialize
 * reads them back in that order.
 */
using UnityEngine.Networking;

public class NTMS_AISpawnAnimalAttack : NTMessageBase
{
	public int SequenzID;
	public NTS_AISpawnAnimalAttack NTS_AISpawnAnimalAttack;

	public override void Serialize(NetworkWriter writer)
	{
		writer.WritePackedUInt32((uint)SequenzID);
		// The generated writer produces the payload bytes, and its reader below must stay in step
		// with it.
		Unity.GeneratedNetworkCode._WriteNTS_AISpawnAnimalAttack_None(writer, this.NTS_AISpawnAnimalAttack);
	}

	public override void Deserialize(NetworkReader reader)
	{
		SequenzID = (int)reader.ReadPackedUInt32();
		this.NTS_AISpawnAnimalAttack = Unity.GeneratedNetworkCode._ReadNTS_AISpawnAnimalAttack_None(reader);
	}
}
