/*
 * Encodes a SequenzID and then an NTS_AIAnimalHerdUpdateState payload, decoding them back in the
 * same sequence.
 */
using UnityEngine.Networking;

public class NTMS_AIAnimalHerdUpdateState : NTMessageBase
{
	public int SequenzID;
	public NTS_AIAnimalHerdUpdateState NTS_AIAnimalHerdUpdateState;

	public override void Serialize(NetworkWriter writer)
	{
		// Packed writing uses fewer bytes for small values, so low IDs keep the message short.
		writer.WritePackedUInt32((uint)SequenzID);
		Unity.GeneratedNetworkCode._WriteNTS_AIAnimalHerdUpdateState_None(writer, this.NTS_AIAnimalHerdUpdateState);
	}

	public override void Deserialize(NetworkReader reader)
	{
		SequenzID = (int)reader.ReadPackedUInt32();
		this.NTS_AIAnimalHerdUpdateState = Unity.GeneratedNetworkCode._ReadNTS_AIAnimalHerdUpdateState_None(reader);
	}
}
