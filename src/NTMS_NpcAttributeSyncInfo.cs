/*
 * Server-to-client message pairing a sequence ID with an NTS_NpcAttributeSyncInfo payload. The ID
 * is written before the payload, and Deserialize reads it back first.
 */
using UnityEngine;
using UnityEngine.Networking;

public class NTMS_NpcAttributeSyncInfo : NTMessageBase
{
	public int SequenzID;
	public NTS_NpcAttributeSyncInfo NTS_NpcAttributeSyncInfo;

	public override void Serialize(NetworkWriter writer)
	{
		writer.WritePackedUInt32((uint)SequenzID);
		Unity.GeneratedNetworkCode._WriteNTS_NpcAttributeSyncInfo_None(writer, this.NTS_NpcAttributeSyncInfo);
	}

	public override void Deserialize(NetworkReader reader)
	{
		SequenzID = (int)reader.ReadPackedUInt32();
		NTS_NpcAttributeSyncInfo = Unity.GeneratedNetworkCode._ReadNTS_NpcAttributeSyncInfo_None(reader);
	}
}
