/*
 * Wraps a SequenzID and one NTS_AIEventEnemyAttack, written in that order and read back the same
 * way.
 */
using UnityEngine.Networking;

public class NTMS_AIEventEnemyAttack : NTMessageBase
{
	public int SequenzID;
	public NTS_AIEventEnemyAttack NTS_AIEventEnemyAttack;

	public override void Serialize(NetworkWriter writer)
	{
		// The uint cast lets a negative ID be written, and the cast is undone on read.
		writer.WritePackedUInt32((uint)SequenzID);
		Unity.GeneratedNetworkCode._WriteNTS_AIEventEnemyAttack_None(writer, this.NTS_AIEventEnemyAttack);
	}

	public override void Deserialize(NetworkReader reader)
	{
		SequenzID = (int)reader.ReadPackedUInt32();
		this.NTS_AIEventEnemyAttack = Unity.GeneratedNetworkCode._ReadNTS_AIEventEnemyAttack_None(reader);
	}
}
