/*
 * Carries an NTS_AIEventRelationShip payload behind a packed sequence number, and Serialize and
 * Deserialize use the same field order.
 */
using UnityEngine.Networking;

public class NTMS_AIEventRelationShip : NTMessageBase
{
	public int SequenzID;
	public NTS_AIEventRelationShip NTS_AIEventRelationShip;

	public override void Serialize(NetworkWriter writer)
	{
		writer.WritePackedUInt32((uint)SequenzID);
		// The generated writer produces the payload's bytes, and its read counterpart in
		// Deserialize must stay in step with it.
		Unity.GeneratedNetworkCode._WriteNTS_AIEventRelationShip_None(writer, this.NTS_AIEventRelationShip);
	}

	public override void Deserialize(NetworkReader reader)
	{
		SequenzID = (int)reader.ReadPackedUInt32();
		this.NTS_AIEventRelationShip = Unity.GeneratedNetworkCode._ReadNTS_AIEventRelationShip_None(reader);
	}
}
