/*
 * Carries a SequenzID and an NTS_NpcJobEquipInit payload as one message, id first.
 */
using UnityEngine.Networking;

public class NTMS_NpcJobEquipInit : NTMessageBase
{
	public int SequenzID;
	public NTS_NpcJobEquipInit NTS_NpcJobEquipInit;

	public override void Serialize(NetworkWriter writer)
	{
		// The id is packed, so small ids take fewer bytes than a fixed int.
		writer.WritePackedUInt32((uint)SequenzID);
		Unity.GeneratedNetworkCode._WriteNTS_NpcJobEquipInit_None(writer, this.NTS_NpcJobEquipInit);
	}

	public override void Deserialize(NetworkReader reader)
	{
		SequenzID = (int)reader.ReadPackedUInt32();
		this.NTS_NpcJobEquipInit = Unity.GeneratedNetworkCode._ReadNTS_NpcJobEquipInit_None(reader);
	}
}
