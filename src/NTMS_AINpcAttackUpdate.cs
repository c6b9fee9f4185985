/*
 * Serializes a packed sequence number followed by an NTS_AINpcAttackUpdate payload, and
 * Deserialize reads the two back in that order.
 */
using UnityEngine.Networking;

public class NTMS_AINpcAttackUpdate : NTMessageBase
{
	public int SequenzID;
	/// <summary>
	/// The generated writer and reader define the byte layout of this payload.
	/// </summary>
	public NTS_AINpcAttackUpdate NTS_AINpcAttackUpdate;

	public override void Serialize(NetworkWriter writer)
	{
		writer.WritePackedUInt32((uint)SequenzID);
		Unity.GeneratedNetworkCode._WriteNTS_AINpcAttackUpdate_None(writer, this.NTS_AINpcAttackUpdate);
	}

	public override void Deserialize(NetworkReader reader)
	{
		SequenzID = (int)reader.ReadPackedUInt32();
		this.NTS_AINpcAttackUpdate = Unity.GeneratedNetworkCode._ReadNTS_AINpcAttackUpdate_None(reader);
	}
}
