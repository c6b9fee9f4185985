/*
 * Carries a SequenzID followed by one NTS_AIBuyNpcs, each read back in the order written.
 */
using UnityEngine.Networking;

public class NTMS_AIBuyNpcs : NTMessageBase
{
	public int SequenzID;
	public NTS_AIBuyNpcs NTS_AIBuyNpcs;

	public override void Serialize(NetworkWriter writer)
	{
		writer.WritePackedUInt32((uint)SequenzID);
		Unity.GeneratedNetworkCode._WriteNTS_AIBuyNpcs_None(writer, this.NTS_AIBuyNpcs);
	}

	public override void Deserialize(NetworkReader reader)
	{
		// Casting back to int restores negative IDs written through the uint cast.
		SequenzID = (int)reader.ReadPackedUInt32();
		this.NTS_AIBuyNpcs = Unity.GeneratedNetworkCode._ReadNTS_AIBuyNpcs_None(reader);
	}
}
