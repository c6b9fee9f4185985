/*
 * Pairs a SequenzID with one NTS_AIDespawnCreatures and writes both, ID first, reading them back
 * in the same order.
 */
using UnityEngine.Networking;

public class NTMS_AIDespawnCreatures : NTMessageBase
{
	public int SequenzID;
	public NTS_AIDespawnCreatures NTS_AIDespawnCreatures;

	public override void Serialize(NetworkWriter writer)
	{
		// A negative SequenzID is written as a large unsigned value and cast back unchanged on
		// read.
		writer.WritePackedUInt32((uint)SequenzID);
		Unity.GeneratedNetworkCode._WriteNTS_AIDespawnCreatures_None(writer, this.NTS_AIDespawnCreatures);
	}

	public override void Deserialize(NetworkReader reader)
	{
		SequenzID = (int)reader.ReadPackedUInt32();
		this.NTS_AIDespawnCreatures = Unity.GeneratedNetworkCode._ReadNTS_AIDespawnCreatures_None(reader);
	}
}
