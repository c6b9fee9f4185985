/*
 * Sends a sequence number and then an NTS_AIPrisonNpc payload, and Deserialize reads both in that
 * same order.
 */
using UnityEngine.Networking;

public class NTMS_AIPrisonNpc : NTMessageBase
{
	public int SequenzID;
	public NTS_AIPrisonNpc NTS_AIPrisonNpc;

	public override void Serialize(NetworkWriter writer)
	{
		writer.WritePackedUInt32((uint)SequenzID);
		Unity.GeneratedNetworkCode._WriteNTS_AIPrisonNpc_None(writer, this.NTS_AIPrisonNpc);
	}

	public override void Deserialize(NetworkReader reader)
	{
		// This read must come before the payload read to stay aligned with Serialize.
		SequenzID = (int)reader.ReadPackedUInt32();
		this.NTS_AIPrisonNpc = Unity.GeneratedNetworkCode._ReadNTS_AIPrisonNpc_None(reader);
	}
}
