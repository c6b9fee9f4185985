/*
 * Pairs a sequence number with an NTS_AINpcGroupAttackStateUpdate payload and sends both through
 * NetworkWriter and NetworkReader in a fixed order.
 */
using UnityEngine.Networking;

public class NTMS_AINpcGroupAttackStateUpdate : NTMessageBase
{
	public int SequenzID;
	public NTS_AINpcGroupAttackStateUpdate NTS_AINpcGroupAttackStateUpdate;

	public override void Serialize(NetworkWriter writer)
	{
		// A negative value keeps its bits through the uint cast and comes back intact from the
		// reverse cast.
		writer.WritePackedUInt32((uint)SequenzID);
		Unity.GeneratedNetworkCode._WriteNTS_AINpcGroupAttackStateUpdate_None(writer, this.NTS_AINpcGroupAttackStateUpdate);
	}

	public override void Deserialize(NetworkReader reader)
	{
		SequenzID = (int)reader.ReadPackedUInt32();
		this.NTS_AINpcGroupAttackStateUpdate = Unity.GeneratedNetworkCode._ReadNTS_AINpcGroupAttackStateUpdate_None(reader);
	}
}
