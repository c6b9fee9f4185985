/*
 * Packs a SequenzID and one NTS_AIEventAnimalNestDefend into a message, decoding the ID first and
 * the payload second.
 */
using UnityEngine.Networking;

public class NTMS_AIEventAnimalNestDefend : NTMessageBase
{
	public int SequenzID;
	public NTS_AIEventAnimalNestDefend NTS_AIEventAnimalNestDefend;

	public override void Serialize(NetworkWriter writer)
	{
		writer.WritePackedUInt32((uint)SequenzID);
		Unity.GeneratedNetworkCode._WriteNTS_AIEventAnimalNestDefend_None(writer, this.NTS_AIEventAnimalNestDefend);
	}

	public override void Deserialize(NetworkReader reader)
	{
		// Reversing the earlier uint cast restores the original signed ID.
		SequenzID = (int)reader.ReadPackedUInt32();
		this.NTS_AIEventAnimalNestDefend = Unity.GeneratedNetworkCode._ReadNTS_AIEventAnimalNestDefend_None(reader);
	}
}
