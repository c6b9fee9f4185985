/*
 * Wraps a SequenzID and an NTS_NpcJobTerrainPlantHarvestInit payload into one network message, id
 * first as a packed uint.
 */
using UnityEngine.Networking;

public class NTMS_NpcJobTerrainPlantHarvestInit : NTMessageBase
{
	public int SequenzID;
	public NTS_NpcJobTerrainPlantHarvestInit NTS_NpcJobTerrainPlantHarvestInit;

	public override void Serialize(NetworkWriter writer)
	{
		writer.WritePackedUInt32((uint)SequenzID);
		Unity.GeneratedNetworkCode._WriteNTS_NpcJobTerrainPlantHarvestInit_None(writer, this.NTS_NpcJobTerrainPlantHarvestInit);
	}

	public override void Deserialize(NetworkReader reader)
	{
		// Read before the payload, as Serialize wrote it; the cast restores negatives, turning
		// 4294967295 back into -1.
		SequenzID = (int)reader.ReadPackedUInt32();
		this.NTS_NpcJobTerrainPlantHarvestInit = Unity.GeneratedNetworkCode._ReadNTS_NpcJobTerrainPlantHarvestInit_None(reader);
	}
}
