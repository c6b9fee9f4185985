/*
 * Encodes one NTS_AIEventAnimalNest behind a SequenzID and reads them back in the same order.
 */
using UnityEngine.Networking;

public class NTMS_AIEventAnimalNest : NTMessageBase
{
	public int SequenzID;
	public NTS_AIEventAnimalNest NTS_AIEventAnimalNest;

	public override void Serialize(NetworkWriter writer)
	{
		// Packed encoding keeps small IDs compact on the wire, and an ID of -1 still round-trips
		// as 4294967295.
		writer.WritePackedUInt32((uint)SequenzID);
		Unity.GeneratedNetworkCode._WriteNTS_AIEventAnimalNest_None(writer, this.NTS_AIEventAnimalNest);
	}

	public override void Deserialize(NetworkReader reader)
	{
		SequenzID = (int)reader.ReadPackedUInt32();
		this.NTS_AIEventAnimalNest = Unity.GeneratedNetworkCode._ReadNTS_AIEventAnimalNest_None(reader);
	}
}
