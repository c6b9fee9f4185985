/*
 * Sends a SequenzID and an NTS_NpcJobInvalid payload as one message, id first.
 */
using UnityEngine.Networking;

public class NTMS_NpcJobInvalid : NTMessageBase
{
	public int SequenzID;
	public NTS_NpcJobInvalid NTS_NpcJobInvalid;

	public override void Serialize(NetworkWriter writer)
	{
		writer.WritePackedUInt32((uint)SequenzID);
		Unity.GeneratedNetworkCode._WriteNTS_NpcJobInvalid_None(writer, this.NTS_NpcJobInvalid);
	}

	public override void Deserialize(NetworkReader reader)
	{
		// Reads back in write order and overwrites both fields.
		SequenzID = (int)reader.ReadPackedUInt32();
		this.NTS_NpcJobInvalid = Unity.GeneratedNetworkCode._ReadNTS_NpcJobInvalid_None(reader);
	}
}
