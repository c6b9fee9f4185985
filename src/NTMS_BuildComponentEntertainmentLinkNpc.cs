/*
 * Sends a SequenzID and an NTS_BuildComponentEntertainmentLinkNpc payload as one message: the id
 * goes first as a packed uint, then the payload.
 */
using UnityEngine.Networking;

public class NTMS_BuildComponentEntertainmentLinkNpc : NTMessageBase
{
	public int SequenzID;
	public NTS_BuildComponentEntertainmentLinkNpc NTS_BuildComponentEntertainmentLinkNpc;

	public override void Serialize(NetworkWriter writer)
	{
		// The cast keeps every bit, so an id of -1 travels as 4294967295 and reads back as -1.
		writer.WritePackedUInt32((uint)SequenzID);
		Unity.GeneratedNetworkCode._WriteNTS_BuildComponentEntertainmentLinkNpc_None(writer, this.NTS_BuildComponentEntertainmentLinkNpc);
	}

	public override void Deserialize(NetworkReader reader)
	{
		SequenzID = (int)reader.ReadPackedUInt32();
		this.NTS_BuildComponentEntertainmentLinkNpc = Unity.GeneratedNetworkCode._ReadNTS_BuildComponentEntertainmentLinkNpc_None(reader);
	}
}
