/*
 * Sends a SequenzID and an NTS_CreatureJobCombatMeleeInit payload as one message, id first on both
 * write and read.
 */
using UnityEngine.Networking;

public class NTMS_CreatureJobCombatMeleeInit : NTMessageBase
{
	/// <summary>
	/// Round-trips through the uint casts, so -1 goes out as 4294967295 and comes back as -1.
	/// </summary>
	public int SequenzID;
	public NTS_CreatureJobCombatMeleeInit NTS_CreatureJobCombatMeleeInit;

	public override void Serialize(NetworkWriter writer)
	{
		writer.WritePackedUInt32((uint)SequenzID);
		Unity.GeneratedNetworkCode._WriteNTS_CreatureJobCombatMeleeInit_None(writer, this.NTS_CreatureJobCombatMeleeInit);
	}

	public override void Deserialize(NetworkReader reader)
	{
		SequenzID = (int)reader.ReadPackedUInt32();
		this.NTS_CreatureJobCombatMeleeInit = Unity.GeneratedNetworkCode._ReadNTS_CreatureJobCombatMeleeInit_None(reader);
	}
}
