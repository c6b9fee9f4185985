/*
 * Carries a sequence number and an NTS_AITameCageUpdate payload through the NTMessageBase
 * overrides in one fixed order.
 */
using UnityEngine.Networking;

public class NTMS_AITameCageUpdate : NTMessageBase
{
	public int SequenzID;
	public NTS_AITameCageUpdate NTS_AITameCageUpdate;

	public override void Serialize(NetworkWriter writer)
	{
		writer.WritePackedUInt32((uint)SequenzID);
		Unity.GeneratedNetworkCode._WriteNTS_AITameCageUpdate_None(writer, this.NTS_AITameCageUpdate);
	}

	public override void Deserialize(NetworkReader reader)
	{
		// The int cast restores the bits that the uint cast wrote, so negative values round-trip.
		SequenzID = (int)reader.ReadPackedUInt32();
		this.NTS_AITameCageUpdate = Unity.GeneratedNetworkCode._ReadNTS_AITameCageUpdate_None(reader);
	}
}
