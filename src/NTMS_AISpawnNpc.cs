/*
 * Encodes a sequence number and an NTS_AISpawnNpc payload, and reads them back in the order they
 * were written.
 */
using UnityEngine.Networking;

public class NTMS_AISpawnNpc : NTMessageBase
{
	public int SequenzID;
	public NTS_AISpawnNpc NTS_AISpawnNpc;

	public override void Serialize(NetworkWriter writer)
	{
		writer.WritePackedUInt32((uint)SequenzID);
		// The generated writer sets the payload layout, paired with its reader below.
		Unity.GeneratedNetworkCode._WriteNTS_AISpawnNpc_None(writer, this.NTS_AISpawnNpc);
	}

	public override void Deserialize(NetworkReader reader)
	{
		SequenzID = (int)reader.ReadPackedUInt32();
		this.NTS_AISpawnNpc = Unity.GeneratedNetworkCode._ReadNTS_AISpawnNpc_None(reader);
	}
}
