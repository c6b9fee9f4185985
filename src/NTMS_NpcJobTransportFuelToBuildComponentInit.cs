/*
 * Wraps an NTS_NpcJobTransportFuelToBuildComponentInit payload with a sequence number for network
 * transfer, writing and reading both fields in one fixed order.
 */
using UnityEngine.Networking;

public class NTMS_NpcJobTransportFuelToBuildComponentInit : NTMessageBase
{
	public int SequenzID;
	public NTS_NpcJobTransportFuelToBuildComponentInit NpcJobTransportFuelToBuildComponentInit;

	public override void Serialize(NetworkWriter writer)
	{
		// The packed encoding stores small non-negative sequence numbers in fewer bytes than
		// negative ones, which wrap to large unsigned values.
		writer.WritePackedUInt32((uint)SequenzID);
		Unity.GeneratedNetworkCode._WriteNTS_NpcJobTransportFuelToBuildComponentInit_None(writer, this.NpcJobTransportFuelToBuildComponentInit);
	}

	public override void Deserialize(NetworkReader reader)
	{
		SequenzID = (int)reader.ReadPackedUInt32();
		this.NpcJobTransportFuelToBuildComponentInit = Unity.GeneratedNetworkCode._ReadNTS_NpcJobTransportFuelToBuildComponentInit_None(reader);
	}
}
