/*
 * Wraps a SequenzID and an NTS_NpcJobCombatRangeTargetUpdate payload into one message, with the id
 * as a packed uint ahead of the payload.
 */
using UnityEngine.Networking;

public class NTMS_NpcJobCombatRangeTargetUpdate : NTMessageBase
{
	public int SequenzID;
	public NTS_NpcJobCombatRangeTargetUpdate NTS_NpcJobCombatRangeTargetUpdate;

	public override void Serialize(NetworkWriter writer)
	{
		writer.WritePackedUInt32((uint)SequenzID);
		Unity.GeneratedNetworkCode._WriteNTS_NpcJobCombatRangeTargetUpdate_None(writer, this.NTS_NpcJobCombatRangeTargetUpdate);
	}

	public override void Deserialize(NetworkReader reader)
	{
		// Read first because Serialize wrote it first; the cast restores the sign, so 4294967295
		// becomes -1.
		SequenzID = (int)reader.ReadPackedUInt32();
		this.NTS_NpcJobCombatRangeTargetUpdate = Unity.GeneratedNetworkCode._ReadNTS_NpcJobCombatRangeTargetUpdate_None(reader);
	}
}
