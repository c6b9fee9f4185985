/*
 * Pairs a sequence number with an NTS_NpcJobUseArtilleryChangePosition payload for UNET transfer,
 * keeping the same field order on write and read.
 */
using UnityEngine.Networking;

public class NTMS_NpcJobUseArtilleryChangePosition : NTMessageBase
{
	public int SequenzID;
	public NTS_NpcJobUseArtilleryChangePosition NTS_NpcJobUseArtilleryChangePosition;

	public override void Serialize(NetworkWriter writer)
	{
		// In packed form small non-negative values are short, while negatives wrap to large
		// values, such as 4294967295 for -1.
		writer.WritePackedUInt32((uint)SequenzID);
		Unity.GeneratedNetworkCode._WriteNTS_NpcJobUseArtilleryChangePosition_None(writer, this.NTS_NpcJobUseArtilleryChangePosition);
	}

	public override void Deserialize(NetworkReader reader)
	{
		SequenzID = (int)reader.ReadPackedUInt32();
		this.NTS_NpcJobUseArtilleryChangePosition = Unity.GeneratedNetworkCode._ReadNTS_NpcJobUseArtilleryChangePosition_None(reader);
	}
}
