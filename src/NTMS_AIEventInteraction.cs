/*
 * Encodes a SequenzID and one NTS_AIEventInteraction, ID first, and decodes them in that order.
 */
using UnityEngine.Networking;

public class NTMS_AIEventInteraction : NTMessageBase
{
	public int SequenzID;
	public NTS_AIEventInteraction NTS_AIEventInteraction;

	public override void Serialize(NetworkWriter writer)
	{
		writer.WritePackedUInt32((uint)SequenzID);
		Unity.GeneratedNetworkCode._WriteNTS_AIEventInteraction_None(writer, this.NTS_AIEventInteraction);
	}

	public override void Deserialize(NetworkReader reader)
	{
		// Casting back to int restores negative IDs written through the uint cast.
		SequenzID = (int)reader.ReadPackedUInt32();
		this.NTS_AIEventInteraction = Unity.GeneratedNetworkCode._ReadNTS_AIEventInteraction_None(reader);
	}
}
