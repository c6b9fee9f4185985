/*
 * Carries a SequenzID and an NTS_NpcJobMedicateInit payload as one message, id written first.
 */
using UnityEngine.Networking;

public class NTMS_NpcJobMedicateInit : NTMessageBase
{
	public int SequenzID;
	public NTS_NpcJobMedicateInit NTS_NpcJobMedicateInit;

	public override void Serialize(NetworkWriter writer)
	{
		writer.WritePackedUInt32((uint)SequenzID);
		// The generated writer and reader for this payload type must agree on its layout.
		Unity.GeneratedNetworkCode._WriteNTS_NpcJobMedicateInit_None(writer, this.NTS_NpcJobMedicateInit);
	}

	public override void Deserialize(NetworkReader reader)
	{
		SequenzID = (int)reader.ReadPackedUInt32();
		this.NTS_NpcJobMedicateInit = Unity.GeneratedNetworkCode._ReadNTS_NpcJobMedicateInit_None(reader);
	}
}
