/*
 * Carries a sequence number and an NTS_AITameLureNotification payload, which Serialize writes and
 * Deserialize reads back in matching order.
 */
using UnityEngine.Networking;

public class NTMS_AITameLureNotification : NTMessageBase
{
	public int SequenzID;
	public NTS_AITameLureNotification NTS_AITameLureNotification;

	public override void Serialize(NetworkWriter writer)
	{
		writer.WritePackedUInt32((uint)SequenzID);
		Unity.GeneratedNetworkCode._WriteNTS_AITameLureNotification_None(writer, this.NTS_AITameLureNotification);
	}

	public override void Deserialize(NetworkReader reader)
	{
		// The value is packed and unsigned on the wire, and the int cast recovers the original
		// bits, negatives included.
		SequenzID = (int)reader.ReadPackedUInt32();
		this.NTS_AITameLureNotification = Unity.GeneratedNetworkCode._ReadNTS_AITameLureNotification_None(reader);
	}
}
