/*
 * Moves a sequence number followed by an NTS_AISpawnNpcAttack payload across the network, in the
 * same order both ways.
 */
using UnityEngine.Networking;

public class NTMS_AISpawnNpcAttack : NTMessageBase
{
	public int SequenzID;
	public NTS_AISpawnNpcAttack NTS_AISpawnNpcAttack;

	public override void Serialize(NetworkWriter writer)
	{
		writer.WritePackedUInt32((uint)SequenzID);
		Unity.GeneratedNetworkCode._WriteNTS_AISpawnNpcAttack_None(writer, this.NTS_AISpawnNpcAttack);
	}

	public override void Deserialize(NetworkReader reader)
	{
		// The packed form keeps small numbers short, and the casts round-trip negatives too.
		SequenzID = (int)reader.ReadPackedUInt32();
		this.NTS_AISpawnNpcAttack = Unity.GeneratedNetworkCode._ReadNTS_AISpawnNpcAttack_None(reader);
	}
}
