/*
 * Carries a SequenzID and an NTS_BuildComponentReactorSyncUpdate payload as one message, written
 * and read id first.
 */
using UnityEngine.Networking;

public class NTMS_BuildComponentReactorSyncUpdate : NTMessageBase
{
	/// <summary>
	/// Any int survives the uint casts; ids from 0 upward keep their value, while -1 is sent as
	/// 4294967295.
	/// </summary>
	public int SequenzID;
	public NTS_BuildComponentReactorSyncUpdate NTS_BuildComponentReactorSyncUpdate;

	public override void Serialize(NetworkWriter writer)
	{
		writer.WritePackedUInt32((uint)SequenzID);
		Unity.GeneratedNetworkCode._WriteNTS_BuildComponentReactorSyncUpdate_None(writer, this.NTS_BuildComponentReactorSyncUpdate);
	}

	public override void Deserialize(NetworkReader reader)
	{
		SequenzID = (int)reader.ReadPackedUInt32();
		this.NTS_BuildComponentReactorSyncUpdate = Unity.GeneratedNetworkCode._ReadNTS_BuildComponentReactorSyncUpdate_None(reader);
	}
}
