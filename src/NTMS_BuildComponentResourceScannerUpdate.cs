/*
 * Sends an NTS_BuildComponentResourceScannerUpdate payload prefixed by its SequenzID, and reads
 * the two back in that order.
 */
using UnityEngine.Networking;

public class NTMS_BuildComponentResourceScannerUpdate : NTMessageBase
{
	public int SequenzID;
	public NTS_BuildComponentResourceScannerUpdate NTS_BuildComponentResourceScannerUpdate;

	public override void Serialize(NetworkWriter writer)
	{
		// The id is written packed, so small non-negative ids cost fewer bytes than a fixed
		// four-byte int.
		writer.WritePackedUInt32((uint)SequenzID);
		Unity.GeneratedNetworkCode._WriteNTS_BuildComponentResourceScannerUpdate_None(writer, this.NTS_BuildComponentResourceScannerUpdate);
	}

	public override void Deserialize(NetworkReader reader)
	{
		SequenzID = (int)reader.ReadPackedUInt32();
		this.NTS_BuildComponentResourceScannerUpdate = Unity.GeneratedNetworkCode._ReadNTS_BuildComponentResourceScannerUpdate_None(reader);
	}
}
