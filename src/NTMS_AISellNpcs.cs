/*
 * Pairs a sequence number with an NTS_AISellNpcs payload, and writes and reads them in the same
 * order.
 */
using UnityEngine.Networking;

public class NTMS_AISellNpcs : NTMessageBase
{
	public int SequenzID;
	public NTS_AISellNpcs NTS_AISellNpcs;

	public override void Serialize(NetworkWriter writer)
	{
		// It is written before the payload, so Deserialize must read it first.
		writer.WritePackedUInt32((uint)SequenzID);
		Unity.GeneratedNetworkCode._WriteNTS_AISellNpcs_None(writer, this.NTS_AISellNpcs);
	}

	public override void Deserialize(NetworkReader reader)
	{
		SequenzID = (int)reader.ReadPackedUInt32();
		this.NTS_AISellNpcs = Unity.GeneratedNetworkCode._ReadNTS_AISellNpcs_None(reader);
	}
}
