/*
 * Encodes a SequenzID, then one NTS_AIEventPlayerTrade, decoding them in the same order.
 */
using UnityEngine.Networking;

public class NTMS_AIEventPlayerTrade : NTMessageBase
{
	public int SequenzID;
	public NTS_AIEventPlayerTrade NTS_AIEventPlayerTrade;

	public override void Serialize(NetworkWriter writer)
	{
		writer.WritePackedUInt32((uint)SequenzID);
		Unity.GeneratedNetworkCode._WriteNTS_AIEventPlayerTrade_None(writer, this.NTS_AIEventPlayerTrade);
	}

	public override void Deserialize(NetworkReader reader)
	{
		// The payload read must follow the ID read, as in Serialize.
		SequenzID = (int)reader.ReadPackedUInt32();
		this.NTS_AIEventPlayerTrade = Unity.GeneratedNetworkCode._ReadNTS_AIEventPlayerTrade_None(reader);
	}
}
