/*
 * Encodes a packed sequence number followed by an NTS_BuildComponentArtilleryChangeAmmo payload,
 * and Deserialize reads the two back in that order.
 */
using UnityEngine.Networking;

public class NTMS_BuildComponentArtilleryChangeAmmo : NTMessageBase
{
	public int SequenzID;
	public NTS_BuildComponentArtilleryChangeAmmo NTS_BuildComponentArtilleryChangeAmmo;

	public override void Serialize(NetworkWriter writer)
	{
		writer.WritePackedUInt32((uint)SequenzID);
		Unity.GeneratedNetworkCode._WriteNTS_BuildComponentArtilleryChangeAmmo_None(writer, this.NTS_BuildComponentArtilleryChangeAmmo);
	}

	public override void Deserialize(NetworkReader reader)
	{
		// It must be read first to match Serialize, or the payload decode starts at the wrong
		// byte.
		SequenzID = (int)reader.ReadPackedUInt32();
		this.NTS_BuildComponentArtilleryChangeAmmo = Unity.GeneratedNetworkCode._ReadNTS_BuildComponentArtilleryChangeAmmo_None(reader);
	}
}
