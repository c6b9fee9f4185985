/*
 * Encodes a SequenzID followed by one NTS_AIEventAnimalCarrionAttack and decodes them in that
 * order, the payload through its generated routines.
 */
using UnityEngine.Networking;

public class NTMS_AIEventAnimalCarrionAttack : NTMessageBase
{
	public int SequenzID;
	public NTS_AIEventAnimalCarrionAttack NTS_AIEventAnimalCarrionAttack;

	public override void Serialize(NetworkWriter writer)
	{
		// Written before the payload so the ID can be read without decoding the payload first.
		writer.WritePackedUInt32((uint)SequenzID);
		Unity.GeneratedNetworkCode._WriteNTS_AIEventAnimalCarrionAttack_None(writer, this.NTS_AIEventAnimalCarrionAttack);
	}

	public override void Deserialize(NetworkReader reader)
	{
		SequenzID = (int)reader.ReadPackedUInt32();
		this.NTS_AIEventAnimalCarrionAttack = Unity.GeneratedNetworkCode._ReadNTS_AIEventAnimalCarrionAttack_None(reader);
	}
}
