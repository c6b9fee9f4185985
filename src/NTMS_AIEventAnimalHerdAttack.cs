/*
 * Wraps a SequenzID and one NTS_AIEventAnimalHerdAttack, writing the ID first as a packed unsigned
 * value and the payload second.
 */
using UnityEngine.Networking;

public class NTMS_AIEventAnimalHerdAttack : NTMessageBase
{
	public int SequenzID;
	public NTS_AIEventAnimalHerdAttack NTS_AIEventAnimalHerdAttack;

	public override void Serialize(NetworkWriter writer)
	{
		writer.WritePackedUInt32((uint)SequenzID);
		Unity.GeneratedNetworkCode._WriteNTS_AIEventAnimalHerdAttack_None(writer, this.NTS_AIEventAnimalHerdAttack);
	}

	public override void Deserialize(NetworkReader reader)
	{
		// Decodes in the same two steps, ID then payload.
		SequenzID = (int)reader.ReadPackedUInt32();
		this.NTS_AIEventAnimalHerdAttack = Unity.GeneratedNetworkCode._ReadNTS_AIEventAnimalHerdAttack_None(reader);
	}
}
