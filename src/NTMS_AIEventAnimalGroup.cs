/*
 * Carries a SequenzID plus one NTS_AIEventAnimalGroup, where generated code handles the payload
 * and the ID is written directly as a packed value.
 */
using UnityEngine.Networking;

public class NTMS_AIEventAnimalGroup : NTMessageBase
{
	public int SequenzID;
	public NTS_AIEventAnimalGroup NTS_AIEventAnimalGroup;

	public override void Serialize(NetworkWriter writer)
	{
		// Negative IDs still round-trip through the uint cast.
		writer.WritePackedUInt32((uint)SequenzID);
		Unity.GeneratedNetworkCode._WriteNTS_AIEventAnimalGroup_None(writer, this.NTS_AIEventAnimalGroup);
	}

	public override void Deserialize(NetworkReader reader)
	{
		SequenzID = (int)reader.ReadPackedUInt32();
		this.NTS_AIEventAnimalGroup = Unity.GeneratedNetworkCode._ReadNTS_AIEventAnimalGroup_None(reader);
	}
}
