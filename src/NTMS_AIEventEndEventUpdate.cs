/*
 * Carries a SequenzID and one NTS_AIEventEndEventUpdate, the ID packed ahead of the generated
 * payload bytes.
 */
using UnityEngine.Networking;

public class NTMS_AIEventEndEventUpdate : NTMessageBase
{
	public int SequenzID;
	public NTS_AIEventEndEventUpdate NTS_AIEventEndEventUpdate;

	public override void Serialize(NetworkWriter writer)
	{
		writer.WritePackedUInt32((uint)SequenzID);
		Unity.GeneratedNetworkCode._WriteNTS_AIEventEndEventUpdate_None(writer, this.NTS_AIEventEndEventUpdate);
	}

	public override void Deserialize(NetworkReader reader)
	{
		// Reads the two fields in the same order Serialize wrote them.
		SequenzID = (int)reader.ReadPackedUInt32();
		this.NTS_AIEventEndEventUpdate = Unity.GeneratedNetworkCode._ReadNTS_AIEventEndEventUpdate_None(reader);
	}
}
