/*
 * Writes one NTS_AIControllersEvolveUpdate prefixed by a SequenzID, where the prefix is a packed
 * unsigned value and the payload uses generated code.
 */
using UnityEngine.Networking;

public class NTMS_AIControllersEvolveUpdate : NTMessageBase
{
	public int SequenzID;
	public NTS_AIControllersEvolveUpdate NTS_AIControllersEvolveUpdate;

	public override void Serialize(NetworkWriter writer)
	{
		// Swapping this with the payload write would break Deserialize.
		writer.WritePackedUInt32((uint)SequenzID);
		Unity.GeneratedNetworkCode._WriteNTS_AIControllersEvolveUpdate_None(writer, this.NTS_AIControllersEvolveUpdate);
	}

	public override void Deserialize(NetworkReader reader)
	{
		SequenzID = (int)reader.ReadPackedUInt32();
		this.NTS_AIControllersEvolveUpdate = Unity.GeneratedNetworkCode._ReadNTS_AIControllersEvolveUpdate_None(reader);
	}
}
