/*
 * Wraps an NTS_AISpawnNpcGroup payload with a sequence number and serializes both in a fixed
 * order.
 */
using UnityEngine.Networking;

public class NTMS_AISpawnNpcGroup : NTMessageBase
{
	public int SequenzID;
	public NTS_AISpawnNpcGroup NTS_AISpawnNpcGroup;

	public override void Serialize(NetworkWriter writer)
	{
		writer.WritePackedUInt32((uint)SequenzID);
		Unity.GeneratedNetworkCode._WriteNTS_AISpawnNpcGroup_None(writer, this.NTS_AISpawnNpcGroup);
	}

	public override void Deserialize(NetworkReader reader)
	{
		// It is read first, because Serialize wrote it ahead of the payload.
		SequenzID = (int)reader.ReadPackedUInt32();
		this.NTS_AISpawnNpcGroup = Unity.GeneratedNetworkCode._ReadNTS_AISpawnNpcGroup_None(reader);
	}
}
