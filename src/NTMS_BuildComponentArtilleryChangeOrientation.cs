/*
 * Wraps an NTS_BuildComponentArtilleryChangeOrientation payload with a sequence number and sends
 * both through NetworkWriter and NetworkReader in matching order.
 */
using UnityEngine.Networking;

public class NTMS_BuildComponentArtilleryChangeOrientation : NTMessageBase
{
	public int SequenzID;
	public NTS_BuildComponentArtilleryChangeOrientation NTS_BuildComponentArtilleryChangeOrientation;

	public override void Serialize(NetworkWriter writer)
	{
		writer.WritePackedUInt32((uint)SequenzID);
		// The generated writer sets the payload layout, so changing that struct changes both this
		// message's bytes and its reader below.
		Unity.GeneratedNetworkCode._WriteNTS_BuildComponentArtilleryChangeOrientation_None(writer, this.NTS_BuildComponentArtilleryChangeOrientation);
	}

	public override void Deserialize(NetworkReader reader)
	{
		SequenzID = (int)reader.ReadPackedUInt32();
		this.NTS_BuildComponentArtilleryChangeOrientation = Unity.GeneratedNetworkCode._ReadNTS_BuildComponentArtilleryChangeOrientation_None(reader);
	}
}
