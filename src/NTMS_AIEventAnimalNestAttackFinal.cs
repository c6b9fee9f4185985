/*
 * Transports one NTS_AIEventAnimalNestAttackFinal preceded by a SequenzID, and Serialize and
 * Deserialize handle the two fields in the same order.
 */
using UnityEngine.Networking;

public class NTMS_AIEventAnimalNestAttackFinal : NTMessageBase
{
	public int SequenzID;
	public NTS_AIEventAnimalNestAttackFinal NTS_AIEventAnimalNestAttackFinal;

	public override void Serialize(NetworkWriter writer)
	{
		// The ID is cast to uint because the packed writer takes unsigned values.
		writer.WritePackedUInt32((uint)SequenzID);
		Unity.GeneratedNetworkCode._WriteNTS_AIEventAnimalNestAttackFinal_None(writer, this.NTS_AIEventAnimalNestAttackFinal);
	}

	public override void Deserialize(NetworkReader reader)
	{
		SequenzID = (int)reader.ReadPackedUInt32();
		this.NTS_AIEventAnimalNestAttackFinal = Unity.GeneratedNetworkCode._ReadNTS_AIEventAnimalNestAttackFinal_None(reader);
	}
}
