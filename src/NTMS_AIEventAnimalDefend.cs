/*
 * Encodes one NTS_AIEventAnimalDefend after a SequenzID and reads both back in write order.
 */
using UnityEngine.Networking;

public class NTMS_AIEventAnimalDefend : NTMessageBase
{
	public int SequenzID;
	public NTS_AIEventAnimalDefend NTS_AIEventAnimalDefend;

	public override void Serialize(NetworkWriter writer)
	{
		writer.WritePackedUInt32((uint)SequenzID);
		Unity.GeneratedNetworkCode._WriteNTS_AIEventAnimalDefend_None(writer, this.NTS_AIEventAnimalDefend);
	}

	public override void Deserialize(NetworkReader reader)
	{
		// Must run before the payload read, or the payload decoder would start on the ID bytes.
		SequenzID = (int)reader.ReadPackedUInt32();
		this.NTS_AIEventAnimalDefend = Unity.GeneratedNetworkCode._ReadNTS_AIEventAnimalDefend_None(reader);
	}
}
