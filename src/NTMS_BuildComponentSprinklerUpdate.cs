/*
 * Carries a SequenzID and an NTS_BuildComponentSprinklerUpdates payload as one message, writing
 * the id before the payload.
 */
using UnityEngine.Networking;

public class NTMS_BuildComponentSprinklerUpdate : NTMessageBase
{
	public int SequenzID;
	/// <summary>
	/// The payload type and its generated helpers use the plural Updates name, unlike the class
	/// name.
	/// </summary>
	public NTS_BuildComponentSprinklerUpdates NTS_BuildComponentSprinklerUpdates;

	public override void Serialize(NetworkWriter writer)
	{
		writer.WritePackedUInt32((uint)SequenzID);
		Unity.GeneratedNetworkCode._WriteNTS_BuildComponentSprinklerUpdates_None(writer, this.NTS_BuildComponentSprinklerUpdates);
	}

	public override void Deserialize(NetworkReader reader)
	{
		SequenzID = (int)reader.ReadPackedUInt32();
		this.NTS_BuildComponentSprinklerUpdates = Unity.GeneratedNetworkCode._ReadNTS_BuildComponentSprinklerUpdates_None(reader);
	}
}
