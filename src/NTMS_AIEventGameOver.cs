/*
 * Carries one NTS_AIEventGameOver prefixed by a SequenzID, decoded in the order it was encoded.
 */
using UnityEngine.Networking;

public class NTMS_AIEventGameOver : NTMessageBase
{
	public int SequenzID;
	public NTS_AIEventGameOver NTS_AIEventGameOver;

	public override void Serialize(NetworkWriter writer)
	{
		// Small IDs take few bytes under packed encoding.
		writer.WritePackedUInt32((uint)SequenzID);
		Unity.GeneratedNetworkCode._WriteNTS_AIEventGameOver_None(writer, this.NTS_AIEventGameOver);
	}

	public override void Deserialize(NetworkReader reader)
	{
		SequenzID = (int)reader.ReadPackedUInt32();
		this.NTS_AIEventGameOver = Unity.GeneratedNetworkCode._ReadNTS_AIEventGameOver_None(reader);
	}
}
