/*
 * Wraps an NTS_AIEventRemove payload with a sequence number and serializes both in a fixed order
 * for network transfer.
 */
using UnityEngine.Networking;

public class NTMS_AIEventRemove : NTMessageBase
{
	public int SequenzID;
	public NTS_AIEventRemove NTS_AIEventRemove;

	public override void Serialize(NetworkWriter writer)
	{
		// It is written first so the receiver reads it before decoding the payload.
		writer.WritePackedUInt32((uint)SequenzID);
		Unity.GeneratedNetworkCode._WriteNTS_AIEventRemove_None(writer, this.NTS_AIEventRemove);
	}

	public override void Deserialize(NetworkReader reader)
	{
		SequenzID = (int)reader.ReadPackedUInt32();
		this.NTS_AIEventRemove = Unity.GeneratedNetworkCode._ReadNTS_AIEventRemove_None(reader);
	}
}
