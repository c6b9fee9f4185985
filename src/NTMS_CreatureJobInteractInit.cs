/*
 * Carries a SequenzID and an NTS_CreatureJobInteractInit payload in one message, with the id
 * written first as a packed uint.
 */
using UnityEngine.Networking;

public class NTMS_CreatureJobInteractInit : NTMessageBase
{
	public int SequenzID;
	public NTS_CreatureJobInteractInit NTS_CreatureJobInteractInit;

	public override void Serialize(NetworkWriter writer)
	{
		writer.WritePackedUInt32((uint)SequenzID);
		Unity.GeneratedNetworkCode._WriteNTS_CreatureJobInteractInit_None(writer, this.NTS_CreatureJobInteractInit);
	}

	public override void Deserialize(NetworkReader reader)
	{
		// Both fields are overwritten here, read in exactly the order Serialize wrote them.
		SequenzID = (int)reader.ReadPackedUInt32();
		this.NTS_CreatureJobInteractInit = Unity.GeneratedNetworkCode._ReadNTS_CreatureJobInteractInit_None(reader);
	}
}
