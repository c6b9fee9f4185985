/*
 * Serializes a SequenzID followed by an NTS_BuildComponentGraveBuryCreature payload, and
 * deserializes them back into these two fields.
 */
using UnityEngine.Networking;

public class NTMS_BuildComponentGraveBuryCreature : NTMessageBase
{
	public int SequenzID;
	public NTS_BuildComponentGraveBuryCreature NTS_BuildComponentGraveBuryCreature;

	public override void Serialize(NetworkWriter writer)
	{
		writer.WritePackedUInt32((uint)SequenzID);
		// The payload's byte layout comes from the generated writer, which has to match the
		// generated reader used in Deserialize.
		Unity.GeneratedNetworkCode._WriteNTS_BuildComponentGraveBuryCreature_None(writer, this.NTS_BuildComponentGraveBuryCreature);
	}

	public override void Deserialize(NetworkReader reader)
	{
		SequenzID = (int)reader.ReadPackedUInt32();
		this.NTS_BuildComponentGraveBuryCreature = Unity.GeneratedNetworkCode._ReadNTS_BuildComponentGraveBuryCreature_None(reader);
	}
}
