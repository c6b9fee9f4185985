/*
 * Transports a SequenzID and one NTS_AIConvertNpcGroupToNpcAttack, ID first, with the payload
 * encoded by its generated write routine.
 */
using UnityEngine.Networking;

public class NTMS_AIConvertNpcGroupToNpcAttack : NTMessageBase
{
	public int SequenzID;
	public NTS_AIConvertNpcGroupToNpcAttack NTS_AIConvertNpcGroupToNpcAttack;

	public override void Serialize(NetworkWriter writer)
	{
		writer.WritePackedUInt32((uint)SequenzID);
		Unity.GeneratedNetworkCode._WriteNTS_AIConvertNpcGroupToNpcAttack_None(writer, this.NTS_AIConvertNpcGroupToNpcAttack);
	}

	public override void Deserialize(NetworkReader reader)
	{
		// The ID's packed length varies, so the payload read starts wherever the ID ends.
		SequenzID = (int)reader.ReadPackedUInt32();
		this.NTS_AIConvertNpcGroupToNpcAttack = Unity.GeneratedNetworkCode._ReadNTS_AIConvertNpcGroupToNpcAttack_None(reader);
	}
}
