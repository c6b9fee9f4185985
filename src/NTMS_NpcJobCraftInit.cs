/*
 * Sends a SequenzID and a payload as one message, id first on write and read.
 */
using UnityEngine.Networking;

public class NTMS_NpcJobCraftInit : NTMessageBase
{
	public int SequenzID;
	/// <summary>
	/// The field is named NTS_NpcJobCraftInit, but its type and the helpers used are
	/// NTS_NpcJobBuildComponentActionInit.
	/// </summary>
	public NTS_NpcJobBuildComponentActionInit NTS_NpcJobCraftInit;

	public override void Serialize(NetworkWriter writer)
	{
		writer.WritePackedUInt32((uint)SequenzID);
		Unity.GeneratedNetworkCode._WriteNTS_NpcJobBuildComponentActionInit_None(writer, this.NTS_NpcJobCraftInit);
	}

	public override void Deserialize(NetworkReader reader)
	{
		SequenzID = (int)reader.ReadPackedUInt32();
		this.NTS_NpcJobCraftInit = Unity.GeneratedNetworkCode._ReadNTS_NpcJobBuildComponentActionInit_None(reader);
	}
}
