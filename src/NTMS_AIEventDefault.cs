/*
 * Wraps one NTS_AIEventDefault after a packed SequenzID, reading both back in the written order.
 */
using UnityEngine.Networking;

public class NTMS_AIEventDefault : NTMessageBase
{
	public int SequenzID;
	public NTS_AIEventDefault NTS_AIEventDefault;

	public override void Serialize(NetworkWriter writer)
	{
		writer.WritePackedUInt32((uint)SequenzID);
		Unity.GeneratedNetworkCode._WriteNTS_AIEventDefault_None(writer, this.NTS_AIEventDefault);
	}

	public override void Deserialize(NetworkReader reader)
	{
		// The payload read follows immediately after the ID.
		SequenzID = (int)reader.ReadPackedUInt32();
		this.NTS_AIEventDefault = Unity.GeneratedNetworkCode._ReadNTS_AIEventDefault_None(reader);
	}
}
