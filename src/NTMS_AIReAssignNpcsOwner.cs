/*
 * Serializes a sequence number and an NTS_AIReAssignNpcsOwner payload through the NTMessageBase
 * overrides in a fixed order.
 */
using UnityEngine.Networking;

public class NTMS_AIReAssignNpcsOwner : NTMessageBase
{
	public int SequenzID;
	public NTS_AIReAssignNpcsOwner NTS_AIReAssignNpcsOwner;

	public override void Serialize(NetworkWriter writer)
	{
		writer.WritePackedUInt32((uint)SequenzID);
		Unity.GeneratedNetworkCode._WriteNTS_AIReAssignNpcsOwner_None(writer, this.NTS_AIReAssignNpcsOwner);
	}

	public override void Deserialize(NetworkReader reader)
	{
		// The casts round-trip any int value, negatives included, because they keep the bit
		// pattern.
		SequenzID = (int)reader.ReadPackedUInt32();
		this.NTS_AIReAssignNpcsOwner = Unity.GeneratedNetworkCode._ReadNTS_AIReAssignNpcsOwner_None(reader);
	}
}
