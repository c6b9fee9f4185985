/*
 * Bundles a SequenzID with an NTS_BuildComponentReactorComponentConnect payload into one message,
 * with the id written first and read first.
 */
using UnityEngine.Networking;

public class NTMS_BuildComponentReactorComponentConnect : NTMessageBase
{
	public int SequenzID;
	public NTS_BuildComponentReactorComponentConnect NTS_BuildComponentReactorComponentConnect;

	public override void Serialize(NetworkWriter writer)
	{
		// Packed writing spends fewer bytes on small ids; a negative id is cast to a large uint,
		// so -2 becomes 4294967294.
		writer.WritePackedUInt32((uint)SequenzID);
		Unity.GeneratedNetworkCode._WriteNTS_BuildComponentReactorComponentConnect_None(writer, this.NTS_BuildComponentReactorComponentConnect);
	}

	public override void Deserialize(NetworkReader reader)
	{
		SequenzID = (int)reader.ReadPackedUInt32();
		this.NTS_BuildComponentReactorComponentConnect = Unity.GeneratedNetworkCode._ReadNTS_BuildComponentReactorComponentConnect_None(reader);
	}
}
