/*
 * Writes a sequence number and then an NTS_AIEventTameCreature payload, and reads them back in the
 * same order on the receiving side.
 */
using UnityEngine.Networking;

public class NTMS_AIEventTameCreature : NTMessageBase
{
	public int SequenzID;
	public NTS_AIEventTameCreature NTS_AIEventTameCreature;

	public override void Serialize(NetworkWriter writer)
	{
		writer.WritePackedUInt32((uint)SequenzID);
		Unity.GeneratedNetworkCode._WriteNTS_AIEventTameCreature_None(writer, this.NTS_AIEventTameCreature);
	}

	public override void Deserialize(NetworkReader reader)
	{
		// Small sequence numbers take fewer bytes in packed form, and the int cast undoes the uint
		// cast bit for bit.
		SequenzID = (int)reader.ReadPackedUInt32();
		this.NTS_AIEventTameCreature = Unity.GeneratedNetworkCode._ReadNTS_AIEventTameCreature_None(reader);
	}
}
