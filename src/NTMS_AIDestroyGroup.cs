/*
 * Carries one NTS_AIDestroyGroup after a packed SequenzID, decoding both in the order Serialize
 * wrote them.
 */
using UnityEngine.Networking;

public class NTMS_AIDestroyGroup : NTMessageBase
{
	public int SequenzID;
	public NTS_AIDestroyGroup NTS_AIDestroyGroup;

	public override void Serialize(NetworkWriter writer)
	{
		writer.WritePackedUInt32((uint)SequenzID);
		Unity.GeneratedNetworkCode._WriteNTS_AIDestroyGroup_None(writer, this.NTS_AIDestroyGroup);
	}

	public override void Deserialize(NetworkReader reader)
	{
		// Restores the ID, then leaves the rest to the generated payload reader.
		SequenzID = (int)reader.ReadPackedUInt32();
		this.NTS_AIDestroyGroup = Unity.GeneratedNetworkCode._ReadNTS_AIDestroyGroup_None(reader);
	}
}
