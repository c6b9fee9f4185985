/*
 * Encodes one NTS_AIEventColonistBreakDown tagged with a SequenzID, ID first, with the payload
 * going through its generated write and read routines.
 */
using UnityEngine.Networking;

public class NTMS_AIEventColonistBreakDown : NTMessageBase
{
	public int SequenzID;
	public NTS_AIEventColonistBreakDown NTS_AIEventColonistBreakDown;

	public override void Serialize(NetworkWriter writer)
	{
		writer.WritePackedUInt32((uint)SequenzID);
		Unity.GeneratedNetworkCode._WriteNTS_AIEventColonistBreakDown_None(writer, this.NTS_AIEventColonistBreakDown);
	}

	public override void Deserialize(NetworkReader reader)
	{
		// Must read the ID before the payload to match Serialize.
		SequenzID = (int)reader.ReadPackedUInt32();
		this.NTS_AIEventColonistBreakDown = Unity.GeneratedNetworkCode._ReadNTS_AIEventColonistBreakDown_None(reader);
	}
}
