/*
 * Wraps a SequenzID and an NTS_BuildComponentTestTargetChangeMaterial payload into one network
 * message, with the id written as a packed uint ahead of the payload.
 */
using UnityEngine.Networking;

public class NTMS_BuildComponentTestTargetChangeMaterial : NTMessageBase
{
	public int SequenzID;
	public NTS_BuildComponentTestTargetChangeMaterial NTS_BuildComponentTestTargetChangeMaterial;

	public override void Serialize(NetworkWriter writer)
	{
		writer.WritePackedUInt32((uint)SequenzID);
		// The generated writer here and the generated reader in Deserialize define the payload
		// layout, so they must agree.
		Unity.GeneratedNetworkCode._WriteNTS_BuildComponentTestTargetChangeMaterial_None(writer, this.NTS_BuildComponentTestTargetChangeMaterial);
	}

	public override void Deserialize(NetworkReader reader)
	{
		SequenzID = (int)reader.ReadPackedUInt32();
		this.NTS_BuildComponentTestTargetChangeMaterial = Unity.GeneratedNetworkCode._ReadNTS_BuildComponentTestTargetChangeMaterial_None(reader);
	}
}
