/*
 * Serializes a SequenzID and an NTS_NpcJobCombatRangeAimingUpdate payload into one message, id
 * first, and reads them back in that order.
 */
using UnityEngine.Networking;

public class NTMS_NpcJobCombatRangeAimingUpdate : NTMessageBase
{
	public int SequenzID;
	public NTS_NpcJobCombatRangeAimingUpdate NTS_NpcJobCombatRangeAimingUpdate;

	public override void Serialize(NetworkWriter writer)
	{
		writer.WritePackedUInt32((uint)SequenzID);
		Unity.GeneratedNetworkCode._WriteNTS_NpcJobCombatRangeAimingUpdate_None(writer, this.NTS_NpcJobCombatRangeAimingUpdate);
	}

	public override void Deserialize(NetworkReader reader)
	{
		SequenzID = (int)reader.ReadPackedUInt32();
		// The payload is read after the id, matching its position after the id in Serialize.
		this.NTS_NpcJobCombatRangeAimingUpdate = Unity.GeneratedNetworkCode._ReadNTS_NpcJobCombatRangeAimingUpdate_None(reader);
	}
}
