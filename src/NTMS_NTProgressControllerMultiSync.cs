/*
 * Server-to-client message carrying a sequence ID and then an NTS_NTProgressControllerMultiSync
 * payload. Deserialize must read the fields in exactly the order Serialize writes them: packed ID
 * first, then the payload.
 */
using UnityEngine;
using UnityEngine.Networking;

public class NTMS_NTProgressControllerMultiSync : NTMessageBase
{
	public int SequenzID;
	public NTS_NTProgressControllerMultiSync NTS_NTProgressControllerMultiSync;

	public override void Serialize(NetworkWriter writer)
	{
		// The int is cast to uint and packed, so small IDs take fewer bytes; a negative ID such as
		// -1 goes out as 4294967295 and casts back to -1 on read.
		writer.WritePackedUInt32((uint)SequenzID);
		Unity.GeneratedNetworkCode._WriteNTS_NTProgressControllerMultiSync_None(writer, this.NTS_NTProgressControllerMultiSync);
	}

	public override void Deserialize(NetworkReader reader)
	{
		SequenzID = (int)reader.ReadPackedUInt32();
		NTS_NTProgressControllerMultiSync = Unity.GeneratedNetworkCode._ReadNTS_NTProgressControllerMultiSync_None(reader);
	}
}
