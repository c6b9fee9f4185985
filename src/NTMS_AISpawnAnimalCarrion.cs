/*
 * Carries a sequence number and an NTS_AISpawnAnimalCarrion payload, which the NTMessageBase
 * overrides write and read in matching order.
 */
using UnityEngine.Networking;

public class NTMS_AISpawnAnimalCarrion : NTMessageBase
{
	public int SequenzID;
	public NTS_AISpawnAnimalCarrion NTS_AISpawnAnimalCarrion;

	public override void Serialize(NetworkWriter writer)
	{
		writer.WritePackedUInt32((uint)SequenzID);
		Unity.GeneratedNetworkCode._WriteNTS_AISpawnAnimalCarrion_None(writer, this.NTS_AISpawnAnimalCarrion);
	}

	public override void Deserialize(NetworkReader reader)
	{
		// The value travels in packed unsigned form, and the int cast recovers the original bits,
		// negatives included.
		SequenzID = (int)reader.ReadPackedUInt32();
		this.NTS_AISpawnAnimalCarrion = Unity.GeneratedNetworkCode._ReadNTS_AISpawnAnimalCarrion_None(reader);
	}
}
