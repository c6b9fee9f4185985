/*
 * Server-to-client progress-controller message: a packed sequence ID, then the
 * NTS_NTProgressControllerSync payload, read back in the same order.
 */
using UnityEngine;
using UnityEngine.Networking;

public class NTMS_NTProgressControllerSync : NTMessageBase
{
	public int SequenzID;
	public NTS_NTProgressControllerSync NTS_NTProgressControllerSync;

	public override void Serialize(NetworkWriter writer)
	{
		writer.WritePackedUInt32((uint)SequenzID);
		Unity.GeneratedNetworkCode._WriteNTS_NTProgressControllerSync_None(writer, this.NTS_NTProgressControllerSync);
	}

	public override void Deserialize(NetworkReader reader)
	{
		SequenzID = (int)reader.ReadPackedUInt32();
		NTS_NTProgressControllerSync = Unity.GeneratedNetworkCode._ReadNTS_NTProgressControllerSync_None(reader);
	}
}
