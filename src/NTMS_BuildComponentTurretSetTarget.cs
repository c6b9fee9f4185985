/*
 * Transmits a SequenzID and an NTS_BuildComponentTurretSetTarget payload: the id as a packed uint,
 * followed by the payload.
 */
using UnityEngine.Networking;

public class NTMS_BuildComponentTurretSetTarget : NTMessageBase
{
	/// <summary>
	/// Travels unsigned, and the casts make it round-trip: -3 leaves as 4294967293 and comes back
	/// as -3.
	/// </summary>
	public int SequenzID;
	public NTS_BuildComponentTurretSetTarget NTS_BuildComponentTurretSetTarget;

	public override void Serialize(NetworkWriter writer)
	{
		writer.WritePackedUInt32((uint)SequenzID);
		Unity.GeneratedNetworkCode._WriteNTS_BuildComponentTurretSetTarget_None(writer, this.NTS_BuildComponentTurretSetTarget);
	}

	public override void Deserialize(NetworkReader reader)
	{
		SequenzID = (int)reader.ReadPackedUInt32();
		this.NTS_BuildComponentTurretSetTarget = Unity.GeneratedNetworkCode._ReadNTS_BuildComponentTurretSetTarget_None(reader);
	}
}
