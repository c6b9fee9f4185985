/*
 * Sends a SequenzID and an NTS_BuildComponentReactorComponentSetStateUpdate payload as one
 * message; Deserialize reads them back in the order Serialize wrote them.
 */
using UnityEngine.Networking;

public class NTMS_BuildComponentReactorComponentSetStateUpdate : NTMessageBase
{
	public int SequenzID;
	public NTS_BuildComponentReactorComponentSetStateUpdate NTS_BuildComponentReactorComponentSetStateUpdate;

	public override void Serialize(NetworkWriter writer)
	{
		writer.WritePackedUInt32((uint)SequenzID);
		Unity.GeneratedNetworkCode._WriteNTS_BuildComponentReactorComponentSetStateUpdate_None(writer, this.NTS_BuildComponentReactorComponentSetStateUpdate);
	}

	public override void Deserialize(NetworkReader reader)
	{
		// Casting back to int restores the sign, so 4294967295 on the wire becomes -1 here.
		SequenzID = (int)reader.ReadPackedUInt32();
		this.NTS_BuildComponentReactorComponentSetStateUpdate = Unity.GeneratedNetworkCode._ReadNTS_BuildComponentReactorComponentSetStateUpdate_None(reader);
	}
}
