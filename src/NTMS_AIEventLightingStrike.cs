/*
 * Wraps a SequenzID and one NTS_AIEventLightingStrike, with the ID as a packed unsigned value
 * before the generated payload bytes.
 */
using UnityEngine.Networking;

public class NTMS_AIEventLightingStrike : NTMessageBase
{
	public int SequenzID;
	public NTS_AIEventLightingStrike NTS_AIEventLightingStrike;

	public override void Serialize(NetworkWriter writer)
	{
		writer.WritePackedUInt32((uint)SequenzID);
		Unity.GeneratedNetworkCode._WriteNTS_AIEventLightingStrike_None(writer, this.NTS_AIEventLightingStrike);
	}

	public override void Deserialize(NetworkReader reader)
	{
		// Decodes the ID first, matching the write order in Serialize.
		SequenzID = (int)reader.ReadPackedUInt32();
		this.NTS_AIEventLightingStrike = Unity.GeneratedNetworkCode._ReadNTS_AIEventLightingStrike_None(reader);
	}
}
