/*
 * Network message that pairs a sequence number with an
 * NTS_NpcJobTransportItemFromBuildComponentInit payload, which is encoded by the payload's writer
 * in Unity.GeneratedNetworkCode.
 */
using UnityEngine.Networking;

public class NTMS_NpcJobTransportItemFromBuildComponentInit : NTMessageBase
{
	public int SequenzID;
	public NTS_NpcJobTransportItemFromBuildComponentInit NTS_NpcJobTransportItemFromBuildComponentInit;

	public override void Serialize(NetworkWriter writer)
	{
		writer.WritePackedUInt32((uint)SequenzID);
		Unity.GeneratedNetworkCode._WriteNTS_NpcJobTransportItemFromBuildComponentInit_None(writer, this.NTS_NpcJobTransportItemFromBuildComponentInit);
	}

	public override void Deserialize(NetworkReader reader)
	{
		// The packed sequence must be read before the payload, as Serialize wrote it, or the
		// payload reader starts at the wrong byte.
		SequenzID = (int)reader.ReadPackedUInt32();
		this.NTS_NpcJobTransportItemFromBuildComponentInit = Unity.GeneratedNetworkCode._ReadNTS_NpcJobTransportItemFromBuildComponentInit_None(reader);
	}
}
