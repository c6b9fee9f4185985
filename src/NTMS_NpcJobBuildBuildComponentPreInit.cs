/*
 * Wraps a SequenzID and an NTS_NpcJobBuildBuildComponentPreInit payload into one network message,
 * writing the id as a packed uint ahead of the payload.
 */
using UnityEngine.Networking;

public class NTMS_NpcJobBuildBuildComponentPreInit : NTMessageBase
{
	public int SequenzID;
	public NTS_NpcJobBuildBuildComponentPreInit NTS_NpcJobBuildBuildComponentPreInit;

	public override void Serialize(NetworkWriter writer)
	{
		writer.WritePackedUInt32((uint)SequenzID);
		Unity.GeneratedNetworkCode._WriteNTS_NpcJobBuildBuildComponentPreInit_None(writer, this.NTS_NpcJobBuildBuildComponentPreInit);
	}

	public override void Deserialize(NetworkReader reader)
	{
		// Both fields are replaced, in the same order Serialize wrote them.
		SequenzID = (int)reader.ReadPackedUInt32();
		this.NTS_NpcJobBuildBuildComponentPreInit = Unity.GeneratedNetworkCode._ReadNTS_NpcJobBuildBuildComponentPreInit_None(reader);
	}
}
