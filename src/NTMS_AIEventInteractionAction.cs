/*
 * Encodes one NTS_AIEventInteractionAction behind a SequenzID, and Serialize and Deserialize
 * process the two fields in the same order.
 */
using UnityEngine.Networking;

public class NTMS_AIEventInteractionAction : NTMessageBase
{
	public int SequenzID;
	public NTS_AIEventInteractionAction NTS_AIEventInteractionAction;

	public override void Serialize(NetworkWriter writer)
	{
		// Reordering this with the payload write would misalign Deserialize.
		writer.WritePackedUInt32((uint)SequenzID);
		Unity.GeneratedNetworkCode._WriteNTS_AIEventInteractionAction_None(writer, this.NTS_AIEventInteractionAction);
	}

	public override void Deserialize(NetworkReader reader)
	{
		SequenzID = (int)reader.ReadPackedUInt32();
		this.NTS_AIEventInteractionAction = Unity.GeneratedNetworkCode._ReadNTS_AIEventInteractionAction_None(reader);
	}
}
