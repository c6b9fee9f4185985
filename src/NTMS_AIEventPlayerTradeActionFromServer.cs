/*
 * Transports one NTS_AIEventPlayerTradeActionFromServer behind a packed SequenzID, and both fields
 * are written and read in the same fixed order, the payload through generated routines.
 */
using UnityEngine.Networking;

public class NTMS_AIEventPlayerTradeActionFromServer : NTMessageBase
{
	public int SequenzID;
	public NTS_AIEventPlayerTradeActionFromServer NTS_AIEventPlayerTradeActionFromServer;

	public override void Serialize(NetworkWriter writer)
	{
		// Packed encoding keeps small IDs short, and negative IDs still round-trip through the
		// uint casts.
		writer.WritePackedUInt32((uint)SequenzID);
		Unity.GeneratedNetworkCode._WriteNTS_AIEventPlayerTradeActionFromServer_None(writer, this.NTS_AIEventPlayerTradeActionFromServer);
	}

	public override void Deserialize(NetworkReader reader)
	{
		SequenzID = (int)reader.ReadPackedUInt32();
		this.NTS_AIEventPlayerTradeActionFromServer = Unity.GeneratedNetworkCode._ReadNTS_AIEventPlayerTradeActionFromServer_None(reader);
	}
}
