/*
 * Wraps an NTS_AITameLinkOwner payload behind a packed sequence number, and serializes and
 * deserializes both in one order.
 */
using UnityEngine.Networking;

public class NTMS_AITameLinkOwner : NTMessageBase
{
	public int SequenzID;
	public NTS_AITameLinkOwner NTS_AITameLinkOwner;

	public override void Serialize(NetworkWriter writer)
	{
		writer.WritePackedUInt32((uint)SequenzID);
		// The generated writer lays out the payload bytes.
		Unity.GeneratedNetworkCode._WriteNTS_AITameLinkOwner_None(writer, this.NTS_AITameLinkOwner);
	}

	public override void Deserialize(NetworkReader reader)
	{
		SequenzID = (int)reader.ReadPackedUInt32();
		this.NTS_AITameLinkOwner = Unity.GeneratedNetworkCode._ReadNTS_AITameLinkOwner_None(reader);
	}
}
