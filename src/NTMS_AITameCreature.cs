/*
 * Sends a sequence number ahead of an NTS_AITameCreature payload, and writes and reads both in
 * matching order.
 */
using UnityEngine.Networking;

public class NTMS_AITameCreature : NTMessageBase
{
	public int SequenzID;
	public NTS_AITameCreature NTS_AITameCreature;

	public override void Serialize(NetworkWriter writer)
	{
		writer.WritePackedUInt32((uint)SequenzID);
		Unity.GeneratedNetworkCode._WriteNTS_AITameCreature_None(writer, this.NTS_AITameCreature);
	}

	public override void Deserialize(NetworkReader reader)
	{
		SequenzID = (int)reader.ReadPackedUInt32();
		// This read takes exactly what the generated writer produced in Serialize.
		this.NTS_AITameCreature = Unity.GeneratedNetworkCode._ReadNTS_AITameCreature_None(reader);
	}
}
