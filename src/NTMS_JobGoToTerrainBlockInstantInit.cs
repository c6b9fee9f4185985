/*
 * Carries a SequenzID and an NTS_JobGoToTerrainBlockInstantInit payload in one message, writing
 * the id before the payload.
 */
using UnityEngine.Networking;

public class NTMS_JobGoToTerrainBlockInstantInit : NTMessageBase
{
	public int SequenzID;
	public NTS_JobGoToTerrainBlockInstantInit NTS_JobGoToTerrainBlockInstantInit;

	public override void Serialize(NetworkWriter writer)
	{
		// The id is packed, so small non-negative ids take fewer bytes, and the cast keeps every
		// bit of the int.
		writer.WritePackedUInt32((uint)SequenzID);
		Unity.GeneratedNetworkCode._WriteNTS_JobGoToTerrainBlockInstantInit_None(writer, this.NTS_JobGoToTerrainBlockInstantInit);
	}

	public override void Deserialize(NetworkReader reader)
	{
		SequenzID = (int)reader.ReadPackedUInt32();
		this.NTS_JobGoToTerrainBlockInstantInit = Unity.GeneratedNetworkCode._ReadNTS_JobGoToTerrainBlockInstantInit_None(reader);
	}
}
