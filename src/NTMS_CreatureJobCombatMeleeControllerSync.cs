/*
 * Bundles a SequenzID and an NTS_CreatureJobCombatMeleeControllerSync payload into one network
 * message, writing the id as a packed uint before the payload.
 */
using UnityEngine.Networking;

public class NTMS_CreatureJobCombatMeleeControllerSync : NTMessageBase
{
	public int SequenzID;
	public NTS_CreatureJobCombatMeleeControllerSync NTS_CreatureJobCombatMeleeControllerSync;

	public override void Serialize(NetworkWriter writer)
	{
		writer.WritePackedUInt32((uint)SequenzID);
		// The payload's bytes are laid out by the generated writer, which the generated reader
		// must mirror.
		Unity.GeneratedNetworkCode._WriteNTS_CreatureJobCombatMeleeControllerSync_None(writer, this.NTS_CreatureJobCombatMeleeControllerSync);
	}

	public override void Deserialize(NetworkReader reader)
	{
		SequenzID = (int)reader.ReadPackedUInt32();
		this.NTS_CreatureJobCombatMeleeControllerSync = Unity.GeneratedNetworkCode._ReadNTS_CreatureJobCombatMeleeControllerSync_None(reader);
	}
}
