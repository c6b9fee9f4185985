/*
 * Carries a SequenzID and a payload as one message, writing the id first and the payload second.
 */
using UnityEngine.Networking;

public class NTMS_CreatureJobCombatMeleePathUpdate : NTMessageBase
{
	public int SequenzID;
	/// <summary>
	/// This Creature message carries the Npc-named payload type NTS_NpcJobCombatMeleePathUpdate and
	/// uses its generated helpers.
	/// </summary>
	public NTS_NpcJobCombatMeleePathUpdate NTS_NpcJobCombatMeleePathUpdate;

	public override void Serialize(NetworkWriter writer)
	{
		writer.WritePackedUInt32((uint)SequenzID);
		Unity.GeneratedNetworkCode._WriteNTS_NpcJobCombatMeleePathUpdate_None(writer, this.NTS_NpcJobCombatMeleePathUpdate);
	}

	public override void Deserialize(NetworkReader reader)
	{
		SequenzID = (int)reader.ReadPackedUInt32();
		this.NTS_NpcJobCombatMeleePathUpdate = Unity.GeneratedNetworkCode._ReadNTS_NpcJobCombatMeleePathUpdate_None(reader);
	}
}
