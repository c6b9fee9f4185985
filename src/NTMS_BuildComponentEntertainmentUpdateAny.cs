/*
 * Carries an NTS_BuildComponentEntertainmentUpdateAny payload and a SequenzID across the network,
 * serialized id first and payload second.
 */
using UnityEngine.Networking;

public class NTMS_BuildComponentEntertainmentUpdateAny : NTMessageBase
{
	/// <summary>
	/// Held as an int but sent unsigned; the casts in both methods bring any int value back
	/// unchanged.
	/// </summary>
	public int SequenzID;
	public NTS_BuildComponentEntertainmentUpdateAny NTS_BuildComponentEntertainmentUpdateAny;

	public override void Serialize(NetworkWriter writer)
	{
		writer.WritePackedUInt32((uint)SequenzID);
		Unity.GeneratedNetworkCode._WriteNTS_BuildComponentEntertainmentUpdateAny_None(writer, this.NTS_BuildComponentEntertainmentUpdateAny);
	}

	public override void Deserialize(NetworkReader reader)
	{
		SequenzID = (int)reader.ReadPackedUInt32();
		this.NTS_BuildComponentEntertainmentUpdateAny = Unity.GeneratedNetworkCode._ReadNTS_BuildComponentEntertainmentUpdateAny_None(reader);
	}
}
