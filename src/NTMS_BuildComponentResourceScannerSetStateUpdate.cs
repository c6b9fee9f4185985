/*
 * Packs a SequenzID and an NTS_BuildComponentResourceScannerSetStateUpdate payload into one
 * message and unpacks them in the same order.
 */
using UnityEngine.Networking;

public class NTMS_BuildComponentResourceScannerSetStateUpdate : NTMessageBase
{
	public int SequenzID;
	public NTS_BuildComponentResourceScannerSetStateUpdate NTS_BuildComponentResourceScannerSetStateUpdate;

	public override void Serialize(NetworkWriter writer)
	{
		writer.WritePackedUInt32((uint)SequenzID);
		Unity.GeneratedNetworkCode._WriteNTS_BuildComponentResourceScannerSetStateUpdate_None(writer, this.NTS_BuildComponentResourceScannerSetStateUpdate);
	}

	public override void Deserialize(NetworkReader reader)
	{
		// Both fields are replaced from the stream; the id comes off first because Serialize put
		// it first.
		SequenzID = (int)reader.ReadPackedUInt32();
		this.NTS_BuildComponentResourceScannerSetStateUpdate = Unity.GeneratedNetworkCode._ReadNTS_BuildComponentResourceScannerSetStateUpdate_None(reader);
	}
}
