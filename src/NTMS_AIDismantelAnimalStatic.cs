/*
 * Writes a SequenzID and then one NTS_AIDismantelAnimalStatic, and the generated routines encode
 * only the payload, not the ID.
 */
using UnityEngine.Networking;

public class NTMS_AIDismantelAnimalStatic : NTMessageBase
{
	public int SequenzID;
	public NTS_AIDismantelAnimalStatic NTS_AIDismantelAnimalStatic;

	public override void Serialize(NetworkWriter writer)
	{
		// Small IDs take fewer bytes under packed encoding than a fixed four-byte int would.
		writer.WritePackedUInt32((uint)SequenzID);
		Unity.GeneratedNetworkCode._WriteNTS_AIDismantelAnimalStatic_None(writer, this.NTS_AIDismantelAnimalStatic);
	}

	public override void Deserialize(NetworkReader reader)
	{
		SequenzID = (int)reader.ReadPackedUInt32();
		this.NTS_AIDismantelAnimalStatic = Unity.GeneratedNetworkCode._ReadNTS_AIDismantelAnimalStatic_None(reader);
	}
}
