/*
 * Wraps one NTS_AIEventOwnerTypeAction for sending; Serialize writes it and Deserialize reads it
 * back with that type's own helper pair from Unity.GeneratedNetworkCode.
 */
using UnityEngine.Networking;

public class NTMC_AIEventOwnerTypeAction : NTMessageBase
{
	public NTS_AIEventOwnerTypeAction NTS_AIEventOwnerTypeAction;

	public override void Serialize(NetworkWriter writer)
	{
		Unity.GeneratedNetworkCode._WriteNTS_AIEventOwnerTypeAction_None(writer, this.NTS_AIEventOwnerTypeAction);
	}

	public override void Deserialize(NetworkReader reader)
	{
		this.NTS_AIEventOwnerTypeAction = Unity.GeneratedNetworkCode._ReadNTS_AIEventOwnerTypeAction_None(reader);
	}
}
