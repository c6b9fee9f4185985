/*
 * Carries a SequenzID and one NTS_AIEventAnimalCage, with the ID as a packed unsigned value ahead
 * of the generated payload bytes.
 */
using UnityEngine.Networking;

public class NTMS_AIEventAnimalCage : NTMessageBase
{
	public int SequenzID;
	public NTS_AIEventAnimalCage NTS_AIEventAnimalCage;

	public override void Serialize(NetworkWriter writer)
	{
		writer.WritePackedUInt32((uint)SequenzID);
		Unity.GeneratedNetworkCode._WriteNTS_AIEventAnimalCage_None(writer, this.NTS_AIEventAnimalCage);
	}

	public override void Deserialize(NetworkReader reader)
	{
		// Order must match Serialize: ID, then payload.
		SequenzID = (int)reader.ReadPackedUInt32();
		this.NTS_AIEventAnimalCage = Unity.GeneratedNetworkCode._ReadNTS_AIEventAnimalCage_None(reader);
	}
}
