/*
 * Carries a SequenzID followed by one NTS_AIEventAnimalNestAttack, encoded and decoded in matching
 * order.
 */
using UnityEngine.Networking;

public class NTMS_AIEventAnimalNestAttack : NTMessageBase
{
	public int SequenzID;
	public NTS_AIEventAnimalNestAttack NTS_AIEventAnimalNestAttack;

	public override void Serialize(NetworkWriter writer)
	{
		writer.WritePackedUInt32((uint)SequenzID);
		Unity.GeneratedNetworkCode._WriteNTS_AIEventAnimalNestAttack_None(writer, this.NTS_AIEventAnimalNestAttack);
	}

	public override void Deserialize(NetworkReader reader)
	{
		// The ID's packed length varies with its value, so the payload read begins wherever this
		// read stops.
		SequenzID = (int)reader.ReadPackedUInt32();
		this.NTS_AIEventAnimalNestAttack = Unity.GeneratedNetworkCode._ReadNTS_AIEventAnimalNestAttack_None(reader);
	}
}
