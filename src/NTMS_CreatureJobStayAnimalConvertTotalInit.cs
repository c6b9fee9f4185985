/*
 * Wraps a SequenzID and an NTS_CreatureJobStayAnimalConvertTotalInit payload into one message,
 * with the id as a packed uint ahead of the payload.
 */
using UnityEngine.Networking;

public class NTMS_CreatureJobStayAnimalConvertTotalInit : NTMessageBase
{
	public int SequenzID;
	public NTS_CreatureJobStayAnimalConvertTotalInit NTS_CreatureJobStayAnimalConvertTotalInit;

	public override void Serialize(NetworkWriter writer)
	{
		writer.WritePackedUInt32((uint)SequenzID);
		// The payload goes after the id, so the receiver must consume the id before calling the
		// matching generated reader.
		Unity.GeneratedNetworkCode._WriteNTS_CreatureJobStayAnimalConvertTotalInit_None(writer, this.NTS_CreatureJobStayAnimalConvertTotalInit);
	}

	public override void Deserialize(NetworkReader reader)
	{
		SequenzID = (int)reader.ReadPackedUInt32();
		this.NTS_CreatureJobStayAnimalConvertTotalInit = Unity.GeneratedNetworkCode._ReadNTS_CreatureJobStayAnimalConvertTotalInit_None(reader);
	}
}
