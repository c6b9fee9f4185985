/*
 * Encodes a SequenzID followed by one NTS_AIEventEnvironment and reads both back in the same
 * order.
 */
using UnityEngine.Networking;

public class NTMS_AIEventEnvironment : NTMessageBase
{
	public int SequenzID;
	public NTS_AIEventEnvironment NTS_AIEventEnvironment;

	public override void Serialize(NetworkWriter writer)
	{
		writer.WritePackedUInt32((uint)SequenzID);
		Unity.GeneratedNetworkCode._WriteNTS_AIEventEnvironment_None(writer, this.NTS_AIEventEnvironment);
	}

	public override void Deserialize(NetworkReader reader)
	{
		// The ID's packed length varies, so the payload read starts right where it ends.
		SequenzID = (int)reader.ReadPackedUInt32();
		this.NTS_AIEventEnvironment = Unity.GeneratedNetworkCode._ReadNTS_AIEventEnvironment_None(reader);
	}
}
