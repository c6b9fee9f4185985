/*
 * Serializes a SequenzID and an NTS_BuildComponentReactorCoreUpdate payload, id first, and
 * restores both fields from a reader in that order.
 */
using UnityEngine.Networking;

public class NTMS_BuildComponentReactorCoreUpdate : NTMessageBase
{
	/// <summary>
	/// Serialize sends whatever value this holds; Deserialize replaces it with the value read.
	/// </summary>
	public int SequenzID;
	public NTS_BuildComponentReactorCoreUpdate NTS_BuildComponentReactorCoreUpdate;

	public override void Serialize(NetworkWriter writer)
	{
		writer.WritePackedUInt32((uint)SequenzID);
		Unity.GeneratedNetworkCode._WriteNTS_BuildComponentReactorCoreUpdate_None(writer, this.NTS_BuildComponentReactorCoreUpdate);
	}

	public override void Deserialize(NetworkReader reader)
	{
		SequenzID = (int)reader.ReadPackedUInt32();
		this.NTS_BuildComponentReactorCoreUpdate = Unity.GeneratedNetworkCode._ReadNTS_BuildComponentReactorCoreUpdate_None(reader);
	}
}
