/*
 * Transports one NTS_AIEventEnemyAttackPrepare after a SequenzID, the payload encoded by generated
 * code and the ID as a packed unsigned value.
 */
using UnityEngine.Networking;

public class NTMS_AIEventEnemyAttackPrepare : NTMessageBase
{
	public int SequenzID;
	public NTS_AIEventEnemyAttackPrepare NTS_AIEventEnemyAttackPrepare;

	public override void Serialize(NetworkWriter writer)
	{
		writer.WritePackedUInt32((uint)SequenzID);
		Unity.GeneratedNetworkCode._WriteNTS_AIEventEnemyAttackPrepare_None(writer, this.NTS_AIEventEnemyAttackPrepare);
	}

	public override void Deserialize(NetworkReader reader)
	{
		// Must read the ID first to match Serialize.
		SequenzID = (int)reader.ReadPackedUInt32();
		this.NTS_AIEventEnemyAttackPrepare = Unity.GeneratedNetworkCode._ReadNTS_AIEventEnemyAttackPrepare_None(reader);
	}
}
