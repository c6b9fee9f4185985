/*
 * Serializes a packed sequence number and then an NTS_AITameAnimalCommand payload, and Deserialize
 * reads them back in that order.
 */
using UnityEngine.Networking;

public class NTMS_AITameAnimalCommand : NTMessageBase
{
	public int SequenzID;
	public NTS_AITameAnimalCommand NTS_AITameAnimalCommand;

	public override void Serialize(NetworkWriter writer)
	{
		writer.WritePackedUInt32((uint)SequenzID);
		// A new field must be written here and read at the same position in Deserialize.
		Unity.GeneratedNetworkCode._WriteNTS_AITameAnimalCommand_None(writer, this.NTS_AITameAnimalCommand);
	}

	public override void Deserialize(NetworkReader reader)
	{
		SequenzID = (int)reader.ReadPackedUInt32();
		this.NTS_AITameAnimalCommand = Unity.GeneratedNetworkCode._ReadNTS_AITameAnimalCommand_None(reader);
	}
}
