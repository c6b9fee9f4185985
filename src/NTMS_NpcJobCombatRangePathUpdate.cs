/*
 * Sends a SequenzID and an NTS_NpcJobCombatRangePathUpdate payload as one message, written and
 * read id first.
 */
using UnityEngine.Networking;

public class NTMS_NpcJobCombatRangePathUpdate : NTMessageBase
{
	public int SequenzID;
	public NTS_NpcJobCombatRangePathUpdate NTS_NpcJobCombatRangePathUpdate;

	public override void Serialize(NetworkWriter writer)
	{
		writer.WritePackedUInt32((uint)SequenzID);
		// The generated writer's payload layout must mirror the generated reader used in
		// Deserialize.
		Unity.GeneratedNetworkCode._WriteNTS_NpcJobCombatRangePathUpdate_None(writer, this.NTS_NpcJobCombatRangePathUpdate);
	}

	public override void Deserialize(NetworkReader reader)
	{
		SequenzID = (int)reader.ReadPackedUInt32();
		this.NTS_NpcJobCombatRangePathUpdate = Unity.GeneratedNetworkCode._ReadNTS_NpcJobCombatRangePathUpdate_None(reader);
	}
}
