/*
 * Moves a SequenzID and an NTS_BuildComponentLightningProtectorSetState payload as a single
 * message, writing the id as a packed uint ahead of the payload.
 */
using UnityEngine.Networking;

public class NTMS_BuildComponentLightningProtectorSetState : NTMessageBase
{
	public int SequenzID;
	public NTS_BuildComponentLightningProtectorSetState NTS_BuildComponentLightningProtectorSetState;

	public override void Serialize(NetworkWriter writer)
	{
		writer.WritePackedUInt32((uint)SequenzID);
		Unity.GeneratedNetworkCode._WriteNTS_BuildComponentLightningProtectorSetState_None(writer, this.NTS_BuildComponentLightningProtectorSetState);
	}

	public override void Deserialize(NetworkReader reader)
	{
		// Deserialize overwrites both fields, so a reused instance keeps nothing from the previous
		// message.
		SequenzID = (int)reader.ReadPackedUInt32();
		this.NTS_BuildComponentLightningProtectorSetState = Unity.GeneratedNetworkCode._ReadNTS_BuildComponentLightningProtectorSetState_None(reader);
	}
}
