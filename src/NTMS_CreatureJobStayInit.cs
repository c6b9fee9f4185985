/*
 * Carries a SequenzID and an NTS_CreatureJobStayInit payload as one message, id first.
 */
using UnityEngine.Networking;

public class NTMS_CreatureJobStayInit : NTMessageBase
{
	public int SequenzID;
	public NTS_CreatureJobStayInit NTS_CreatureJobStayInit;

	public override void Serialize(NetworkWriter writer)
	{
		writer.WritePackedUInt32((uint)SequenzID);
		Unity.GeneratedNetworkCode._WriteNTS_CreatureJobStayInit_None(writer, this.NTS_CreatureJobStayInit);
	}

	public override void Deserialize(NetworkReader reader)
	{
		// The cast back to int restores negatives and leaves others alone: 4294967295 becomes -1,
		// and 42 stays 42.
		SequenzID = (int)reader.ReadPackedUInt32();
		this.NTS_CreatureJobStayInit = Unity.GeneratedNetworkCode._ReadNTS_CreatureJobStayInit_None(reader);
	}
}
