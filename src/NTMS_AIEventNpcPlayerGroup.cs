/*
 * Carries one NTS_AIEventNpcPlayerGroup after a SequenzID and reads both back in the order
 * written.
 */
using UnityEngine.Networking;

public class NTMS_AIEventNpcPlayerGroup : NTMessageBase
{
	public int SequenzID;
	public NTS_AIEventNpcPlayerGroup NTS_AIEventNpcPlayerGroup;

	public override void Serialize(NetworkWriter writer)
	{
		// A negative ID such as -1 is written as 4294967295 and restored by the cast on read.
		writer.WritePackedUInt32((uint)SequenzID);
		Unity.GeneratedNetworkCode._WriteNTS_AIEventNpcPlayerGroup_None(writer, this.NTS_AIEventNpcPlayerGroup);
	}

	public override void Deserialize(NetworkReader reader)
	{
		SequenzID = (int)reader.ReadPackedUInt32();
		this.NTS_AIEventNpcPlayerGroup = Unity.GeneratedNetworkCode._ReadNTS_AIEventNpcPlayerGroup_None(reader);
	}
}
