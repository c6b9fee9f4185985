/*
 * Message that carries a sequence number and an NTS_NpcJobUseArtilleryInit payload, with the
 * packed sequence first and the payload after it.
 */
using UnityEngine.Networking;

public class NTMS_NpcJobUseArtilleryInit : NTMessageBase
{
	public int SequenzID;
	public NTS_NpcJobUseArtilleryInit NTS_NpcJobUseArtilleryInit;

	public override void Serialize(NetworkWriter writer)
	{
		writer.WritePackedUInt32((uint)SequenzID);
		Unity.GeneratedNetworkCode._WriteNTS_NpcJobUseArtilleryInit_None(writer, this.NTS_NpcJobUseArtilleryInit);
	}

	public override void Deserialize(NetworkReader reader)
	{
		// Reading in any order other than the one Serialize wrote would misparse both fields.
		SequenzID = (int)reader.ReadPackedUInt32();
		this.NTS_NpcJobUseArtilleryInit = Unity.GeneratedNetworkCode._ReadNTS_NpcJobUseArtilleryInit_None(reader);
	}
}
