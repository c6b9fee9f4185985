/*
 * Encodes a sequence number and an NTS_AINpcGroupTurnHostile payload for the network, and reads
 * them back in the order they were written.
 */
using UnityEngine.Networking;

public class NTMS_AINpcGroupTurnHostile : NTMessageBase
{
	public int SequenzID;
	public NTS_AINpcGroupTurnHostile NTS_AINpcGroupTurnHostile;

	public override void Serialize(NetworkWriter writer)
	{
		writer.WritePackedUInt32((uint)SequenzID);
		Unity.GeneratedNetworkCode._WriteNTS_AINpcGroupTurnHostile_None(writer, this.NTS_AINpcGroupTurnHostile);
	}

	public override void Deserialize(NetworkReader reader)
	{
		// It is read before the payload because Serialize puts it first.
		SequenzID = (int)reader.ReadPackedUInt32();
		this.NTS_AINpcGroupTurnHostile = Unity.GeneratedNetworkCode._ReadNTS_AINpcGroupTurnHostile_None(reader);
	}
}
