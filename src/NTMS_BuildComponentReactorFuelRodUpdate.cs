/*
 * Wraps a SequenzID and an NTS_BuildComponentReactorFuelRodUpdate payload into one network
 * message, writing the id as a packed uint before the payload.
 */
using UnityEngine.Networking;

public class NTMS_BuildComponentReactorFuelRodUpdate : NTMessageBase
{
	public int SequenzID;
	public NTS_BuildComponentReactorFuelRodUpdate NTS_BuildComponentReactorFuelRodUpdate;

	public override void Serialize(NetworkWriter writer)
	{
		writer.WritePackedUInt32((uint)SequenzID);
		// The payload always follows the id, so the reader has to consume the id before it reaches
		// the payload.
		Unity.GeneratedNetworkCode._WriteNTS_BuildComponentReactorFuelRodUpdate_None(writer, this.NTS_BuildComponentReactorFuelRodUpdate);
	}

	public override void Deserialize(NetworkReader reader)
	{
		SequenzID = (int)reader.ReadPackedUInt32();
		this.NTS_BuildComponentReactorFuelRodUpdate = Unity.GeneratedNetworkCode._ReadNTS_BuildComponentReactorFuelRodUpdate_None(reader);
	}
}
