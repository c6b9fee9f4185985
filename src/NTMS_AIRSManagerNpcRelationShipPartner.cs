/*
 * Network message that carries an NTS_AIRSManagerNpcRelationShipPartner payload behind a sequence
 * number. Serialize writes SequenzID as a packed unsigned 32-bit value and then the payload
 * through the generated writer, and Deserialize reads both back in that order.
 */
using UnityEngine.Networking;

public class NTMS_AIRSManagerNpcRelationShipPartner:NTMessageBase
{
	public int SequenzID;
	public NTS_AIRSManagerNpcRelationShipPartner NTS_AIRSManagerNpcRelationShipPartner;

	public NTMS_AIRSManagerNpcRelationShipPartner()
	{
	}

	public override void Serialize(NetworkWriter writer)
	{
		writer.WritePackedUInt32((uint)SequenzID);
		Unity.GeneratedNetworkCode._WriteNTS_AIRSManagerNpcRelationShipPartner_None(writer, this.NTS_AIRSManagerNpcRelationShipPartner);
	}

	public override void Deserialize(NetworkReader reader)
	{
		SequenzID = (int)reader.ReadPackedUInt32();
		this.NTS_AIRSManagerNpcRelationShipPartner = Unity.GeneratedNetworkCode._ReadNTS_AIRSManagerNpcRelationShipPartner_None(reader);
	}
}
