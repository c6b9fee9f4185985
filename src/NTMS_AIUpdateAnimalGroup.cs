/*
 * Moves a sequence number and an NTS_AIUpdateAnimalGroup payload over the network, keeping the
 * same field order both ways.
 */
using UnityEngine.Networking;

public class NTMS_AIUpdateAnimalGroup : NTMessageBase
{
	public int SequenzID;
	public NTS_AIUpdateAnimalGroup NTS_AIUpdateAnimalGroup;

	public override void Serialize(NetworkWriter writer)
	{
		writer.WritePackedUInt32((uint)SequenzID);
		// The generated writer defines the payload's bytes, and its reader in Deserialize must
		// match them.
		Unity.GeneratedNetworkCode._WriteNTS_AIUpdateAnimalGroup_None(writer, this.NTS_AIUpdateAnimalGroup);
	}

	public override void Deserialize(NetworkReader reader)
	{
		SequenzID = (int)reader.ReadPackedUInt32();
		this.NTS_AIUpdateAnimalGroup = Unity.GeneratedNetworkCode._ReadNTS_AIUpdateAnimalGroup_None(reader);
	}
}
