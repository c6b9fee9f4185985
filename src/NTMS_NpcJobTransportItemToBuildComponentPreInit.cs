/*
 * Message holding a sequence number and an NTS_NpcJobTransportItemToBuildComponentPreInit payload:
 * Serialize writes them in order and Deserialize reads them back in that order.
 */
using UnityEngine.Networking;

public class NTMS_NpcJobTransportItemToBuildComponentPreInit : NTMessageBase
{
	public int SequenzID;
	public NTS_NpcJobTransportItemToBuildComponentPreInit NTS_NpcJobTransportItemToBuildComponentPreInit;

	public override void Serialize(NetworkWriter writer)
	{
		// The sequence goes first, so a reader can pick it up before it touches the payload bytes.
		writer.WritePackedUInt32((uint)SequenzID);
		Unity.GeneratedNetworkCode._WriteNTS_NpcJobTransportItemToBuildComponentPreInit_None(writer, this.NTS_NpcJobTransportItemToBuildComponentPreInit);
	}

	public override void Deserialize(NetworkReader reader)
	{
		SequenzID = (int)reader.ReadPackedUInt32();
		this.NTS_NpcJobTransportItemToBuildComponentPreInit = Unity.GeneratedNetworkCode._ReadNTS_NpcJobTransportItemToBuildComponentPreInit_None(reader);
	}
}
