/*
 * Sends a sequence number followed by an NTS_BuildComponentDoorTPNL payload, which Deserialize
 * reads back in the same order.
 */
using UnityEngine.Networking;

public class NTMS_BuildComponentDoorTPNL : NTMessageBase
{
	public int SequenzID;
	public NTS_BuildComponentDoorTPNL NTS_BuildComponentDoorTPNL;

	public override void Serialize(NetworkWriter writer)
	{
		writer.WritePackedUInt32((uint)SequenzID);
		Unity.GeneratedNetworkCode._WriteNTS_BuildComponentDoorTPNL_None(writer, this.NTS_BuildComponentDoorTPNL);
	}

	public override void Deserialize(NetworkReader reader)
	{
		SequenzID = (int)reader.ReadPackedUInt32();
		// This read takes exactly what the generated writer produced for the payload in Serialize.
		this.NTS_BuildComponentDoorTPNL = Unity.GeneratedNetworkCode._ReadNTS_BuildComponentDoorTPNL_None(reader);
	}
}
