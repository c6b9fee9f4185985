/*
 * Sends a SequenzID and a payload as one message, id first on both write and read.
 */
using UnityEngine.Networking;

public class NTMS_JobGoToTerrainBlockInit : NTMessageBase
{
	public int SequenzID;
	/// <summary>
	/// Though the class is named NTMS_JobGoToTerrainBlockInit, its payload type is
	/// NTS_CreatureJobGoToTerrainBlockInit.
	/// </summary>
	public NTS_CreatureJobGoToTerrainBlockInit NTS_CreatureJobGoToTerrainBlockInit;

	public override void Serialize(NetworkWriter writer)
	{
		writer.WritePackedUInt32((uint)SequenzID);
		Unity.GeneratedNetworkCode._WriteNTS_CreatureJobGoToTerrainBlockInit_None(writer, this.NTS_CreatureJobGoToTerrainBlockInit);
	}

	public override void Deserialize(NetworkReader reader)
	{
		SequenzID = (int)reader.ReadPackedUInt32();
		this.NTS_CreatureJobGoToTerrainBlockInit = Unity.GeneratedNetworkCode._ReadNTS_CreatureJobGoToTerrainBlockInit_None(reader);
	}
}
