/*
 * Moves a sequence number and an NTS_AIEventTradeActionFromServer payload through the
 * NTMessageBase serialize overrides, with the sequence number always ahead of the payload.
 */
using UnityEngine.Networking;

public class NTMS_AIEventTradeActionFromServer : NTMessageBase
{
	public int SequenzID;
	public NTS_AIEventTradeActionFromServer NTS_AIEventTradeActionFromServer;

	public override void Serialize(NetworkWriter writer)
	{
		writer.WritePackedUInt32((uint)SequenzID);
		Unity.GeneratedNetworkCode._WriteNTS_AIEventTradeActionFromServer_None(writer, this.NTS_AIEventTradeActionFromServer);
	}

	public override void Deserialize(NetworkReader reader)
	{
		// This read must stay first to match Serialize, and any new field has to go at the same
		// position in both methods.
		SequenzID = (int)reader.ReadPackedUInt32();
		this.NTS_AIEventTradeActionFromServer = Unity.GeneratedNetworkCode._ReadNTS_AIEventTradeActionFromServer_None(reader);
	}
}
