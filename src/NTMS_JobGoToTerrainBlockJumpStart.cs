/*
 * Sends a SequenzID and an NTS_JobGoToTerrainBlockJumpStart payload as one message, with the id
 * written first as a packed uint.
 */
using UnityEngine.Networking;

public class NTMS_JobGoToTerrainBlockJumpStart : NTMessageBase
{
	public int SequenzID;
	public NTS_JobGoToTerrainBlockJumpStart NTS_JobGoToTerrainBlockJumpStart;

	public override void Serialize(NetworkWriter writer)
	{
		writer.WritePackedUInt32((uint)SequenzID);
		// The generated writer lays out the payload, and the generated reader in Deserialize has
		// to read the same layout.
		Unity.GeneratedNetworkCode._WriteNTS_JobGoToTerrainBlockJumpStart_None(writer, this.NTS_JobGoToTerrainBlockJumpStart);
	}

	public override void Deserialize(NetworkReader reader)
	{
		SequenzID = (int)reader.ReadPackedUInt32();
		this.NTS_JobGoToTerrainBlockJumpStart = Unity.GeneratedNetworkCode._ReadNTS_JobGoToTerrainBlockJumpStart_None(reader);
	}
}
