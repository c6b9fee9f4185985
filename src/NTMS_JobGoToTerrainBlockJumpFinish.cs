/*
 * Serializes a SequenzID and an NTS_JobGoToTerrainBlockJumpFinish payload into one message and
 * reads them back id first.
 */
using UnityEngine.Networking;

public class NTMS_JobGoToTerrainBlockJumpFinish : NTMessageBase
{
	public int SequenzID;
	public NTS_JobGoToTerrainBlockJumpFinish NTS_JobGoToTerrainBlockJumpFinish;

	public override void Serialize(NetworkWriter writer)
	{
		writer.WritePackedUInt32((uint)SequenzID);
		Unity.GeneratedNetworkCode._WriteNTS_JobGoToTerrainBlockJumpFinish_None(writer, this.NTS_JobGoToTerrainBlockJumpFinish);
	}

	public override void Deserialize(NetworkReader reader)
	{
		// The read order must match Serialize, or the payload reader would start inside the id
		// bytes.
		SequenzID = (int)reader.ReadPackedUInt32();
		this.NTS_JobGoToTerrainBlockJumpFinish = Unity.GeneratedNetworkCode._ReadNTS_JobGoToTerrainBlockJumpFinish_None(reader);
	}
}
