/*
 * Sends a sequence number and an NTS_AISpawnAnimalGroup payload through NetworkWriter and
 * NetworkReader in one fixed order.
 */
using UnityEngine.Networking;

public class NTMS_AISpawnAnimalGroup : NTMessageBase
{
	public int SequenzID;
	public NTS_AISpawnAnimalGroup NTS_AISpawnAnimalGroup;

	public override void Serialize(NetworkWriter writer)
	{
		writer.WritePackedUInt32((uint)SequenzID);
		Unity.GeneratedNetworkCode._WriteNTS_AISpawnAnimalGroup_None(writer, this.NTS_AISpawnAnimalGroup);
	}

	public override void Deserialize(NetworkReader reader)
	{
		SequenzID = (int)reader.ReadPackedUInt32();
		// This read consumes exactly the bytes the generated writer produced for the payload.
		this.NTS_AISpawnAnimalGroup = Unity.GeneratedNetworkCode._ReadNTS_AISpawnAnimalGroup_None(reader);
	}
}
