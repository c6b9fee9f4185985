/*
 * Carries a SequenzID and one NTS_AIEventColonistRequest, writing them in a fixed order that
 * Deserialize repeats when reading.
 */
using UnityEngine.Networking;

public class NTMS_AIEventColonistRequest : NTMessageBase
{
	public int SequenzID;
	public NTS_AIEventColonistRequest NTS_AIEventColonistRequest;

	public override void Serialize(NetworkWriter writer)
	{
		// A negative SequenzID becomes a large unsigned value here and is cast back on read.
		writer.WritePackedUInt32((uint)SequenzID);
		Unity.GeneratedNetworkCode._WriteNTS_AIEventColonistRequest_None(writer, this.NTS_AIEventColonistRequest);
	}

	public override void Deserialize(NetworkReader reader)
	{
		SequenzID = (int)reader.ReadPackedUInt32();
		this.NTS_AIEventColonistRequest = Unity.GeneratedNetworkCode._ReadNTS_AIEventColonistRequest_None(reader);
	}
}
