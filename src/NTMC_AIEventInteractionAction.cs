/*
 * Carries one NTS_AIEventInteractionAction across the network: Serialize passes the field to its
 * Unity.GeneratedNetworkCode writer, and Deserialize replaces the field with what the paired
 * reader returns.
 */
using UnityEngine.Networking;

public class NTMC_AIEventInteractionAction : NTMessageBase
{
	public NTS_AIEventInteractionAction NTS_AIEventInteractionAction;

	public override void Serialize(NetworkWriter writer)
	{
		Unity.GeneratedNetworkCode._WriteNTS_AIEventInteractionAction_None(writer, this.NTS_AIEventInteractionAction);
	}

	public override void Deserialize(NetworkReader reader)
	{
		this.NTS_AIEventInteractionAction = Unity.GeneratedNetworkCode._ReadNTS_AIEventInteractionAction_None(reader);
	}
}
