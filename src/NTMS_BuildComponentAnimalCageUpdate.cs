/*
 * Carries a sequence number and an NTS_BuildComponentAnimalCageUpdate payload through the
 * NTMessageBase serialize overrides in a fixed order.
 */
using UnityEngine.Networking;

public class NTMS_BuildComponentAnimalCageUpdate : NTMessageBase
{
	public int SequenzID;
	public NTS_BuildComponentAnimalCageUpdate NTS_BuildComponentAnimalCageUpdate;

	public override void Serialize(NetworkWriter writer)
	{
		writer.WritePackedUInt32((uint)SequenzID);
		Unity.GeneratedNetworkCode._WriteNTS_BuildComponentAnimalCageUpdate_None(writer, this.NTS_BuildComponentAnimalCageUpdate);
	}

	public override void Deserialize(NetworkReader reader)
	{
		SequenzID = (int)reader.ReadPackedUInt32();
		// After the sequence number, this reads exactly the payload bytes the generated writer
		// produced in Serialize.
		this.NTS_BuildComponentAnimalCageUpdate = Unity.GeneratedNetworkCode._ReadNTS_BuildComponentAnimalCageUpdate_None(reader);
	}
}
