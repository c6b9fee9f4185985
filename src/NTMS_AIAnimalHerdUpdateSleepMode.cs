/*
 * Carries a SequenzID ahead of one NTS_AIAnimalHerdUpdateSleepMode payload, kept in
 * NTS_AIAnimalHerdUpdateMode, and Deserialize reads the two in write order.
 */
using UnityEngine.Networking;

public class NTMS_AIAnimalHerdUpdateSleepMode : NTMessageBase
{
	public int SequenzID;
	public NTS_AIAnimalHerdUpdateSleepMode NTS_AIAnimalHerdUpdateMode;

	public override void Serialize(NetworkWriter writer)
	{
		writer.WritePackedUInt32((uint)SequenzID);
		Unity.GeneratedNetworkCode._WriteNTS_AIAnimalHerdUpdateSleepMode_None(writer, this.NTS_AIAnimalHerdUpdateMode);
	}

	public override void Deserialize(NetworkReader reader)
	{
		// Reading the ID first is required because Serialize wrote it first.
		SequenzID = (int)reader.ReadPackedUInt32();
		this.NTS_AIAnimalHerdUpdateMode = Unity.GeneratedNetworkCode._ReadNTS_AIAnimalHerdUpdateSleepMode_None(reader);
	}
}
