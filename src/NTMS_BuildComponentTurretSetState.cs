/*
 * Sends a SequenzID and an NTS_BuildComponentTurretSetState payload as a single message, id first.
 */
using UnityEngine.Networking;

public class NTMS_BuildComponentTurretSetState : NTMessageBase
{
	public int SequenzID;
	public NTS_BuildComponentTurretSetState NTS_BuildComponentTurretSetState;

	public override void Serialize(NetworkWriter writer)
	{
		writer.WritePackedUInt32((uint)SequenzID);
		Unity.GeneratedNetworkCode._WriteNTS_BuildComponentTurretSetState_None(writer, this.NTS_BuildComponentTurretSetState);
	}

	public override void Deserialize(NetworkReader reader)
	{
		// Reads in the write order, packed id and then payload, overwriting whatever both fields
		// held before.
		SequenzID = (int)reader.ReadPackedUInt32();
		this.NTS_BuildComponentTurretSetState = Unity.GeneratedNetworkCode._ReadNTS_BuildComponentTurretSetState_None(reader);
	}
}
