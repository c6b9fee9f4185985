/*
 * Same shape as the other NTMC messages, here for NTS_AIEventOwnerSeenAction: the writer and
 * reader named after that type must stay paired, or the receiver misreads the bytes.
 */
using UnityEngine.Networking;

public class NTMC_AIEventOwnerSeenAction : NTMessageBase
{
	public NTS_AIEventOwnerSeenAction NTS_AIEventOwnerSeenAction;

	public override void Serialize(NetworkWriter writer)
	{
		Unity.GeneratedNetworkCode._WriteNTS_AIEventOwnerSeenAction_None(writer, this.NTS_AIEventOwnerSeenAction);
	}

	public override void Deserialize(NetworkReader reader)
	{
		this.NTS_AIEventOwnerSeenAction = Unity.GeneratedNetworkCode._ReadNTS_AIEventOwnerSeenAction_None(reader);
	}
}
