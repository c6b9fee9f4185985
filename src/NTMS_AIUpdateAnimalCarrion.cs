/*
 * Serializes a sequence number followed by an NTS_AIUpdateAnimalCarrion payload through the
 * NTMessageBase overrides.
 */
using UnityEngine.Networking;

public class NTMS_AIUpdateAnimalCarrion : NTMessageBase
{
	public int SequenzID;
	public NTS_AIUpdateAnimalCarrion NTS_AIUpdateAnimalCarrion;

	public override void Serialize(NetworkWriter writer)
	{
		writer.WritePackedUInt32((uint)SequenzID);
		Unity.GeneratedNetworkCode._WriteNTS_AIUpdateAnimalCarrion_None(writer, this.NTS_AIUpdateAnimalCarrion);
	}

	public override void Deserialize(NetworkReader reader)
	{
		// It is read first because Serialize put it ahead of the payload, and reversing these
		// lines misreads both values.
		SequenzID = (int)reader.ReadPackedUInt32();
		this.NTS_AIUpdateAnimalCarrion = Unity.GeneratedNetworkCode._ReadNTS_AIUpdateAnimalCarrion_None(reader);
	}
}
