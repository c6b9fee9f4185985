/*
 * Sends a sequence number and then an NTS_BuildComponentActionInValid payload, and Serialize and
 * Deserialize use the same order.
 */
using UnityEngine.Networking;

public class NTMS_BuildComponentActionInValid : NTMessageBase
{
	public int SequenzID;
	public NTS_BuildComponentActionInValid NTS_BuildComponentActionInValid;

	public override void Serialize(NetworkWriter writer)
	{
		writer.WritePackedUInt32((uint)SequenzID);
		Unity.GeneratedNetworkCode._WriteNTS_BuildComponentActionInValid_None(writer, this.NTS_BuildComponentActionInValid);
	}

	public override void Deserialize(NetworkReader reader)
	{
		// The cast back to int restores the bit pattern, so negative values survive the unsigned
		// packed encoding.
		SequenzID = (int)reader.ReadPackedUInt32();
		this.NTS_BuildComponentActionInValid = Unity.GeneratedNetworkCode._ReadNTS_BuildComponentActionInValid_None(reader);
	}
}
