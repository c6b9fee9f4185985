/*
 * Sends a SequenzID and an NTS_CreatureJobConsumeInit payload as one message, id first.
 */
using UnityEngine.Networking;

public class NTMS_CreatureJobConsumeInit : NTMessageBase
{
	public int SequenzID;
	/// <summary>
	/// The field is named NTS_CreatureJobEatInit but holds an NTS_CreatureJobConsumeInit, and both
	/// methods use it.
	/// </summary>
	public NTS_CreatureJobConsumeInit NTS_CreatureJobEatInit;

	public override void Serialize(NetworkWriter writer)
	{
		writer.WritePackedUInt32((uint)SequenzID);
		Unity.GeneratedNetworkCode._WriteNTS_CreatureJobConsumeInit_None(writer, this.NTS_CreatureJobEatInit);
	}

	public override void Deserialize(NetworkReader reader)
	{
		SequenzID = (int)reader.ReadPackedUInt32();
		this.NTS_CreatureJobEatInit = Unity.GeneratedNetworkCode._ReadNTS_CreatureJobConsumeInit_None(reader);
	}
}
