/*
 * Carries a SequenzID and an NTS_NpcJobCombatRangeInit payload in one message, id written first.
 */
using UnityEngine.Networking;

public class NTMS_NpcJobCombatRangeInit : NTMessageBase
{
	/// <summary>
	/// Any int survives the uint casts, so -1 goes out as 4294967295 and returns as -1.
	/// </summary>
	public int SequenzID;
	public NTS_NpcJobCombatRangeInit NTS_NpcJobCombatRangeInit;

	public override void Serialize(NetworkWriter writer)
	{
		writer.WritePackedUInt32((uint)SequenzID);
		Unity.GeneratedNetworkCode._WriteNTS_NpcJobCombatRangeInit_None(writer, this.NTS_NpcJobCombatRangeInit);
	}

	public override void Deserialize(NetworkReader reader)
	{
		SequenzID = (int)reader.ReadPackedUInt32();
		this.NTS_NpcJobCombatRangeInit = Unity.GeneratedNetworkCode._ReadNTS_NpcJobCombatRangeInit_None(reader);
	}
}
