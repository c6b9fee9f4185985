/*
 * Serializes a SequenzID and an NTS_CreatureJobGoToTerrainBlockAnimalTotalInit payload into one
 * message and reads them back in the same order.
 */
using UnityEngine.Networking;

public class NTMS_CreatureJobGoToTerrainBlockAnimalTotalInit : NTMessageBase
{
	public int SequenzID;
	public NTS_CreatureJobGoToTerrainBlockAnimalTotalInit NTS_CreatureJobGoToTerrainBlockAnimalTotalInit;

	public override void Serialize(NetworkWriter writer)
	{
		// Packed encoding makes small non-negative ids shorter; a negative id is cast to a uint of
		// 2147483648 or more.
		writer.WritePackedUInt32((uint)SequenzID);
		Unity.GeneratedNetworkCode._WriteNTS_CreatureJobGoToTerrainBlockAnimalTotalInit_None(writer, this.NTS_CreatureJobGoToTerrainBlockAnimalTotalInit);
	}

	public override void Deserialize(NetworkReader reader)
	{
		SequenzID = (int)reader.ReadPackedUInt32();
		this.NTS_CreatureJobGoToTerrainBlockAnimalTotalInit = Unity.GeneratedNetworkCode._ReadNTS_CreatureJobGoToTerrainBlockAnimalTotalInit_None(reader);
	}
}
