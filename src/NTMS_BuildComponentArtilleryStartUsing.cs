/*
 * Serializes a sequence number ahead of an NTS_BuildComponentArtilleryStartUsing payload, and
 * Deserialize mirrors that order.
 */
using UnityEngine.Networking;

public class NTMS_BuildComponentArtilleryStartUsing : NTMessageBase
{
	public int SequenzID;
	public NTS_BuildComponentArtilleryStartUsing NTS_BuildComponentArtilleryStartUsing;

	public override void Serialize(NetworkWriter writer)
	{
		writer.WritePackedUInt32((uint)SequenzID);
		Unity.GeneratedNetworkCode._WriteNTS_BuildComponentArtilleryStartUsing_None(writer, this.NTS_BuildComponentArtilleryStartUsing);
	}

	public override void Deserialize(NetworkReader reader)
	{
		// It is read before the payload because Serialize wrote it first, and any new field must
		// sit at the same position in both methods.
		SequenzID = (int)reader.ReadPackedUInt32();
		this.NTS_BuildComponentArtilleryStartUsing = Unity.GeneratedNetworkCode._ReadNTS_BuildComponentArtilleryStartUsing_None(reader);
	}
}
