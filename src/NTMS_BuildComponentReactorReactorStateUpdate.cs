/*
 * Transmits a SequenzID together with an NTS_BuildComponentReactorReactorStateUpdate payload: the
 * id first as a packed uint, then the payload.
 */
using UnityEngine.Networking;

public class NTMS_BuildComponentReactorReactorStateUpdate : NTMessageBase
{
	public int SequenzID;
	public NTS_BuildComponentReactorReactorStateUpdate NTS_BuildComponentReactorReactorStateUpdate;

	public override void Serialize(NetworkWriter writer)
	{
		writer.WritePackedUInt32((uint)SequenzID);
		Unity.GeneratedNetworkCode._WriteNTS_BuildComponentReactorReactorStateUpdate_None(writer, this.NTS_BuildComponentReactorReactorStateUpdate);
	}

	public override void Deserialize(NetworkReader reader)
	{
		// This must stay paired with the writer in Serialize: same id encoding, same payload type,
		// same order.
		SequenzID = (int)reader.ReadPackedUInt32();
		this.NTS_BuildComponentReactorReactorStateUpdate = Unity.GeneratedNetworkCode._ReadNTS_BuildComponentReactorReactorStateUpdate_None(reader);
	}
}
