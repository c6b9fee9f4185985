/*
 * Sends a sequence number and an NTS_NpcSetCombatState payload, writing and reading them in the
 * same fixed order.
 */
using UnityEngine.Networking;

public class NTMS_NpcSetCombatState : NTMessageBase
{
	public int SequenzID;
	public NTS_NpcSetCombatState NTS_NpcSetCombatState;

	public override void Serialize(NetworkWriter writer)
	{
		// The uint cast keeps the bits, so a negative id round-trips once Deserialize casts it
		// back to int.
		writer.WritePackedUInt32((uint)SequenzID);
		Unity.GeneratedNetworkCode._WriteNTS_NpcSetCombatState_None(writer, this.NTS_NpcSetCombatState);
	}

	public override void Deserialize(NetworkReader reader)
	{
		SequenzID = (int)reader.ReadPackedUInt32();
		this.NTS_NpcSetCombatState = Unity.GeneratedNetworkCode._ReadNTS_NpcSetCombatState_None(reader);
	}
}
