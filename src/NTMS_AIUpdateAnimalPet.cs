/*
 * Pairs a packed sequence number with an NTS_AIUpdateAnimalPet payload, and writes and reads both
 * in one fixed order.
 */
using UnityEngine.Networking;

public class NTMS_AIUpdateAnimalPet : NTMessageBase
{
	public int SequenzID;
	public NTS_AIUpdateAnimalPet NTS_AIUpdateAnimalPet;

	public override void Serialize(NetworkWriter writer)
	{
		// Small sequence numbers take fewer bytes in packed form.
		writer.WritePackedUInt32((uint)SequenzID);
		Unity.GeneratedNetworkCode._WriteNTS_AIUpdateAnimalPet_None(writer, this.NTS_AIUpdateAnimalPet);
	}

	public override void Deserialize(NetworkReader reader)
	{
		SequenzID = (int)reader.ReadPackedUInt32();
		this.NTS_AIUpdateAnimalPet = Unity.GeneratedNetworkCode._ReadNTS_AIUpdateAnimalPet_None(reader);
	}
}
