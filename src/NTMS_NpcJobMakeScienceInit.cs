/*
 * Serializes a SequenzID and an NTS_NpcJobMakeScienceInit payload into one message, id first, and
 * reads them back in order.
 */
using UnityEngine.Networking;

public class NTMS_NpcJobMakeScienceInit : NTMessageBase
{
	/// <summary>
	/// Survives the uint casts unchanged, so -1 goes out as 4294967295 and returns as -1.
	/// </summary>
	public int SequenzID;
	public NTS_NpcJobMakeScienceInit NTS_NpcJobMakeScienceInit;

	public override void Serialize(NetworkWriter writer)
	{
		writer.WritePackedUInt32((uint)SequenzID);
		Unity.GeneratedNetworkCode._WriteNTS_NpcJobMakeScienceInit_None(writer, this.NTS_NpcJobMakeScienceInit);
	}

	public override void Deserialize(NetworkReader reader)
	{
		SequenzID = (int)reader.ReadPackedUInt32();
		this.NTS_NpcJobMakeScienceInit = Unity.GeneratedNetworkCode._ReadNTS_NpcJobMakeScienceInit_None(reader);
	}
}
