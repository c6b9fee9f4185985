/*
 * Holds one NTS_AIEventTradeActionFromClient as its whole payload; nothing else is written, so the
 * wire form is exactly what that type's write helper produces and its read helper consumes.
 */
using UnityEngine.Networking;

public class NTMC_AIEventTradeActionFromClient : NTMessageBase
{
	public NTS_AIEventTradeActionFromClient NTS_AIEventTradeActionFromClient;

	public override void Serialize(NetworkWriter writer)
	{
		Unity.GeneratedNetworkCode._WriteNTS_AIEventTradeActionFromClient_None(writer, this.NTS_AIEventTradeActionFromClient);
	}

	public override void Deserialize(NetworkReader reader)
	{
		this.NTS_AIEventTradeActionFromClient = Unity.GeneratedNetworkCode._ReadNTS_AIEventTradeActionFromClient_None(reader);
	}
}
