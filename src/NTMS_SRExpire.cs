/*
 * Network message that writes a packed SequenzID followed by an NTS_SRExpire payload through the
 * generated writer, and reads both back in the same order.
 */
using UnityEngine.Networking;

public class NTMS_SRExpire:NTMessageBase
{
	public int SequenzID;
	public NTS_SRExpire NTS_SRExpire;

	public NTMS_SRExpire()
	{
	}

	public override void Serialize(NetworkWriter writer)
	{
		writer.WritePackedUInt32((uint)SequenzID);
		Unity.GeneratedNetworkCode._WriteNTS_SRExpire_None(writer, this.NTS_SRExpire);
	}

	public override void Deserialize(NetworkReader reader)
	{
		SequenzID = (int)reader.ReadPackedUInt32();
		this.NTS_SRExpire = Unity.GeneratedNetworkCode._ReadNTS_SRExpire_None(reader);
	}
}
