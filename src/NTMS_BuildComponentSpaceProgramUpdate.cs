/*
 * Serializes a SequenzID and an NTS_BuildComponentSpaceProgramUpdate payload into one message, id
 * first, and reverses that on receipt.
 */
using UnityEngine.Networking;

public class NTMS_BuildComponentSpaceProgramUpdate : NTMessageBase
{
	public int SequenzID;
	public NTS_BuildComponentSpaceProgramUpdate NTS_BuildComponentSpaceProgramUpdate;

	public override void Serialize(NetworkWriter writer)
	{
		writer.WritePackedUInt32((uint)SequenzID);
		Unity.GeneratedNetworkCode._WriteNTS_BuildComponentSpaceProgramUpdate_None(writer, this.NTS_BuildComponentSpaceProgramUpdate);
	}

	public override void Deserialize(NetworkReader reader)
	{
		// The unsigned value read here is cast back, so 4294967295 becomes -1 and 7 stays 7.
		SequenzID = (int)reader.ReadPackedUInt32();
		this.NTS_BuildComponentSpaceProgramUpdate = Unity.GeneratedNetworkCode._ReadNTS_BuildComponentSpaceProgramUpdate_None(reader);
	}
}
