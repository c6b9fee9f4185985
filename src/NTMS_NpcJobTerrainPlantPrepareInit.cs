/*
 * Sends a sequence number plus an NTS_NpcJobTerrainPlantPrepareInit payload, and Serialize and
 * Deserialize must keep the same field order.
 */
using UnityEngine.Networking;

public class NTMS_NpcJobTerrainPlantPrepareInit : NTMessageBase
{
	public int SequenzID;
	public NTS_NpcJobTerrainPlantPrepareInit NTS_NpcJobTerrainPlantPrepareInit;

	public override void Serialize(NetworkWriter writer)
	{
		// A negative SequenzID wraps here, so -1 is written as 4294967295, and the int cast in
		// Deserialize turns it back into -1.
		writer.WritePackedUInt32((uint)SequenzID);
		Unity.GeneratedNetworkCode._WriteNTS_NpcJobTerrainPlantPrepareInit_None(writer, this.NTS_NpcJobTerrainPlantPrepareInit);
	}

	public override void Deserialize(NetworkReader reader)
	{
		SequenzID = (int)reader.ReadPackedUInt32();
		this.NTS_NpcJobTerrainPlantPrepareInit = Unity.GeneratedNetworkCode._ReadNTS_NpcJobTerrainPlantPrepareInit_None(reader);
	}
}
