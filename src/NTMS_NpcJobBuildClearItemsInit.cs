/*
 * Sends a SequenzID and an NTS_NpcJobBuildClearItemsInit payload as one message, id first on write
 * and read.
 */
using UnityEngine.Networking;

public class NTMS_NpcJobBuildClearItemsInit : NTMessageBase
{
	public int SequenzID;
	public NTS_NpcJobBuildClearItemsInit NTS_NpcJobBuildClearItemsInit;

	public override void Serialize(NetworkWriter writer)
	{
		// Packed encoding keeps small ids short; negative ids become large uints and cast back
		// intact.
		writer.WritePackedUInt32((uint)SequenzID);
		Unity.GeneratedNetworkCode._WriteNTS_NpcJobBuildClearItemsInit_None(writer, this.NTS_NpcJobBuildClearItemsInit);
	}

	public override void Deserialize(NetworkReader reader)
	{
		SequenzID = (int)reader.ReadPackedUInt32();
		this.NTS_NpcJobBuildClearItemsInit = Unity.GeneratedNetworkCode._ReadNTS_NpcJobBuildClearItemsInit_None(reader);
	}
}
