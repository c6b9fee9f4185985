/*
 * Wraps one NTS_AIEventAnimalAttack behind a SequenzID prefix, writing and reading the two fields
 * in a fixed order.
 */
using UnityEngine.Networking;

public class NTMS_AIEventAnimalAttack : NTMessageBase
{
	public int SequenzID;
	public NTS_AIEventAnimalAttack NTS_AIEventAnimalAttack;

	public override void Serialize(NetworkWriter writer)
	{
		writer.WritePackedUInt32((uint)SequenzID);
		Unity.GeneratedNetworkCode._WriteNTS_AIEventAnimalAttack_None(writer, this.NTS_AIEventAnimalAttack);
	}

	public override void Deserialize(NetworkReader reader)
	{
		// The int cast reverses the uint cast in Serialize, so negative IDs come back intact.
		SequenzID = (int)reader.ReadPackedUInt32();
		this.NTS_AIEventAnimalAttack = Unity.GeneratedNetworkCode._ReadNTS_AIEventAnimalAttack_None(reader);
	}
}
