/*
 * Carries a SequenzID and an NTS_JobGoToTerrainBlockJumpStay payload as one message, written and
 * read id first.
 */
using UnityEngine.Networking;

public class NTMS_JobGoToTerrainBlockJumpStay : NTMessageBase
{
	/// <summary>
	/// Round-trips through the uint casts: 5 stays 5, and -1 travels as 4294967295.
	/// </summary>
	public int SequenzID;
	public NTS_JobGoToTerrainBlockJumpStay NTS_JobGoToTerrainBlockJumpStay;

	public override void Serialize(NetworkWriter writer)
	{
		writer.WritePackedUInt32((uint)SequenzID);
		Unity.GeneratedNetworkCode._WriteNTS_JobGoToTerrainBlockJumpStay_None(writer, this.NTS_JobGoToTerrainBlockJumpStay);
	}

	public override void Deserialize(NetworkReader reader)
	{
		SequenzID = (int)reader.ReadPackedUInt32();
		this.NTS_JobGoToTerrainBlockJumpStay = Unity.GeneratedNetworkCode._ReadNTS_JobGoToTerrainBlockJumpStay_None(reader);
	}
}
