/*
 * Carries a SequenzID and an NTS_CreatureChangePosition payload in one message, written and read
 * id first.
 */
using UnityEngine.Networking;

public class NTMS_CreatureChangePosition : NTMessageBase
{
	public int SequenzID;
	public NTS_CreatureChangePosition NTS_CreatureChangePosition;

	public override void Serialize(NetworkWriter writer)
	{
		// The id is packed, so ids that stay small take fewer bytes on the wire.
		writer.WritePackedUInt32((uint)SequenzID);
		Unity.GeneratedNetworkCode._WriteNTS_CreatureChangePosition_None(writer, this.NTS_CreatureChangePosition);
	}

	public override void Deserialize(NetworkReader reader)
	{
		SequenzID = (int)reader.ReadPackedUInt32();
		this.NTS_CreatureChangePosition = Unity.GeneratedNetworkCode._ReadNTS_CreatureChangePosition_None(reader);
	}
}
