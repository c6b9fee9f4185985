/*
 * Moves a sequence number and an NTS_BuildComponentArtillerySetSettingsServer payload across the
 * network, writing and reading them in one fixed order.
 */
using UnityEngine.Networking;

public class NTMS_BuildComponentArtillerySetSettingsServer : NTMessageBase
{
	public int SequenzID;
	public NTS_BuildComponentArtillerySetSettingsServer NTS_BuildComponentArtillerySetSettingsServer;

	public override void Serialize(NetworkWriter writer)
	{
		// Packed encoding shortens small sequence numbers, and the uint cast keeps the int's bits
		// so the reverse cast restores them.
		writer.WritePackedUInt32((uint)SequenzID);
		Unity.GeneratedNetworkCode._WriteNTS_BuildComponentArtillerySetSettingsServer_None(writer, this.NTS_BuildComponentArtillerySetSettingsServer);
	}

	public override void Deserialize(NetworkReader reader)
	{
		SequenzID = (int)reader.ReadPackedUInt32();
		this.NTS_BuildComponentArtillerySetSettingsServer = Unity.GeneratedNetworkCode._ReadNTS_BuildComponentArtillerySetSettingsServer_None(reader);
	}
}
