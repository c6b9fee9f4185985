/*
 * Sends a SequenzID and an NTS_CreatureJobOffStateInit payload as one message, written and read id
 * first.
 */
using UnityEngine.Networking;

public class NTMS_CreatureJobOffStateInit : NTMessageBase
{
	/// <summary>
	/// Serialize sends its current value; Deserialize replaces it with the value read.
	/// </summary>
	public int SequenzID;
	public NTS_CreatureJobOffStateInit NTS_CreatureJobOffStateInit;

	public override void Serialize(NetworkWriter writer)
	{
		writer.WritePackedUInt32((uint)SequenzID);
		Unity.GeneratedNetworkCode._WriteNTS_CreatureJobOffStateInit_None(writer, this.NTS_CreatureJobOffStateInit);
	}

	public override void Deserialize(NetworkReader reader)
	{
		SequenzID = (int)reader.ReadPackedUInt32();
		this.NTS_CreatureJobOffStateInit = Unity.GeneratedNetworkCode._ReadNTS_CreatureJobOffStateInit_None(reader);
	}
}
